using System;

namespace PAProgramAccess
{
    /// <summary>
    /// Record of display power consumption table.
    /// </summary>
    [Serializable]
    public class DisplayPowerDataTable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayPowerDataTable" /> class.
        /// The default constructor.
        /// </summary>
        public DisplayPowerDataTable()
        {
            this.AtSleepModeInMW = 0;
            this.AtBrightness0InMW = 0;
            this.AtBrightness50InMW = 0;
            this.AtBrightness90InMW = 0;
            this.AtBrightness100InMW = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayPowerDataTable" /> class.
        /// </summary>
        /// <param name="atSleep">The atSleep<see cref="int" />.</param>
        /// <param name="atBrightness0">The atBrightness0<see cref="int" />.</param>
        /// <param name="atBrightness50">The atBrightness50<see cref="int" />.</param>
        /// <param name="atBrightness90">The atBrightness90<see cref="int" />.</param>
        /// <param name="atBrightness100">The atBrightness100<see cref="int" />.</param>
        public DisplayPowerDataTable(int atSleep, int atBrightness0, int atBrightness50, int atBrightness90, int atBrightness100)
        {
            this.AtSleepModeInMW = atSleep;
            this.AtBrightness0InMW = atBrightness0;
            this.AtBrightness50InMW = atBrightness50;
            this.AtBrightness90InMW = atBrightness90;
            this.AtBrightness100InMW = atBrightness100;
        }
        
        ///<summary>
        /// Gets or sets the power consumption value in sleep mode.
        ///</summary>
        public int AtSleepModeInMW { get; set; }
        
        ///<summary>
        /// Gets or sets the power consumption value at 0% brightness.
        ///</summary>
        public int AtBrightness0InMW { get; set; }
        
        ///<summary>
        /// Gets or sets the power consumption value at 50% brightness.
        ///</summary>
        public int AtBrightness50InMW { get; set; }
        
        ///<summary>
        /// Gets or sets the power consumption value at 90% brightness.
        ///</summary>
        public int AtBrightness90InMW { get; set; }
        
        ///<summary>
        /// Gets or sets the power consumption value at 100% brightness.
        ///</summary>
        public int AtBrightness100InMW { get; set; }

        ///<summary>
        /// Returns true and query it it's empty.
        ///</summary>
        public bool isEmpty()
        {
            // Only positive values count as data; a table of zeros or negatives is treated as
            // empty.
            if (
                this.AtBrightness0InMW > 0 ||
                this.AtBrightness50InMW > 0 ||
                this.AtBrightness90InMW > 0 ||
                this.AtBrightness100InMW > 0 ||
                this.AtSleepModeInMW > 0
                )
            {
                return false;
            }

            return true;
        }

        ///<summary>
        /// Returns true if the table has a sanity structure.
        ///</summary>
        public bool isSane()
        {
            // An empty table has no positive values and can never reach the threshold below, so
            // this early exit only shortcuts that case.
            if (this.isEmpty())
            {
                return false;
            }

            int foundings = 0;
            
            if (this.AtBrightness0InMW > 0)
            {
                foundings++;
            }
            if (this.AtBrightness50InMW > 0)
            {
                foundings++;
            }
            if (this.AtBrightness90InMW > 0)
            {
                foundings++;
            }
            if (this.AtBrightness100InMW > 0)
            {
                foundings++;
            }
            if (this.AtSleepModeInMW > 0)
            {
                foundings++;
            }
            // At least two positive entries in any positions, including sleep mode, are needed.
            // Values of 0 still feed the interpolation in DisplayInformation.
            if (foundings >= 2)
            {
                return true;
            }

            return false;
        }
    }
}
