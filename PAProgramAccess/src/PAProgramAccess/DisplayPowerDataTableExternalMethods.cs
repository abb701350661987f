/*
 * Compares two display power tables for equality. Two nulls count as identical and one null counts
 * as different.
 */
namespace PAProgramAccess
{
    public static class DisplayPowerDataTableExternalMethods
    {
        public static bool IsIdenticalWith(this DisplayPowerDataTable dt1, DisplayPowerDataTable dt2)
        {
            if (dt1 == null && dt2 == null)
                return true;

            if ((dt1 != null && dt2 == null) || (dt2 != null && dt1 == null))
                return false;

            // Both tables are non-null here, and every one of the five readings must match
            // exactly.
            return dt1.AtSleepModeInMW == dt2.AtSleepModeInMW &&
                   dt1.AtBrightness0InMW == dt2.AtBrightness0InMW &&
                   dt1.AtBrightness50InMW == dt2.AtBrightness50InMW &&
                   dt1.AtBrightness90InMW == dt2.AtBrightness90InMW &&
                   dt1.AtBrightness100InMW == dt2.AtBrightness100InMW;
        }
    }
}
