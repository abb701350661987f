/*
 * Decides whether two simple power plan settings are equal, field by field. Two nulls are equal,
 * and one null is unequal.
 */
using SyreZa.PowerPlan;

namespace PAProgramAccess
{
    public static class SimplePowerPlanSettingsExtensionMethods
    {
        public static bool AreSettingsIdenticalTo(this SimplePowerPlanSettings thisSetting, SimplePowerPlanSettings other)
        {
            // If either side is null, the settings are identical only when both are.
            if (thisSetting == null || other == null)
                return thisSetting == other;

            // Only the plan and the display-off, sleep and brightness values for both AC and DC
            // decide the result.
            if (thisSetting.PowerPlan == other.PowerPlan &&

                thisSetting.DisplayOffInMinutesAC == other.DisplayOffInMinutesAC &&
                thisSetting.SleepModeInMinutesAC == other.SleepModeInMinutesAC &&
                thisSetting.BrightnessPercentAC == other.BrightnessPercentAC &&

                thisSetting.DisplayOffInMinutesDC == other.DisplayOffInMinutesDC &&
                thisSetting.SleepModeInMinutesDC == other.SleepModeInMinutesDC &&
                thisSetting.BrightnessPercentDC == other.BrightnessPercentDC)
                return true;

            return false;
        }
    }
}
