using System;
using System.Linq;
using System.Windows;
using System.Globalization;
using System.Threading;
using WELVEMEX_LogicLayer;
using HardwareAccess;
using RootLibrary.WPF.Localization;

namespace WELVEMEX_Main
{
  public class App : System.Windows.Application
  {
    /// <summary>
    /// The handler is attached before base.OnStartup so that the Startup event raised by the base
    /// call reaches ApplicationStartup.
    /// </summary>
    protected override void OnStartup(System.Windows.StartupEventArgs e)
    {
      // Initialize application after it has been run
      this.Startup += new StartupEventHandler(this.ApplicationStartup);

      // Next, execute default OnStartup method
      base.OnStartup(e);
    }

    /// <summary>
    /// Order matters: exit event and exception hook first, then culture, then preferences, then
    /// hardware, so every later step sees the chosen culture and stored preferences.
    /// </summary>
    protected void ApplicationStartup(object sender, StartupEventArgs args)
    {
      // Exit gracefully in the case that WA is running for some reason
      SyreZa.Killer.InitExitEvent(waEventName_Exit, "WELVEMEX Exit Event Handler");

      // Hook up an unhandled exception event
      System.AppDomain.CurrentDomain.UnhandledException +=
          new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

      BeginLocalization();

      // Set preferences here from persisted data so that they're available to all sub-processes that might be
      // created when we initialize the hardware below
      WAPreferences preferences = new WAPreferences(Dispatcher);
      // A false result means stored values were missing; writing the in-memory defaults back makes
      // the next start read them.
      if (preferences.ReadPreferencesFromRegistry() == false)
      {
        preferences.WritePreferencesToRegistry();
        SyreZa.Logger.WriteInfo(
          "Application.ApplicationStartup; wrote default preferences to registry because values were not found");
      }

      // Initialize hardware and load profiles only after resolvers have been initialized
      Hardware hardware = null;
      try
      {
        // A failure here is logged and leaves hardware null, so the window still opens without a
        // logic layer.
        hardware = Hardware.Create(Dispatcher, Hardware.ServicePort.Default, preferences.ServiceTimeout);
      }
      catch (Exception exp)
      {
        SyreZa.Logger.WriteException("Application.ApplicationStartup; failed to create hardware layer", exp);
        hardware = null;
      }

      MainWindow mw = new MainWindow();
      if (hardware != null)
      {
        LogicLayer llayer = new LogicLayer(hardware, preferences, Dispatcher);
        // If the first data update fails, the window is shown uninitialized rather than bound to
        // stale adapter data.
        if (hardware.UpdateData() == false)
        {
          SyreZa.Logger.WriteError("Application.ApplicationStartup; failed to update the hardware layer");
          hardware = null;
        }
        else
        {
          // pass logic layer to main window to be displayed and preferences
          mw.Initialize(llayer, preferences);

          // Force the display state
          preferences.TriggerChangedEvent();
        }
      }

      // Show and behave according to command line option
      mw.ShowImpl(args.Args.Length == 1 && args.Args[0].ToLower() == "/hidden");
    }
    #region Localization

    /// <summary>
    /// Current plan is to use .Net default localization behavior based on system region settings.
    /// However there are certain cultures which are not resolved correctly
    /// because of .Net framwork issues.
    /// 
    /// Culture          Resolves to
    /// zh-HK, zh-MO     Chinese (Traditional)
    /// zh-SG            Chinese (Simplified)
    /// 
    /// If the culture cannot be applied, English US is used.
    /// </summary>
    private void BeginLocalization()
    {
      // Any failure while creating or applying a culture drops to the en-US fallback in the catch.
      try
      {
        // Force testing on culture we could not test for with UX (cannot configure)
        String culture = Thread.CurrentThread.CurrentCulture.Name;

        if (culture == "zh-HK" || culture == "zh-MO")
        {
          Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-TW");
        }

        if (culture == "zh-SG")
        {
          Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-CN");
        }

        // Match UI culture to Culture since we're not overriding UICulture - this allows to avoid a lot of exceptions if we achieve a better match or not
        Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
        // The localization dictionary must get the same culture as the thread, or resource lookups
        // and formatting disagree.
        LocalizeDictionary.Instance.Culture = Thread.CurrentThread.CurrentCulture;
      }
      catch
      {
        // Fallback to English US provided on machine by default
        Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
        LocalizeDictionary.Instance.Culture = CultureInfo.GetCultureInfo("en-US");
      }
    }

    #endregion

    /// <summary>
    /// Event event handler for all unhandled excpetions in the app
    /// </summary>
    private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      // Logging is wrapped so a failing logger cannot stop the message box from appearing.
      try
      {
        SyreZa.Logger.WriteError("An unandled exception occured: " + e.ExceptionObject.ToString());
      }
      catch
      {
      }

      System.Windows.MessageBox.Show(DateTime.Now.ToString() + "\r\n" + e.ExceptionObject.ToString());
    }

    private static readonly string waEventName_Exit = @"Global\WELVEMEX_ForceExitEvent";
  }
}
