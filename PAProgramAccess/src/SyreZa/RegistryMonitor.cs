/*
 * Watches one registry key from a background thread by comparing snapshots of its values. Work
 * stores the hive, key name and callback in fields and starts the thread. The thread takes a text
 * snapshot through ReadValues every 500 ms and calls the callback when it differs from the last
 * one. A second Work call on the same instance overwrites the fields that an earlier thread still
 * reads.
 */
using System;
using System.Text;
using System.Threading;
using Microsoft.Win32;

namespace SyreZa
{
    /// <summary>
    /// Watches the values of one registry key and calls back on a background thread when they
    /// change. The values are compared at a short interval, which works on every runtime.
    /// </summary>
    public class RegistryMonitor
    {
        public const RegistryHive HKEY_CURRENT_USER = RegistryHive.CurrentUser;
        public const RegistryHive HKEY_LOCAL_MACHINE = RegistryHive.LocalMachine;

        public delegate void RegistryChanged();

        /// <summary>
        /// A change shows up within about half a second plus the time of one read.
        /// </summary>
        private const int PollIntervalMS = 500;

        private RegistryKey _root;
        private string _keyName;
        private RegistryChanged _changed;

        public void Work(RegistryHive hive, string keyName, RegistryChanged changed)
        {
            // Every hive other than LocalMachine maps to CurrentUser.
            _root = (hive == HKEY_LOCAL_MACHINE) ? Registry.LocalMachine : Registry.CurrentUser;
            _keyName = keyName;
            _changed = changed;

            Thread thread = new Thread(new ThreadStart(MonitorThread));
            thread.Name = "RegistryMonitor " + keyName;
            // As a background thread it does not keep the process alive. The loop has no exit.
            thread.IsBackground = true;
            thread.Start();
        }

        private void MonitorThread()
        {
            // The first snapshot is taken before the loop, so values present at start do not raise
            // a callback.
            string last = ReadValues();
            while (true)
            {
                Thread.Sleep(PollIntervalMS);
                string current = ReadValues();
                // A key that vanishes turns the snapshot into null, and one that reappears turns
                // it back into text; each of these counts as a change.
                if (current != last)
                {
                    last = current;
                    try
                    {
                        _changed();
                    }
                    catch (Exception e)
                    {
                        // A failing handler is logged and the loop goes on. The new snapshot is
                        // already stored, so the same change is not reported again.
                        Logger.WriteException(LoggerIds.EventId.ErrorSyreZaGeneral, "RegistryMonitor; the change handler failed.", e);
                    }
                }
            }
        }

        /// <summary>
        /// The key's values as one text, or null when the key cannot be read.
        /// </summary>
        private string ReadValues()
        {
            try
            {
                using (RegistryKey key = _root.OpenSubKey(_keyName))
                {
                    if (key == null)
                    {
                        return null;
                    }
                    StringBuilder builder = new StringBuilder();
                    foreach (string name in key.GetValueNames())
                    {
                        // Each value becomes one "name=value" line, so changing a value Foo from 1
                        // to 0 turns "Foo=1\n" into "Foo=0\n".
                        builder.AppendFormat("{0}={1}\n", name, key.GetValue(name));
                    }
                    return builder.ToString();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
