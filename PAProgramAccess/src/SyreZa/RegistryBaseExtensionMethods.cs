using System;
using System.Globalization;
using Microsoft.Win32;
using SyreZa;

namespace SyreZa
{
    /// <summary>
    /// Defines the various methods of reading registry data.
    /// </summary>
    public static class RegistryBaseExtensionMethods
    {
        /// <summary>
        /// Set the value to the value from the registry key if it exists.
        /// </summary>
        /// <param name="regKey">The registry key.</param>
        /// <param name="valueName">The registry entry name.</param>
        /// <param name="value">A reference to the value of the entry.</param>
        public static void ReadBool(this RegistryKey regKey, string valueName, ref bool? value)
        {
            object regVal = regKey.GetValue(valueName);

            if (null != regVal)
            {
                try
                {
                    value = Boolean.Parse((string)regVal);
                }
                catch (FormatException ex)
                {
                    Logger.WriteException(LoggerIds.EventId.ErrorSyreZaGeneral, ex);
                }
                catch (InvalidCastException ex)
                {
                    Logger.WriteException(LoggerIds.EventId.ErrorSyreZaGeneral, ex);
                }
            }
        }

        /// <summary>
        /// Set the value to the value from the registry key if it exists.
        /// </summary>
        /// <param name="regKey">The registry key.</param>
        /// <param name="valueName">The registry entry name.</param>
        /// <param name="value">A reference to the value of the entry.</param>
        public static void ReadDouble(this RegistryKey regKey, string valueName, ref double value)
        {
            object regVal = regKey.GetValue(valueName);

            if (null != regVal)
            {
                try
                {
                    value = Double.Parse((string)regVal, CultureInfo.InvariantCulture);
                }
                catch (FormatException ex)
                {
                    Logger.WriteException(LoggerIds.EventId.ErrorSyreZaGeneral, ex);
                }
                catch (InvalidCastException ex)
                {
                    Logger.WriteException(LoggerIds.EventId.ErrorSyreZaGeneral, ex);
                }
            }
        }


        /// <summary>
        /// Set the value to the value from the registry key if it exists.
        /// </summary>
        /// <param name="regKey">The registry key.</param>
        /// <param name="valueName">The registry entry name.</param>
        /// <param name="value">A reference to the value of the entry.</param>
        public static void ReadBool(this RegistryKey regKey, string valueName, ref bool value)
        {
            bool? tmpValue = value;
            ReadBool(regKey, valueName, ref tmpValue);
            value = (bool)tmpValue;
        }

        /// <summary>
        /// Set the value to the value from the registry key if it exists.
        /// </summary>
        /// <param name="regKey">The registry key.</param>
        /// <param name="valueName">The registry entry name.</param>
        /// <param name="value">A reference to the value of the entry.</param>
        public static void ReadString(this RegistryKey regKey, string valueName, ref string value)
        {
            object regVal = regKey.GetValue(valueName);

            if (null != regVal)
            {
                try
                {
                    value = (string)regVal;
                }
                catch (InvalidCastException ex)
                {
                    Logger.WriteException(LoggerIds.EventId.ErrorSyreZaGeneral, ex);
                }
            }
        }

        /// <summary>
        /// Set the value to the value from the registry key if it exists.
        /// </summary>
        /// <param name="regKey">The registry key.</param>
        /// <param name="valueName">The registry entry name.</param>
        /// <param name="value">A reference to the value of the entry.</param>
        public static void ReadGuid(this RegistryKey regKey, string valueName, ref Guid value)
        {
            object regVal = regKey.GetValue(valueName);

            if (null != regVal)
            {
                try
                {
                    value = new Guid((string)regVal);
                }
                catch (FormatException ex)
                {
                    value = Guid.Empty;
                    Logger.WriteException(LoggerIds.EventId.ErrorSyreZaGeneral, ex);
                }
                catch (InvalidCastException ex)
                {
                    value = Guid.Empty;
                    Logger.WriteException(LoggerIds.EventId.ErrorSyreZaGeneral, ex);
                }
            }
        }

        /// <summary>
        /// Return the value from the registry key if it exists, otherwise return the default value of "".
        /// </summary>
        /// <param name="regKey">The registry key.</param>
        /// <param name="valueName">The registry entry name.</param>
        /// <returns>Return the value of the registry entry if it exists, "" otherwise.</returns>
        public static string ReadString(this RegistryKey regKey, string valueName)
        {
            string value = "";
            ReadString(regKey, valueName, ref value);
            return value;
        }

        /// <summary>
        /// Return the value from the registry key if it exists, otherwise return an empty Guid.
        /// </summary>
        /// <param name="regKey">The registry key.</param>
        /// <param name="valueName">The registry entry name.</param>
        /// <returns>Return the value of the registry entry if it exists, an empty Guid otherwise.</returns>
        public static Guid ReadGuid(this RegistryKey regKey, string valueName)
        {
            Guid value = new Guid();
            ReadGuid(regKey, valueName, ref value);
            return value;
        }

        /// <summary>
        /// Return the value from the registry key if it exists, otherwise return the default value of false.
        /// </summary>
        /// <param name="regKey">The registry key.</param>
        /// <param name="valueName">The registry entry name.</param>
        /// <returns>Return the value of the registry entry if it exists, false otherwise.</returns>
        public static bool ReadBool(this RegistryKey regKey, string valueName)
        {
            bool value = false;
            ReadBool(regKey, valueName, ref value);
            return value;
        }
    }
}
