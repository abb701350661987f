/*
 * Declares four plain enumerations with no explicit values, so each member's underlying integer
 * follows declaration order from zero.
 */
using System.Management;
using System.Windows.Threading;
using System.Security.Principal;

namespace PAProgramAccess
{
    public enum SimulatedPowerSource
    {
        AC,
        DC,
        Normal,
        Unknown
    }
    public enum ScheduleEvent
    {
        ScheduleChanged,
        TransitionExecuted,
    }
    //Enumerated type for changes to event stats and power source.
    public enum SystemState
    {
        S0,
        S3,
        S4S5,
        /// <summary>
        /// Unknown has the underlying value 3, after S0, S3 and S4S5 take 0, 1 and 2.
        /// </summary>
        Unknown
    };
    public enum RadioType
    {
        WLAN,
        WWAN,
        BlueTooth,
        GPS,
    };
}
