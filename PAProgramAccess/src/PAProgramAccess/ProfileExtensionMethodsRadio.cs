/*
 * Maps each RadioType to the matching on/off flag of a PowerProfile, for reading and writing.
 * Bluetooth maps to WPANOn. The two switches list the same four types, so a type missing from one
 * should be missing from the other too.
 */
using SyreZa.Profile;

namespace PAProgramAccess
{
    public static class ProfileExtensionMethodsRadio
    {
        public static bool GetRadioProfileState(this PowerProfile profile, RadioType type)
        {
            switch (type)
            {
                case RadioType.WLAN:
                    return profile.WLANOn;
                case RadioType.WWAN:
                    return profile.WWANOn;
                case RadioType.BlueTooth:
                    return profile.WPANOn;
                case RadioType.GPS:
                    return profile.GPSOn;
                default:
                    return false; // for Unknown radio types.
            }
        }

        public static void SetRadioProfileState(this PowerProfile profile, RadioType type, bool on)
        {
            switch (type)
            {
                case RadioType.WLAN:
                    profile.WLANOn = on;
                    break;
                case RadioType.WWAN:
                    profile.WWANOn = on;
                    break;
                case RadioType.BlueTooth:
                    profile.WPANOn = on;
                    break;
                case RadioType.GPS:
                    profile.GPSOn = on;
                    // Types not listed here leave the profile unchanged without any error, just as
                    // the getter returns false for them.
                    break;
            }
        }
    }
}
