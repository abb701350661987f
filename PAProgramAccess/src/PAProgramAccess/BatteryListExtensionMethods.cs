/*
 * Extension methods that sum battery readings over a list of batteries. They derive the remaining
 * lifetime, the combined charge percentage, the net consumption rate and a charging state. The
 * sign of the summed ConsumptionRate drives the results: below zero means discharging, above zero
 * means charging, and zero means charged.
 */
using System.Collections.Generic;
using System.Linq;
using PAProgramAccess;

namespace PAProgramAccess
{
    public static class BatteryListExtensionMethods
    {
        public static int GetLifetimeInSeconds(this List<BatteryPowerInformation> batteries)
        {
            double totalConsumption = batteries.Sum(b => b.ConsumptionRate);
            double totalCapacity = batteries.Sum(b => b.Capacity);
            // Lifetime exists only while draining. Example: capacity 30000 and consumption -15000
            // give 30000 / -15000 = -2, and -2 * -3600 = 7200 seconds. Zero or positive
            // consumption returns 0.
            if (totalConsumption < 0)
                return (int)(totalCapacity/totalConsumption * -3600); //3600MWs == 1MWh,
            else
                return 0;
        }

        public static int GetCombinedLevel(this List<BatteryPowerInformation> batteries)
        {
            int capacity = batteries.Sum(b => b.Capacity);
            int full = batteries.Sum(b => b.FullCapacity);
            try
            {
                // Integer division truncates the result. Example: capacity 30000 and full 60000
                // give 3000000 / 60000 = 50. A zero full capacity throws inside the try and yields
                // 0.
                return (capacity * 100) / full;

            }
            catch (System.Exception)
            {
                //failed to get any capacity
                return 0;
            }
        }

        public static int GetConsumptionRate(this List<BatteryPowerInformation> batteries)
        {
            if (batteries == null)
                return 0;
            else
                return batteries.Sum(b => b.ConsumptionRate);
        }

        public static BatteryState HistDB_GetBatteryState(this List<BatteryPowerInformation> batteries)
        {
            if (batteries != null)
            {
                // A non-null but empty list sums to 0, so it reports Charged, not NotPresent.
                if (batteries.GetConsumptionRate() < 0) // we are discharging 
                    return BatteryState.Discharging;
                else if (batteries.GetConsumptionRate() > 0) // we are charging
                    return BatteryState.Charging;
                else
                    return BatteryState.Charged;    // else we are charged
            }
            else    // we can't tell; no battery
                return BatteryState.NotPresent;
        }
    }
}
