using System;
using System.IO;
using System.Threading;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using SyreZa;

namespace WELVEMEX_Main
{
    public class Startup
    {
        const string evhName = "SingleInstanceGuestWA-AC11A4A2-A747-4dba-AEE5-4F38EE750245";

        [STAThread]
        public static void Main(string[] args)
        {
            // If the named event already exists, another instance is running: signalling it brings
            // that window forward and this process just ends.
            EventWaitHandle evh = null;
            try
            {
                evh = EventWaitHandle.OpenExisting(evhName);
                evh.Set();
            }
            catch(Exception)
            {
                // Two launches close together can both get here, so the event is created now and
                // only the launch that created it goes on; the other signals it and ends.
                bool createdNew;
                evh = new EventWaitHandle(false, EventResetMode.AutoReset, evhName, out createdNew);
                if (!createdNew)
                {
                    evh.Set();
                    return;
                }
                // Only the first instance reaches this point; it starts the listener thread before
                // the WPF application is created.
                Thread t = new Thread(Activator);
                // A background thread does not keep the process alive once the application exits.
                t.IsBackground = true;
                t.Start();
				SyreZa.Logger.Create(LoggerSource.WELVEMEX_Application);

                SyreZa.Logger.WriteImportantInfo("WELVEMEX_Main started: version " + Assembly.GetExecutingAssembly().GetName().Version);

                App app = new App();

                Application.Current.Resources.Source = new Uri("/WELVEMEX_Main;component/App.xaml", UriKind.Relative);

                app.Run();                                             
            }          
        }

        static void Activator()
        {
            // Auto-reset means each signal wakes the loop once, so each new launch raises the
            // window one time.
            EventWaitHandle notifier = new EventWaitHandle(false, EventResetMode.AutoReset, evhName);
            while (true)
            {
                notifier.WaitOne();
                // The window must be shown on the UI thread, so the call is marshalled through the
                // application dispatcher.
                // Before the application and its main window exist there is nothing to show yet.
                Application.Current?.Dispatcher.Invoke(new ThreadStart(() =>
                {
                    (Application.Current.MainWindow as MainWindow)?.ShowAsDialog();
                }));
                SyreZa.Logger.WriteWarning("SingleInstanceWrapper.OnStartupNextInstance; an instance of the application is already running");
            }
        }

    }
}
