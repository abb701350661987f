using System;

namespace PAProgramAccess
{
    ///<summary>
    ///Settings about the power plan: Settings values, timeouts and battery information.
    ///</summary>
    [Serializable]
    public class SimplePowerPlanSettings
    {
        ///<summary>
        /// Power plan Guid.
        ///</summary>
        public Guid PowerPlan;
        
        ///<summary>
        /// Display timeout in AC.
        ///</summary>
        public uint? DisplayOffInMinutesAC;
        
        ///<summary>
        /// Sleep mode timeout in AC.
        ///</summary>
        public uint? SleepModeInMinutesAC;
        
        ///<summary>
        /// Brightness percent in AC.
        ///</summary>
        public uint? BrightnessPercentAC;
        
        ///<summary>
        /// Display timeout in DC.
        ///</summary>
        public uint? DisplayOffInMinutesDC;
        
        ///<summary>
        /// Sleep mode timeout.
        ///</summary>
        public uint? SleepModeInMinutesDC;
        
        ///<summary>
        /// Brightness percent.
        ///</summary>
        public uint? BrightnessPercentDC;
        
        ///<summary>
        /// Clones this object.
        ///</summary>
        public SimplePowerPlanSettings Clone()
        {
            return new SimplePowerPlanSettings()
            {
                PowerPlan = this.PowerPlan,
                DisplayOffInMinutesAC = this.DisplayOffInMinutesAC,
                SleepModeInMinutesAC = this.SleepModeInMinutesAC,
                BrightnessPercentAC = this.BrightnessPercentAC,
                DisplayOffInMinutesDC = this.DisplayOffInMinutesDC,
                SleepModeInMinutesDC = this.SleepModeInMinutesDC,
                BrightnessPercentDC = this.BrightnessPercentDC
            };
        }
    }
}
