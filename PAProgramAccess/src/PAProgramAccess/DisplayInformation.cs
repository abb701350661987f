namespace PAProgramAccess
{
    using System;
    using System.Data.SQLite;

    /// <summary>
    /// Wrapper for a display monitor information.
    /// </summary>
    [Serializable]
    public class DisplayInformation
    {
        /// <summary>
        /// Cached value for the power consumption of the monitor.
        /// </summary>
        public int? _powerConsumption;
        
        ///<summary>
        /// Indicate if the monitor is the primary one in the system.
        ///</summary>
        public bool isPrimary;
        
        ///<summary>
        /// Indicates if the display is part of the desktop or not.
        ///</summary>
        public bool attached;
        
        ///<summary>
        /// Indicate if the display is integrated (just as the one in Laptops).
        ///</summary>
        public bool integratedDisplay;
        
        ///<summary>
        /// Indicates if the display supports OpCode F0.
        ///</summary>
        public bool opCodeF0Supported;

        ///<summary>
        /// Indicates if the display supports EDMS.
        ///</summary>
        public bool isEDMSSupported;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DisplayInformation()
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="toClone">The display information to clone.</param>
        public DisplayInformation(DisplayInformation toClone)
        {
            this.DisplayIndex = toClone.DisplayIndex;
            this.SerialNumber = toClone.SerialNumber;
            this.ModelName = toClone.ModelName;
            this.DeviceName = toClone.DeviceName;
            this.PNPID = toClone.PNPID;
            this.CurrentState = toClone.CurrentState;
            this.Brightness = toClone.Brightness;
            this.CapabilityString = toClone.CapabilityString;
            // A cached consumption value is copied too, so the clone keeps reporting it even if
            // Brightness or PowerDataTable change later.
            this._powerConsumption = toClone._powerConsumption;
            this.isPrimary = toClone.isPrimary;
            this.attached = toClone.attached;
            this.integratedDisplay = toClone.integratedDisplay;
            this.opCodeF0Supported = toClone.opCodeF0Supported;
            this.isEDMSSupported = toClone.isEDMSSupported;
            // The power table is shared by reference, not copied; changing it through one instance
            // affects both.
            this.PowerDataTable = toClone.PowerDataTable;
            this.CanAttachStateChange = toClone.CanAttachStateChange;
            this.AdapterName = toClone.AdapterName;
            this.IsCloned = toClone.IsCloned;
        }

        /// <summary>
        /// O-R constructor.
        /// </summary>
        /// <param name="dataReader">Sqlite data reader.</param>
        public DisplayInformation(SQLiteDataReader dataReader)
        {
            try
            {
                // The ordinals must match the query; column 0 is skipped.
                this.SerialNumber = dataReader.GetString(1);
                this.ModelName = dataReader.IsDBNull(2) ? null : dataReader.GetString(2);
                this.CurrentState = (DisplayState)Enum.Parse(typeof(DisplayState), dataReader.GetString(3));
                // Loading from storage always sets the cache, so PowerConsumption returns the
                // stored value and never interpolates for entries read back from the database.
                this._powerConsumption = dataReader.GetInt32(4);
            }
            catch (Exception e)
            {
                // Logged and swallowed; on failure the cache may stay null and the estimate below
                // is used instead.
                SyreZa.Logger.WriteException(SyreZa.LoggerIds.EventId.ErrorSyreZaGeneral, e);
            }
        }

        /// <summary>
        /// Gets or sets the index of this display.
        /// </summary>
        public int DisplayIndex { get; set; }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the model name of this display monitor.
        /// </summary>
        public string ModelName { get; set; }

        /// <summary>
        /// Gets or sets the device name of this display monitor.
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Gets or sets PNPID
        /// </summary>
        public string PNPID { get; set; }

        /// <summary>
        /// Gets or sets the current display state.
        /// </summary>
        public DisplayState CurrentState { get; set; }

        /// <summary>
        /// Gets or sets the brightness level for this monitor.
        /// </summary>
        public int Brightness { get; set; }

        /// <summary>
        /// Gets or sets the capability string parsed from display.
        /// </summary>
        public string CapabilityString { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if the display can be attach.
        /// </summary>
        public bool CanAttachStateChange { get; set; }

        /// <summary>
        /// Gets or sets the adapter name.
        /// </summary>
        public string AdapterName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the display is cloned.
        /// </summary>
        public bool IsCloned { get; set; }

        /// <summary>
        /// Gets or sets the power consumption table.
        /// </summary>
        public DisplayPowerDataTable PowerDataTable { get; set; }

        /// <summary>
        /// The GetPowerConsumptionApproximation.
        /// </summary>
        /// <param name="x0">The x0<see cref="int" />.</param>
        /// <param name="x1">The x1<see cref="int" />.</param>
        /// <param name="f0">The f0<see cref="int" />.</param>
        /// <param name="f1">The f1<see cref="int" />.</param>
        /// <param name="x">The x<see cref="int" />.</param>
        /// <returns>The power consumption approximation at the brightness level.<see cref="int" />.</returns>
        private int GetPowerConsumptionApproximation(int x0, int x1, int f0, int f1, int x)
        {
            // Guard against division by zero for a zero-width interval; callers here always pass
            // distinct points, so this case is only reached through other use.
            if (x1 == x0)
            {
                return (f0 + f1) / 2;
            }
            // Linear interpolation in integer arithmetic, truncated, e.g. x0=50, x1=90, f0=1000,
            // f1=1800, x=70 gives 20*800/40+1000 = 1400. The multiplication comes first to keep
            // precision and can overflow for very large milliwatt values.
            return ((x - x0) * (f1 - f0) / (x1 - x0)) + f0;
        }

        /// <summary>
        /// Gets the power consumption of this display.
        /// </summary>
        public int PowerConsumption
        {
            get
            {
                // A cached value, set by the database constructor or copied by the copy
                // constructor, always takes priority over the estimate.
                if (this._powerConsumption != null)
                {
                    return (int)this._powerConsumption;
                }
                
                // No table or no known active state means no estimate, so 0 is returned.
                if (this.CurrentState == DisplayState.Off || this.CurrentState == DisplayState.Unknown || this.PowerDataTable == null)
                {
                    return 0;
                }
                
                if (this.CurrentState == DisplayState.Standby)
                {
                    return this.PowerDataTable.AtSleepModeInMW;
                }
                
                // Three pieces, 0-50, 50-90 and 90-100. Brightness below 0 or above 100 is not
                // clamped and extrapolates along the outer pieces.
                if (this.Brightness < 50)
                {
                    return
                        this.GetPowerConsumptionApproximation(
                            0,
                            50,
                            this.PowerDataTable.AtBrightness0InMW,
                            this.PowerDataTable.AtBrightness50InMW,
                            this.Brightness);
                }
                
                if (this.Brightness < 90)
                {
                    return
                        this.GetPowerConsumptionApproximation(
                            50,
                            90,
                            this.PowerDataTable.AtBrightness50InMW,
                            this.PowerDataTable.AtBrightness90InMW,
                            this.Brightness);
                }
                
                return
                    this.GetPowerConsumptionApproximation(
                        90,
                        100,
                        this.PowerDataTable.AtBrightness90InMW,
                        this.PowerDataTable.AtBrightness100InMW,
                        this.Brightness);
            }
        }
    }
}
