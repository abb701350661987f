namespace PAProgramAccess
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;

    /// <summary>
    /// Represents a single state transition.
    /// </summary>
    [Serializable]
    public class StateEntry
    {
        /// <summary>
        /// Initial constructor.
        /// </summary>
        /// <param name="startDate">Start date of the transition.</param>
        /// <param name="endDate">End date of the transition.</param>
        /// <param name="systemState">System state.</param>
        /// <param name="monitoringState">Monitoring state.</param>
        /// <param name="dataSource">Data Source.</param>
        /// <param name="powerSource">Power source.</param>
        /// <param name="batteryState">Battery state.</param>
        /// <param name="powerPlan">Power plan.</param>
        /// <param name="aero">Aero status.</param>
        /// <param name="panelPower">Panel Power.</param>
        /// <param name="als">ALS status.</param>
        /// <param name="gpuStatus">GPU status.</param>
        /// <param name="averageMW">Average MilliWatt.</param>
        /// <param name="averageChargeMW">Average Charge.</param>
        /// <param name="radios">Radios list</param>
        /// <param name="displays">Display list</param>
        public StateEntry(
            DateTime startDate,
            DateTime endDate,
            SystemState systemState,
            MonitoringState monitoringState,
            DataSource dataSource,
            PowerSource powerSource,
            BatteryState batteryState,
            Guid powerPlan,
            AeroStatus aero,
            uint panelPower,
            ALSStatus als,
            string gpuStatus,
            uint averageMW,
            uint averageChargeMW,
            List<Radio> radios,
            List<DisplayInformation> displays)
        {
            // A null radio list is replaced with an empty one so Clone and StateEquals can call
            // list helpers on Radios without a null check; a null display list is kept as given.
            if (radios == null)
            {
                radios = new List<Radio>();
            }

            this.StartDate = startDate;
            this.EndDate = endDate;
            this.SystemState = systemState;
            this.MonitoringState = monitoringState;
            this.DataSource = dataSource;
            this.PowerSource = powerSource;
            this.BatteryState = batteryState;
            this.PowerPlan = powerPlan;
            this.Aero = aero;
            this.PanelPowerMW = panelPower;
            this.ALS = als;
            this.GPU = gpuStatus;
            this.AverageMW = averageMW;
            this.AverageChargeMW = averageChargeMW;
            this.Radios = radios;
            this.Displays = displays;
        }

        /// <summary>
        /// SQLiteDataReader constructor.
        /// </summary>
        /// <param name="dataReader">Data reader to consume.</param>
        public StateEntry(SQLiteDataReader dataReader)
        {
            // Radios and displays are not part of this row and start empty, to be filled
            // separately by the caller.
            this.Radios = new List<Radio>();
            this.Displays = new List<DisplayInformation>();

            // Any parse or read failure is logged and swallowed, so a bad row yields a partly
            // filled entry: every field read before the failing column is set, and the rest keep
            // their defaults.
            try
            {
                // Column 0 is skipped; values are read by fixed ordinal, so the query's column
                // order must match these indexes exactly.
                this.StartDate = dataReader.GetDateTime(1);
                this.EndDate = dataReader.GetDateTime(2);
                // Enums are stored by name and parsed back with Enum.Parse, which is
                // case-sensitive here, so renaming an enum member makes older rows fail to load.
                this.MonitoringState =
                    (MonitoringState)Enum.Parse(typeof(MonitoringState), dataReader.GetString(3));
                this.SystemState = (SystemState)Enum.Parse(typeof(SystemState), dataReader.GetString(4));
                this.DataSource = (DataSource)Enum.Parse(typeof(DataSource), dataReader.GetString(5));
                this.PowerSource = (PowerSource)Enum.Parse(typeof(PowerSource), dataReader.GetString(6));
                this.BatteryState = (BatteryState)Enum.Parse(typeof(BatteryState), dataReader.GetString(7));
                // The power plan is stored as text, and the Guid constructor throws on a malformed
                // string, which sends the whole row to the catch block.
                this.PowerPlan = new Guid(dataReader.GetString(8));
                this.Aero = (AeroStatus)Enum.Parse(typeof(AeroStatus), dataReader.GetString(9));
                this.ALS = (ALSStatus)Enum.Parse(typeof(ALSStatus), dataReader.GetString(10));
                this.GPU = dataReader.IsDBNull(11) ? null : dataReader.GetString(11);
                // Stored as a signed integer and cast back; a negative stored value wraps to a
                // large uint instead of failing.
                this.PanelPowerMW = (uint)dataReader.GetInt32(12);
                this.AverageMW = (uint)dataReader.GetInt32(13);
                this.AverageChargeMW = (uint)dataReader.GetInt32(14);
            }
            catch (Exception e)
            {
                SyreZa.Logger.WriteException(SyreZa.LoggerIds.EventId.ErrorSyreZaGeneral, e);
            }
        }

        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Gets or sets the end date.
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// Gets or sets the system state.
        /// </summary>
        public SystemState SystemState { get; set; }

        /// <summary>
        /// Gets or sets the monitoring state.
        /// </summary>
        public MonitoringState MonitoringState { get; set; }

        /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        public DataSource DataSource { get; set; }

        /// <summary>
        /// Gets or sets the power source.
        /// </summary>
        public PowerSource PowerSource { get; set; }

        /// <summary>
        /// Gets or sets the battery state.
        /// </summary>
        public BatteryState BatteryState { get; set; }

        /// <summary>
        /// Gets or sets the power plan.
        /// </summary>
        public Guid PowerPlan { get; set; }

        /// <summary>
        /// Gets or sets the aero status.
        /// </summary>
        public AeroStatus Aero { get; set; }

        /// <summary>
        /// Gets or sets the panel power.
        /// </summary>
        public uint PanelPowerMW { get; set; }

        /// <summary>
        /// Gets or sets the ambient light sensor status.
        /// </summary>
        public ALSStatus ALS { get; set; }

        /// <summary>
        /// Gets or sets the GPU status.
        /// </summary>
        public string GPU { get; set; }

        /// <summary>
        /// Gets or sets the average milliwatt.
        /// </summary>
        public uint AverageMW { get; set; }

        /// <summary>
        /// Gets or sets the average charge.
        /// </summary>
        public uint AverageChargeMW { get; set; }

        /// <summary>
        /// Gets or sets the list of radios.
        /// </summary>
        public List<Radio> Radios { get; set; }

        /// <summary>
        /// Gets or sets the list of displays.
        /// </summary>
        public List<DisplayInformation> Displays { get; set; }

        /// <summary>
        /// Clones a state entry.
        /// </summary>
        /// <returns>The cloned state entry.</returns>
        public StateEntry Clone()
        {
            // Radios are cloned unconditionally, relying on the constructor never leaving them
            // null, while Displays may be null and is guarded.
            return
                new StateEntry(
                    this.StartDate,
                    this.EndDate,
                    this.SystemState,
                    this.MonitoringState,
                    this.DataSource,
                    this.PowerSource,
                    this.BatteryState,
                    this.PowerPlan,
                    this.Aero,
                    this.PanelPowerMW,
                    this.ALS,
                    this.GPU,
                    this.AverageMW ,
                    this.AverageChargeMW,
                    this.Radios.Clone(),
                    (this.Displays != null) ? this.Displays.Clone() : null);
        }

        /// <summary>
        /// Indicates whether state in transition.
        /// </summary>
        /// <param name="that">Second transition to compare.</param>
        /// <returns>True if state is the same; otherwise false.</returns>
        public bool StateEquals(StateEntry that)
        {
            // Compares the recorded state only; StartDate and EndDate are ignored, so two spans of
            // the same state count as equal.
            if (that == null)
            {
                return false;
            }

            if (this.SystemState != that.SystemState)
            {
                return false;
            }

            if (this.MonitoringState != that.MonitoringState)
            {
                return false;
            }

            if (this.DataSource != that.DataSource)
            {
                return false;
            }

            if (this.PowerSource != that.PowerSource)
            {
                return false;
            }

            if (this.BatteryState != that.BatteryState)
            {
                return false;
            }

            if (this.PowerPlan != that.PowerPlan)
            {
                return false;
            }

            if (this.Aero != that.Aero)
            {
                return false;
            }

            if (this.PanelPowerMW != that.PanelPowerMW)
            {
                return false;
            }

            if (this.AverageMW != that.AverageMW)
            {
                return false;
            }

            if (this.AverageChargeMW != that.AverageChargeMW)
            {
                return false;
            }

            if (this.ALS != that.ALS)
            {
                return false;
            }

            // Ordinary string equality by value; two null GPU strings are equal.
            if (this.GPU != that.GPU)
            {
                return false;
            }

            // Displays is used as the receiver without a null check, so it depends on how
            // IsIdenticalWith handles a null receiver or argument.
            if (!this.Displays.IsIdenticalWith(that.Displays))
            {
                return false;
            }

            if (!this.Radios.IsIdenticalWith(that.Radios))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the duration of the transition.
        /// </summary>
        /// <returns>The duration of the transition.</returns>
        public TimeSpan GetDuration()
        {
            // Negative when EndDate is earlier than StartDate; nothing here orders the two dates.
            return this.EndDate.Subtract(this.StartDate);
        }
    }

}
