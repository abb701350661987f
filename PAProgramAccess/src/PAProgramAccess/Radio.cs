namespace PAProgramAccess
{
    using System;
    using System.Data.SQLite;

    /// <summary>
    /// Wapper class of Radio information.
    /// </summary>
    [Serializable]
    public class Radio
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Radio" /> class.
        /// </summary>
        /// <param name="radioStatus">The radioStatus<see cref="RadioStatus" />.</param>
        /// <param name="radioType">The radioType<see cref="RadioType" />.</param>
        /// <param name="deviceId">The deviceId<see cref="string" />.</param>
        /// <param name="powerSource">The powerSource<see cref="byte" />.</param>
        /// <param name="logicalDevice">The logicalDevice<see cref="bool" />.</param>
        /// <param name="friendlyName">The friendlyName<see cref="string" />.</param>
        public Radio(
            RadioStatus radioStatus,
            RadioType radioType,
            string deviceId,
            byte powerSource,
            bool logicalDevice,
            string friendlyName)
        {
            this.DeviceId = deviceId;
            this.Type = radioType;
            this.PowerSource = powerSource;
            this.Status = radioStatus;
            this.IsLogicalDevice = logicalDevice;
            this.FriendlyName = friendlyName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Radio" /> class.
        /// </summary>
        /// <param name="dataReader">The dataReader<see cref="SQLiteDataReader" />.</param>
        public Radio(SQLiteDataReader dataReader)
        {
            try
            {
                // Columns 0 and 1 are skipped; the ordinals must match the query that produced the
                // reader.
                this.DeviceId = dataReader.GetString(2);
                this.FriendlyName = dataReader.IsDBNull(3) ? null : dataReader.GetString(3);
                this.Type = (RadioType)Enum.Parse(typeof(RadioType), dataReader.GetString(4));
                // The stored integer is truncated to a byte, so a value above 255 keeps only its
                // low 8 bits.
                this.PowerSource = (byte)dataReader.GetInt32(5);
                this.Status = (RadioStatus)Enum.Parse(typeof(RadioStatus), dataReader.GetString(6));
                // The logical-device flag is not read from the row and is always false for loaded
                // radios.
                this.IsLogicalDevice = false; // false because when saved it is using index 0 or 1 data.
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, leaving any fields after the failing column at
                // their defaults.
                SyreZa.Logger.WriteException(SyreZa.LoggerIds.EventId.ErrorSyreZaGeneral, e);
            }
        }

        /// <summary>
        /// Gets a value indicating whether Powered.
        /// </summary>
        public bool Powered
        {
            // Only RadioStatus.On counts as powered; every other status, including unknown ones,
            // reads as not powered.
            get { return this.Status == RadioStatus.On; }
        }

        /// <summary>
        /// Gets the RadioStatus.
        /// </summary>
        public RadioStatus Status { get; private set; }

        /// <summary>
        /// Gets the RadioType.
        /// </summary>
        public RadioType Type { get; private set; }

        /// <summary>
        /// Gets the DeviceId.
        /// </summary>
        public string DeviceId { get; private set; }

        /// <summary>
        /// Gets the PowerSource.
        /// </summary>
        public byte PowerSource { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this is a virtual adapter.
        /// </summary>
        public bool IsLogicalDevice { get; private set; }

        ///<summary>
        /// Gets the user friendly name of this device.
        ///</summary>
        public string FriendlyName { get; private set; }
    }
}
