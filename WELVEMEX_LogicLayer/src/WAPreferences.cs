/*
 * Holds four display flags and a service timeout, reads them from and writes them to the registry,
 * and raises Changed on the dispatcher whenever a flag actually changes. The constructor loads
 * defaults. ReadPreferencesFromRegistry then applies stored values through SetValues, sets up a
 * RegistryMonitor once, and falls back to defaults on any failure. The registry stores each flag
 * inverted, with 1 meaning hide or disable.
 */
using System;
using System.Linq;

using Microsoft.Win32;

using System.Security.Principal;

using System.Windows.Threading;

using SyreZa;


namespace WELVEMEX_LogicLayer
{
    public class WAPreferences
    {
        public delegate void PreferencesChangedEvent();
        public event PreferencesChangedEvent Changed;
        //
        public void TriggerChangedEvent()
        {
            // Raises Changed only when both a dispatcher and subscribers exist. Dispatcher.Invoke
            // runs the handlers synchronously on the dispatcher's thread, so the caller waits for
            // them. With no subscribers it does nothing, which is the case during construction.
            if (dispatcher_ != null && Changed != null)
            {
                dispatcher_.Invoke(Changed);
            }
        }
#region Variables

        private int serviceTimeout_ = DefaultServiceTimeout;
#region private_variables
        private static readonly string RegKeyPath_WELVEMEX = @"Software\Velvito-Calmelix\IXVEVO Wireless Assistant";
        private static readonly string RegKeyName_HideSysTray = "HideSysTray";
        private static readonly string RegKeyName_DisableBalloons = "DisableBalloons";
        private static readonly string RegKeyName_DisableFirstBalloon = "DisableFirstBalloon";
        private static readonly string RegKeyName_NoSWInput = "NoSWInput";
        private static readonly string RegKeyName_ServiceTimeout = "ServiceTimeout";
        /// <summary>
        /// Used when the local-machine key or its value is missing, or when reading fails.
        /// </summary>
        private const int DefaultServiceTimeout = 300;

        private const int osVersion_Vista = 6;
        private const int osVersion_Windows7 = 7;
#endregion

#endregion 

        public WAPreferences(Dispatcher dispatcher)
        {
            // The dispatcher is stored before RestoreDefaults so that any event raised there can
            // be marshalled.
            dispatcher_ = dispatcher;
            RestoreDefaults();
        }

        /// <summary>
        /// Applies all four flags together and raises Changed once, and only when at least one
        /// differs from its current value.
        /// </summary>
        public void SetValues(Boolean showIcon, Boolean showStatusChangeMessages, Boolean showInitialStatusMessages, Boolean showIndependentControls)
        {
            if (showIcon != showIcon_ || showStatusChangeMessages != showStatusChangeMessages_ || showInitialStatusMessages != showInitialStatusMessages_ || showIndependentControls != showIndependentControls_)
            {
                showIcon_ = showIcon;
                showStatusChangeMessages_ = showStatusChangeMessages;
                showInitialStatusMessages_ = showInitialStatusMessages;
                showIndependentControls_ = showIndependentControls;

                TriggerChangedEvent();
            }
        }
        #region Variables
        private Boolean showIcon_;
        /// <summary>
        /// Each setter raises Changed only on a real change, so setting the same value twice fires
        /// at most once.
        /// </summary>
        public Boolean ShowSystrayIcon
        {
            get
            {
                return showIcon_;
            }
            set
            {
                if (showIcon_ != value)
                {
                    showIcon_ = value;
                    TriggerChangedEvent();
                }
            }
        }

        private Boolean showStatusChangeMessages_;
        public Boolean ShowStatusChangeMessages
        {
            get
            {
                return showStatusChangeMessages_;
            }
            set
            {
                if (showStatusChangeMessages_ != value)
                {
                    showStatusChangeMessages_ = value;
                    TriggerChangedEvent();
                }
            }
        }

        private Boolean showInitialStatusMessages_;
        public Boolean ShowInitialStatusMessages
        {
            get
            {
                return showInitialStatusMessages_;
            }
            set
            {
                if (showInitialStatusMessages_ != value)
                {
                    showInitialStatusMessages_ = value;
                    TriggerChangedEvent();
                }
            }
        }

        private Boolean showIndependentControls_;
        public Boolean ShowIndependentControls
        {
            get
            {
                return showIndependentControls_;
            }
            set
            {
                if (showIndependentControls_ != value)
                {
                    showIndependentControls_ = value;
                    TriggerChangedEvent();
                }
            }
        }

