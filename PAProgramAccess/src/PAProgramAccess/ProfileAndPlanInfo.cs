/*
 * A serializable pair of power profiles and power plan names keyed by GUID. Both fields start as
 * empty collections rather than null.
 */
using System;
using System.Collections.Generic;
using SyreZa.PowerPlan;
using SyreZa.Profile;

namespace PAProgramAccess
{
    [Serializable]
    public class ProfileAndPlanInfo
    {
        public List<PowerProfile> Profiles = new List<PowerProfile>();
        public Dictionary<Guid, string> PowerPlans = new Dictionary<Guid, string>();
    }
}
