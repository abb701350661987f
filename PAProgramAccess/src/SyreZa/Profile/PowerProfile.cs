using System;

namespace SyreZa.Profile
{
    /// <summary>
    /// The radio flags of a power profile; Bluetooth is kept as WPANOn.
    /// </summary>
    [Serializable]
    public class PowerProfile
    {
        public bool WLANOn { get; set; }
        public bool WWANOn { get; set; }
        public bool WPANOn { get; set; }
        public bool GPSOn { get; set; }
    }
}
