/*
 * Shared enumerations for radio, power source, power control, display, battery, lid, light sensor
 * and desktop states, plus the outcomes of a measurement run. Members without explicit values take
 * their position as their integer value. Inserting a member before others therefore changes the
 * stored numbers of every later member.
 */
namespace PAProgramAccess
{
    /// <summary>
    /// The default value of this enum is On, because it is the first member and therefore 0.
    /// </summary>
    public enum RadioStatus
    {
        On,
        Off,
        DisabledF10,
        DisabledHardwareButton,
        DisabledLanWlanSwitching,
        DisabledNoSIM,
        DisabledDeviceManager,
        DisabledMobilityCenter
    }

    /// <summary>
    /// Unlike DatFile.PowerSourceName, this enum has an Unknown member in addition to AC and DC.
    /// </summary>
    public enum PowerSource
    {
        AC,
        DC,
        Unknown
    }

    public enum PowerControlEventState
    {
        Started,
        Ended,
        ScheduleChanged,
        ThresholdReached,
        ThresholdChanged,
        Unknown
    }

    public enum PowerControlStatus
    {
        EnabledFullFeature,
        EnabledLegacyMode,
        Disabled,
        NotSupported,
        Supported,
        Unknown,
        Uninitialized
    }

    public enum DataSource
    {
        Battery,
        PMC,
        SIT,
        Unknown
    }

    public enum DisplayState
    {
        /// <summary>
        /// Values are fixed explicitly, so Off is 5, not the 3 its position would give.
        /// </summary>
        Unknown = 0x0,
        On = 0x1,
        Standby = 0x2,
        Off = 0x5
    }

    /// <summary>
    /// HistDB_GetBatteryState returns NotPresent, Discharging, Charging or Charged, but never
    /// Unknown.
    /// </summary>
    public enum BatteryState
    {
        NotPresent = 0x0,
        Discharging = 0x1,
        Charging = 0x2,
        Charged = 0x3,
        Unknown = 0x4
    }

    public enum PlatformState
    {
        Uninitialized,
        Old,
        New
    }
    public enum MonitoringState
    {
        Monitored,
        Unmonitored
    }

    public enum LidStatus
    {
        Closed,
        Opened,
        Unavailable,
        Unknown
    }
    public enum ALSStatus
    {
        On,
        Off,
        Unavailable,
        Unknown
    }
    public enum AeroStatus
    {
        On,    //An aero desktop experience is currently being used.
        Off,   //A non-aero desktop experience is currently being used.
        Unavailable,
        Unknown //The state is undetermined.
    }
            

    

    /// <summary>
    /// Success is 0, so an unassigned result defaults to Success.
    /// </summary>
    public enum MeasurementToolResult
    {
        Success,
        FailedNotCalibrated,
        FailedODDLoaded,
        FailedNetworkConnected,
        FailedWrongPowerSource,
        FailedBatteryIsCharging,
        FailedPMCF10Disabled,
        FailedNoPMCData,
        FailedCPUSettle,
        FailedUnknownError,
        Cancelled
    }

    
}
