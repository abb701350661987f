using System;

namespace PAProgramAccess
{
    /// <summary>
    /// A simple structures that defines the battery of the system.
    /// </summary>
    [Serializable]
    public class BatteryPowerInformation
    {
        ///<summary>
        /// Parametrized constructor.
        ///</summary>
        public BatteryPowerInformation(int fullCapacity, int capacity, int consumptionRate, bool online)
        {
            this.FullCapacity = fullCapacity;
            this.Capacity = capacity;
            this.ConsumptionRate = consumptionRate;
            this.Online = online;
        }
        
        ///<summary>
        ///Default constructor.
        ///</summary>
        public BatteryPowerInformation()
        {
        }

        /// <summary>
        /// Gets or sets the max capacity that the battery can have.
        /// </summary>
        public int FullCapacity { get; set; }
        
        ///<summary>
        /// Gets or sets the capacity the battery is currently holding.
        ///</summary>
        public int Capacity { get; set; } // in (mWH)
        
        ///<summary>
        /// Gets or sets the rate of power the battery is holding.
        ///</summary>
        public int ConsumptionRate { get; set; } // mW
        
        ///<summary>
        /// Gets or sets a value indicating whether the battery is the system's one.
        ///</summary>
        public bool Online { get; set; }
        
        ///<summary>
        /// Gets the percentage the battery's charge represents.
        ///</summary>
        public int Level
        {
            get
            {
                try
                {
                    // Integer percentage truncated toward zero, e.g. 45000 of 60000 mWh gives 75.
                    // A zero FullCapacity throws DivideByZeroException, which the catch turns into
                    // 0. Values are not clamped, so Capacity above FullCapacity gives more than
                    // 100.
                    return this.Capacity * 100 / this.FullCapacity;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }
    }
}
