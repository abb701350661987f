using System;
using System.Collections.Generic;
using System.Linq;

namespace PAProgramAccess
{
    public static class PowerPlanListExtensionMethods
    {
        /// <summary>
        /// Determines if two powerplan lists have the same power plans, compared by GUID
        /// </summary>
        /// <param name="powerPlans">Enumerated power plans stored as Dictionary with GUID keys</param>
        /// <param name="otherPowerPlans">Another enumerated power plans stored as Dictionary with GUID keys</param>
        /// <returns>true if the two lists have the same GUID, false otherwise</returns>
        public static bool IsIdenticalWith(this Dictionary<Guid, string> powerPlans, Dictionary<Guid, string> otherPowerPlans)
        {
            if (powerPlans == null && otherPowerPlans == null)
                return true;

            // Because the counts must be equal, checking one direction below is enough to show
            // both key sets match.
            if (powerPlans == null || otherPowerPlans == null || powerPlans.Count != otherPowerPlans.Count)
                return false;
            // Only the GUID keys are compared. Plan names may differ and the lists still count as
            // identical.
            IEnumerable<Guid> missingKeys = powerPlans.Keys.Where(key => !otherPowerPlans.Keys.Contains(key)); //find any power plans not in both lists
            return (missingKeys.Count() == 0);  //if the two lists matched don't return any power plans

        }
    }
}
