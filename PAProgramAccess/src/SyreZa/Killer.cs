/*
 * Lets another process end this one through a named manual-reset event. InitExitEvent opens the
 * event by name, or creates it if none exists, and starts a background thread that blocks on it.
 * Once the event is signalled, that thread raises the static ApplicationExiting event and then
 * ends the process with exit code 0. Handlers must be attached before the signal arrives, because
 * the event is raised only once, from that thread.
 */
using System;

using System.Threading;
using Microsoft.Win32;
using System.Security.Principal;

using SyreZa;

namespace SyreZa
{
    public class Killer
    {
        public static event Action ApplicationExiting;

        private EventWaitHandle _exitEvent;


        public static void InitExitEvent(string eventName, string threadName)
        {
            Killer killer = new Killer();
            killer.InitExitEventHelper(eventName, threadName);
        }


        private void InitExitEventHelper(string eventName, string threadName)
        {
            try
            {
                _exitEvent = EventWaitHandle.OpenExisting(eventName, System.Security.AccessControl.EventWaitHandleRights.Synchronize);
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                bool createdNew;
                string everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null).Translate(typeof(System.Security.Principal.NTAccount)).ToString();
                // A newly created event grants the world SID, translated to its local account
                // name, both Modify and Synchronize, so a process running as another user can open
                // and signal it.
                System.Security.AccessControl.EventWaitHandleAccessRule eventHandleAccessRule = new System.Security.AccessControl.EventWaitHandleAccessRule(everyone, System.Security.AccessControl.EventWaitHandleRights.Modify | System.Security.AccessControl.EventWaitHandleRights.Synchronize, System.Security.AccessControl.AccessControlType.Allow);
                System.Security.AccessControl.EventWaitHandleSecurity eventHandleSecurity = new System.Security.AccessControl.EventWaitHandleSecurity();
                eventHandleSecurity.AddAccessRule(eventHandleAccessRule);
                _exitEvent = new EventWaitHandle(false, EventResetMode.ManualReset, eventName, out createdNew, eventHandleSecurity);


            }
            Thread thread = new Thread(new ThreadStart(ExitEventThread));
            thread.Name = threadName;
            thread.IsBackground = true;
            thread.Start();
        }

        private void ExitEventThread()
        {
            if (null != _exitEvent)
            {
                _exitEvent.WaitOne();
            }
            if (null != ApplicationExiting)
            {
                ApplicationExiting();
            }
            System.Environment.Exit(0);
        }
    }
}
