using System;
using Microsoft.Win32;
using SyreZa;
using System.Reflection;
using System.Xml.Serialization;

namespace SyreZa
{
    /// <summary>
    /// Defines the base preferences class.
    /// </summary>
    public abstract class Preferences
    {
        /// <summary>
        /// The HKCU registry key.
        /// </summary>
        public  static readonly string UserRegistryKeyTemplate    = "Software\\{0}\\{1}";

        /// <summary>
        /// The HKLM defaults registry key.
        /// </summary>
        public  static readonly string DefaultsRegistryKeyTemplate = "Software\\{0}\\{1}";

        /// <summary>
        /// The HKLM policies registry key.
        /// </summary>
        public  static readonly string PoliciesRegistryKeyTemplate = "Software\\Policies\\{0}\\{1}";

        /// <summary>
        /// The HKCU preferences registry key.
        /// </summary>
        protected   Microsoft.Win32.RegistryKey _HKCUPreferencesKey;
        /// <summary>
        /// The HKLM defaults registry key.
        /// </summary>
        protected   Microsoft.Win32.RegistryKey _HKLMDefaultsKey;
        /// <summary>
        /// The HKLM policies registry key.
        /// </summary>
        protected   Microsoft.Win32.RegistryKey _HKLMPoliciesKey;

        /// <summary>
        /// Each monitor watches one key and reports every change through OnRegistryChange.
        /// </summary>
        protected   RegistryMonitor    _userRegistryMonitor     = new RegistryMonitor();
        protected   RegistryMonitor    _defaultsRegistryMonitor = new RegistryMonitor();
        protected   RegistryMonitor    _policiesRegistryMonitor = new RegistryMonitor();
        protected   string _HKLMDefaultsKeyName;

        /// <summary>
        /// Gets the HKCU key.
        /// </summary>
        /// <value>The HKCU preferences key.</value>
        public Microsoft.Win32.RegistryKey HKCUPreferencesKey
        {
            get
            {
                return _HKCUPreferencesKey;
            }
        }
        /// <summary>
        /// Gets the HKLM defaults key.
        /// </summary>
        /// <value>The HKLM defaults key.</value>
        public Microsoft.Win32.RegistryKey HKLMDefaultsKey
        {
            get
            {
                return _HKLMDefaultsKey;
            }
        }
        /// <summary>
        /// Gets the HKLM policies key.
        /// </summary>
        /// <value>The HKLM policies key.</value>
        public Microsoft.Win32.RegistryKey HKLMPoliciesKey
        {
            get
            {
                return _HKLMPoliciesKey;
            }
        }

