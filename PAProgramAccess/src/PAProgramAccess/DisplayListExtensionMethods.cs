/*
 * Compares and copies lists of DisplayInformation. IsIdenticalWith ignores order and looks each
 * display up by SerialNumber. Clone gives a list of new DisplayInformation objects, each built
 * from the matching element.
 */
using System.Collections.Generic;
using System.Linq;

namespace PAProgramAccess
{
    public static class DisplayListExtensionMethods
    {
        /// <summary>
        /// Displays are matched by SerialNumber, and a match must also have the same CurrentState
        /// and PowerConsumption.
        /// </summary>
        public static bool IsIdenticalWith(this List<DisplayInformation> thisList, List<DisplayInformation> thatList)
        {
            // Two null lists count as identical; exactly one null list does not.
            if (thisList == null && thatList == null)
                return true;

            if (thisList == null || thatList == null)
                return false;

            foreach (DisplayInformation thisDisplay in thisList)
            {
                // This lookup means order does not matter. For example, [A, B] against [B, A]
                // passes as long as each pair agrees on state and power.
                DisplayInformation thatDisplay = thatList.FirstOrDefault(d => d.SerialNumber == thisDisplay.SerialNumber);
                if (thatDisplay == null || thatDisplay.CurrentState != thisDisplay.CurrentState || thatDisplay.PowerConsumption != thisDisplay.PowerConsumption)
                    return false;
            }

            // The loop only proves that every display here has a partner there. The count check
            // rejects a longer thatList, such as [A] against [A, B].
            return thisList.Count == thatList.Count;
        }

        public static List<DisplayInformation> Clone(this List<DisplayInformation> displays)
        {
            // Select throws when displays is null, so calling Clone on a null list fails.
            return displays.Select(d => new DisplayInformation(d)).ToList();
        }
    }
}
