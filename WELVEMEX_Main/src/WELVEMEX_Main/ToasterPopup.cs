/*
 * Turns adapter status changes from the logic layer into desktop toast messages. On each
 * AdaptersChanged event, a StatusStore compares every adapter's status with the last one it
 * recorded and keeps only the adapters that differ. Each of those is rendered as a line from a
 * per-type format string, an optional position text and a status text, and the lines go to a
 * ToasterDisplayer. ToasterLogic is the displayer's callback: it decides, from the preferences,
 * whether a message is shown, and supplies the tray icon and the notification call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PAProgramAccess;
using SyreZa;
using WELVEMEX_LogicLayer;
using RootLibrary.WPF.Localization;


namespace WELVEMEX_Main
{
  class ToasterPopup
  {
    public ToasterPopup(LogicLayer logic, WAPreferences preferences)
    {
      _logic = logic;
      // The subscription lives as long as the logic layer holds this handler, so every later
      // adapter change reaches this popup.
      _logic.AdaptersChanged += LogicLayer_AdaptersChanged;
      _toasterInfoDisplayer = new ToasterDisplayer(Properties.Resources.TOASTER_TITLE, new ToasterLogic(logic, preferences), MAX_TOASTER_SIZE);
    }

    private void LogicLayer_AdaptersChanged()
    {
      // Refresh both reports the changes and records the new statuses. A second call with
      // unchanged adapters therefore returns nothing.
      var     changedAdapters = _statusStore.Refresh(_logic.Adapters);
      List<string> formattedStatus = ToStringCollection(changedAdapters).ToList();

      formattedStatus.Add(string.Empty); // Workaround for toaster due to a bug, last item is ignored so add dead content
      _toasterInfoDisplayer.DisplayMessages(formattedStatus);
    }

    private string ToString(IAdapter adapter)
    {
      // The type's format string receives the position text as argument 0 and the status text as
      // argument 1.
      return string.Format(GetFormatString(adapter), AdapterPosition(adapter), GetStatusString(adapter.GetStatus()));
    }

    private string AdapterPosition(IAdapter adapter)
    {
      // Only positions above 1 get a label. For example, a second WLAN adapter at position 2 gets
      // TOASTER_POSITION formatted with 2, while position 1 yields an empty string, so a lone
      // adapter shows no number.
      if (adapter.GetPosition() > 1)
      {
        return string.Format(Properties.Resources.TOASTER_POSITION, adapter.GetPosition());
      }
      return "";
    }

    private string GetFormatString(IAdapter adapter)
    {
      string formatString= "";
      _adapterTypeToFormat.TryGetValue(adapter.GetAdapterType(), out formatString);
      return formatString;
    }

    private string GetStatusString(RadioStatus ds)
    {
      string deviceStatusString=Properties.Resources.TOASTER_DISABLED;
      // Every Disabled* status shares the single TOASTER_DISABLED text, so the toast does not say
      // which switch disabled the radio.
      _deviceStatusToString.TryGetValue(ds, out deviceStatusString);
      return deviceStatusString;
    }
    private IEnumerable<string> ToStringCollection(IEnumerable<IAdapter> adapters)
    {
      return adapters.Select(adapter => ToString(adapter));
    }

    private static readonly Dictionary<AdapterType, string> _adapterTypeToFormat =
                               new Dictionary<AdapterType, string>{ { AdapterType.Combo,     Properties.Resources.TOASTER_COMBO },
                                                                                { AdapterType.BlueTooth, Properties.Resources.TOASTER_BLUETOOTH },
                                                                                { AdapterType.GPS,       Properties.Resources.TOASTER_GPS },
                                                                                { AdapterType.WLAN,      Properties.Resources.TOASTER_WLAN },
                                                                                { AdapterType.WWAN,      Properties.Resources.TOASTER_WWAN } };

    private static readonly Dictionary<RadioStatus, string> _deviceStatusToString =
                               new Dictionary<RadioStatus, string> {{RadioStatus.On, Properties.Resources.TOASTER_ON},
                                                                                     {RadioStatus.Off, Properties.Resources.TOASTER_OFF},
                                                                                     {RadioStatus.DisabledF10, Properties.Resources.TOASTER_DISABLED},
                                                                                     {RadioStatus.DisabledHardwareButton, Properties.Resources.TOASTER_DISABLED},
                                                                                     {RadioStatus.DisabledLanWlanSwitching, Properties.Resources.TOASTER_DISABLED},
                                                                                     {RadioStatus.DisabledNoSIM, Properties.Resources.TOASTER_DISABLED},
                                                                                     {RadioStatus.DisabledDeviceManager, Properties.Resources.TOASTER_DISABLED},
                                                                                     {RadioStatus.DisabledMobilityCenter, Properties.Resources.TOASTER_DISABLED}};

    private SyreZa.ToasterDisplayer _toasterInfoDisplayer;
    private LogicLayer _logic;

    private readonly uint MAX_TOASTER_SIZE = 3; // Just enough to display Wlan, Wwan & Bluetooth. GPS is not considered as a wireless device.

    #region private classes

    // A class to track adapters changes status
    class StatusStore
    {
      /// <summary>
      /// Keyed by adapter id, so the previous status follows the adapter rather than its place in
      /// the list.
      /// </summary>
      private Dictionary<string, RadioStatus> _previousStatus = new Dictionary<string,RadioStatus>();

      /// <summary>
      /// Examines statuses returned in adapters' items and returns only the ones that have changed since last call
      /// </summary>
      /// <param name="adapters">Collection of all adapters</param>
      /// <returns>The collection of adapters whose statuses have changed since last call</returns>
      public IEnumerable<WELVEMEX_LogicLayer.IAdapter> Refresh(List<IAdapter> adapters)
      {
        // Changes must be computed before Update overwrites the stored statuses; reversed, nothing
        // would ever appear changed. FindAll builds a new list at once, so the later Update cannot
        // alter the result.
        IEnumerable<IAdapter> changedAdapters = ChangedAdapters(adapters);
        Update(adapters);
        return changedAdapters;
      }

      private void Update(IEnumerable<WELVEMEX_LogicLayer.IAdapter> adapters)
      {
        foreach (IAdapter adapter in adapters)
        {
          Update(adapter);
        }
      }

      private IEnumerable<WELVEMEX_LogicLayer.IAdapter> ChangedAdapters(List<IAdapter> adapters)
      {
        return adapters.FindAll(adapter => HasChanged(adapter));
      }

      private bool HasChanged(WELVEMEX_LogicLayer.IAdapter adapter)
      {
        try
        {
          // An id that has never been seen throws KeyNotFoundException and counts as changed. On
          // the first event, every adapter is therefore reported.
          return _previousStatus[adapter.GetId()] != adapter.GetStatus();
        }
        catch (KeyNotFoundException)
        {
          return true;
        }
      }

      private void Update(WELVEMEX_LogicLayer.IAdapter adapter)
      {
        try
        {
          // Assignment through the indexer adds the id if absent or overwrites its status.
          _previousStatus[adapter.GetId()] = adapter.GetStatus();
        }
        catch (KeyNotFoundException)
        {
          _previousStatus.Add( adapter.GetId(), adapter.GetStatus());
        }
      }
    }

    

    class ToasterLogic : SyreZa.ToasterDisplayer.IToasterLogic
    {
      public void SendDesktopNotification(ref uint identity, string title, string text, string iconFile)
      {
        // The App assembly's location is passed along with the notification details.
        SyreZa.CaslWrapper.instance().SendDesktopNotification(ref identity, title, text, iconFile,  Assembly.GetAssembly(typeof(App)).Location);
      }

      public string Image
      {
        get
        {
          // True when no adapter is powered. For example, three adapters all unpowered give a
          // count of 0, so the "off" icon is chosen; one powered adapter selects the "on" icon.
          bool status = _logic.Adapters.Count(adapter => adapter.IsPowered()) == 0;
          return _imageFile[status];
        }
      }

      public bool ShouldDisplay()
      {
        // The && terms bind before ||. The first call follows ShowInitialStatusMessages and every
        // later call follows ShowStatusChangeMessages.
        var should = !_firstMessageShown && _preferences.ShowInitialStatusMessages
               ||       _firstMessageShown && _preferences.ShowStatusChangeMessages;
        // Set after the decision, so the first call is still judged as the initial message.
        _firstMessageShown = true;
        return should;
      }

      public ToasterLogic(LogicLayer logic, WAPreferences preferences)
      {
        _logic = logic;
        _preferences = preferences;
      }
      static string AppPath()
      {
        string AppPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
        // Keeps everything up to and including the last backslash, e.g. "dir\app.exe" becomes
        // "dir\".
        AppPath = AppPath.Substring(0, AppPath.LastIndexOf('\\') + 1);
        return AppPath;
      }

      /// <summary>
      /// Static initializers run in textual order, so _appPath must stay above _imageFile.
      /// Otherwise the icon paths would be built from a null prefix and lose their directory.
      /// </summary>
      private static string _appPath = AppPath();
      private static readonly Dictionary<bool, string> _imageFile = new Dictionary<bool, string> 
                                            { { true, _appPath + "WA_tray_32_off.ico" },
                                              {false, _appPath + "WA_tray_32_on.ico"}   };
      bool _firstMessageShown = false;

      private readonly WAPreferences _preferences;
      private LogicLayer _logic;
    }
    #endregion
    /// <summary>
    /// One store per popup keeps the previous statuses between events.
    /// </summary>
    private readonly StatusStore _statusStore = new StatusStore();
  }
}