        /// <summary>
        /// Read-only here; only ReadPreferencesFromRegistry and RestoreDefaults set it, and
        /// WritePreferencesToRegistry never writes it back.
        /// </summary>
        public int ServiceTimeout
        {
            get 
            { 
                return serviceTimeout_; 
            }
        }
        #endregion

        #region Preferences input/output
        protected Dispatcher dispatcher_;
        protected RegistryMonitor registryMonitor_;

        // returns false if preferences couldn't be read from registry (in that case defaults are restored)
        public Boolean ReadPreferencesFromRegistry()
        {
            try
            {
                using (RegistryKey reg = Registry.CurrentUser.OpenSubKey(RegKeyPath_WELVEMEX, true))
                {
                    // A missing key leaves reg null, and a missing value makes GetValue return
                    // null. Either way the call or the cast throws and the catch restores
                    // defaults. Any stored number other than 1 counts as shown.
                    Boolean showTrayIcon = (int)reg.GetValue(RegKeyName_HideSysTray) != 1;    // note inverted logic for first 4 variables
                    Boolean showSystrayBalloons = (int)reg.GetValue(RegKeyName_DisableBalloons) != 1; 
                    Boolean showFirstSystrayBalloon = (int)reg.GetValue(RegKeyName_DisableFirstBalloon) != 1; 
                    Boolean showIndependentControls = (int)reg.GetValue(RegKeyName_NoSWInput) != 1; 

                    SetValues(showTrayIcon, showSystrayBalloons, showFirstSystrayBalloon, showIndependentControls);
                }

                // The monitor is created only after the first successful read of the user key. It
                // is given Registry_ChangedFromOutside, which reruns this method.
                if (registryMonitor_ == null)
                {
                    registryMonitor_ = new RegistryMonitor();
                    registryMonitor_.Work(RegistryMonitor.HKEY_CURRENT_USER, RegKeyPath_WELVEMEX, new RegistryMonitor.RegistryChanged(Registry_ChangedFromOutside));
                }

                // Opened read-only. A missing key or value yields the default of 300, while a
                // value that is not an int throws and restores all defaults.
                using (RegistryKey sub = Registry.LocalMachine.OpenSubKey(RegKeyPath_WELVEMEX, false))
                {
                    if (sub == null)
                    {
                        this.serviceTimeout_ = DefaultServiceTimeout;
                    }
                    else
                    {
                        this.serviceTimeout_ = (int)sub.GetValue(RegKeyName_ServiceTimeout, DefaultServiceTimeout);
                    }
                }
            }
            catch
            {
                // On failure every flag returns to true and the timeout to 300. Changed fires if
                // that differs from the current values, even when SetValues above already fired it
                // during this call.
                RestoreDefaults();
                return false;
            }

            return true;
        }
        protected void Registry_ChangedFromOutside()
        {
            // The result is ignored; a failed reread leaves the defaults in place.
            ReadPreferencesFromRegistry();
        }


        // returns false if values could net be written to the registry
        public Boolean WritePreferencesToRegistry()
        {
            try
            {
                RegistryKey reg = Registry.CurrentUser;
     
                // CreateSubKey makes the key if it is absent and is closed at once, so the
                // writable OpenSubKey that follows can succeed on first use.
                reg.CreateSubKey(RegKeyPath_WELVEMEX, RegistryKeyPermissionCheck.ReadWriteSubTree).Close();
                using (reg = reg.OpenSubKey(RegKeyPath_WELVEMEX, true))
                {
                    // Values are written inverted as DWORDs, so showing the icon stores 0 and
                    // hiding it stores 1.
                    reg.SetValue(RegKeyName_HideSysTray, showIcon_ ? 0 : 1, RegistryValueKind.DWord);
                    reg.SetValue(RegKeyName_DisableBalloons, showStatusChangeMessages_ ? 0 : 1, RegistryValueKind.DWord);
                    reg.SetValue(RegKeyName_DisableFirstBalloon, showInitialStatusMessages_ ? 0 : 1, RegistryValueKind.DWord);
                    reg.SetValue(RegKeyName_NoSWInput, showIndependentControls_ ? 0 : 1, RegistryValueKind.DWord);
                }
            }
            catch
            {
                // A failure returns false without changing the in-memory values.
                return false;
            }

            return true;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// All four flags default to true. They are applied through SetValues, so subscribers are
        /// told when that changes anything.
        /// </summary>
        private void RestoreDefaults()
        {
            Boolean showIcon = true;
            Boolean showStatusChangeMessages = true;
            Boolean showInitialStatusMessages = true;
            Boolean showIndependentControls = true;

            SetValues(showIcon, showStatusChangeMessages, showInitialStatusMessages, showIndependentControls);

            serviceTimeout_ = DefaultServiceTimeout;
        }
        #endregion
    }
}