        /// <summary>
        /// Raises the property change event.
        /// </summary>
        public abstract void RaisePropertyChangeEvent();
        /// <summary>
        /// Gets the registry attributes.
        /// </summary>
        /// <param name="company">The company.</param>
        /// <param name="product">The product.</param>
        public static void GetRegistryAttributes(out string company, out string product)
        {
            // Outputs start empty so that a failed lookup still leaves them assigned. The
            // constructor treats an empty value as "open no keys".
            company = "";
            try
            {
                company     =   "Velvito-Calmelix";
            }
            catch (Exception e)
            {
                Logger.WriteException(LoggerIds.EventId.ErrorGeneral, "Failed at getting registry attributes.", e);
            }
            product = "";
            try
            {
                // Index [0] throws when the assembly has no AssemblyProductAttribute. The catch
                // then logs, and product stays "".
                product     =   ((AssemblyProductAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
            catch (Exception e)
            {
                Logger.WriteException(LoggerIds.EventId.ErrorGeneral, "Failed at getting product information from executing assembly.", e);
            }
        }

        /// <summary>
        /// Gets the registry attributes.
        /// </summary>
        /// <param name="company">The company.</param>
        /// <param name="product">The product.</param>
        /// <param name="version">The version.</param>
        public static void GetRegistryAttributes(out string company, out string product, out string version)
        {
            GetRegistryAttributes(out company,out product);
            // Stays "" when the assembly has no AssemblyFileVersionAttribute.
            version = "";
            try
            {
                version   =   ((AssemblyFileVersionAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false)[0]).Version;
            }
            catch (Exception e)
            {
                Logger.WriteException(LoggerIds.EventId.ErrorSyreZaGeneral, e);
            }
        }

        /// <summary>
        /// Initializes the preferences.
        /// </summary>
        /// <param name="useHKCU">if set to <c>true</c> use the HKCU preferences key, otherwise don't.</param>
        protected
        Preferences(bool useHKCU)
        {
            string company;
            string product;

            GetRegistryAttributes(out company,out product);
            
            // If either part is empty, no key is opened or monitored, and all three key properties
            // return null.
            if (company.Length > 0 && product.Length > 0)
            {
                string keyName;

                if (true == useHKCU)
                {
                    keyName = String.Format(UserRegistryKeyTemplate,company,product);
                    try
                    {
                        // CreateSubKey opens the key, or creates it if it is missing. The monitor
                        // starts only after this succeeds, so a SecurityException leaves no user
                        // monitor running.
                        _HKCUPreferencesKey = Registry.CurrentUser.CreateSubKey(keyName, RegistryKeyPermissionCheck.ReadWriteSubTree);
                        _userRegistryMonitor.Work(RegistryMonitor.HKEY_CURRENT_USER, keyName, new RegistryMonitor.RegistryChanged(OnRegistryChange));
                    }
                    catch (System.Security.SecurityException)
                    {
                        _HKCUPreferencesKey = null;
                    }
                }

                keyName = String.Format(DefaultsRegistryKeyTemplate, company, product);
                // Full name including the hive, e.g. company "A" and product "B" give
                // "HKEY_LOCAL_MACHINE\Software\A\B".
                _HKLMDefaultsKeyName = Registry.LocalMachine.Name + "\\" + keyName;
                try
                {
                    // When HKCU holds the user's values, the HKLM defaults are opened read-only.
                    // Otherwise this HKLM key is opened for writing.
                    _HKLMDefaultsKey = Registry.LocalMachine.CreateSubKey(keyName,  useHKCU ? RegistryKeyPermissionCheck.ReadSubTree : RegistryKeyPermissionCheck.ReadWriteSubTree);
                    _defaultsRegistryMonitor.Work(RegistryMonitor.HKEY_LOCAL_MACHINE, keyName, new RegistryMonitor.RegistryChanged(OnRegistryChange));
                }
                catch (System.Security.SecurityException  e)
                {
                    _HKLMDefaultsKey = null;
                    Logger.WriteException(LoggerIds.EventId.ErrorSyreZaGeneral, e);
                }
                catch (System.UnauthorizedAccessException) // swallow this since it is legitimate to try to access HKLM without privleges
                {
                }
                catch (Exception e)
                {
                    Logger.WriteException(LoggerIds.EventId.ErrorSyreZaGeneral, e);
                }

                keyName = String.Format(PoliciesRegistryKeyTemplate, company, product);
                try
                {
                    // Policies are always opened read-only, though CreateSubKey still creates the
                    // key when it is missing.
                    _HKLMPoliciesKey = Registry.LocalMachine.CreateSubKey(keyName, RegistryKeyPermissionCheck.ReadSubTree);
                    _policiesRegistryMonitor.Work(RegistryMonitor.HKEY_LOCAL_MACHINE, keyName, new RegistryMonitor.RegistryChanged(OnRegistryChange));
                }
                catch (System.Security.SecurityException e)
                {
                    _HKLMPoliciesKey = null;
                    Logger.WriteException(LoggerIds.EventId.ErrorSyreZaGeneral, e);
                }
                catch (Exception e)
                {
                    Logger.WriteException(LoggerIds.EventId.ErrorSyreZaGeneral, e);
                }
            }
        }

        /// <summary>
        /// Called when the registry changes.
        /// </summary>
        private void OnRegistryChange()
        {
            // All three monitors land here, so the subclass cannot tell which key changed.
            RaisePropertyChangeEvent();
        }
        /// <summary>
        /// Limits val to [min, max], e.g. (15, 0, 10) gives 10 and (-3, 0, 10) gives 0. If min &gt;
        /// max, the max check runs last and wins: (4, 5, 3) gives 3.
        /// </summary>
        protected 
        int 
        clampValues (int val, int min, int max)
        {
            int  i = val;
            if (i < min) i = min;
            if (i > max) i = max;
            return i;
        }
    }
}
