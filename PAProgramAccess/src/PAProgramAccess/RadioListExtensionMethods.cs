using System.Collections.Generic;
using System.Linq;

namespace PAProgramAccess
{
    public static class RadioListExtensionMethods
    {
        /// <summary>
        /// Radios are matched by DeviceId, PowerSource and Type, and a match must also have the
        /// same Status.
        /// </summary>
        public static bool IsIdenticalWith(this List<Radio> thisList, List<Radio> thatList)
        {
            if (thisList == null && thatList == null)
                return true;

            // Exactly one null list means the lists differ.
            if (thisList == null || thatList == null)
                return false;

            foreach (Radio thisRadio in thisList)
            {
                // If the other list holds several radios with this key, only the first one is
                // compared.
                Radio thatRadio = thatList.FirstOrDefault(r => r.DeviceId == thisRadio.DeviceId && r.PowerSource == thisRadio.PowerSource && r.Type == thisRadio.Type);
                // A missing counterpart or a different Status ends the comparison early.
                if (thatRadio == null || thatRadio.Status != thisRadio.Status)
                    return false;
            }

            // the counts will match if they are the same (all devices in this are also in that, and since the count in this matches that)
            return thisList.Count == thatList.Count;
        }


        // Compares only the powered state of the radios against each other
        public static bool IsPoweredIdenticalWith(this List<Radio> thisList, List<Radio> thatList)
        {
            if (thisList == null && thatList == null)
                return true;

            if (thisList == null || thatList == null)
                return false;
            foreach (Radio thisRadio in thisList)
            {
                // Same matching key as IsIdenticalWith, but only Powered is compared, so Status
                // may differ.
                Radio thatRadio = thatList.FirstOrDefault(r => r.DeviceId == thisRadio.DeviceId && r.PowerSource == thisRadio.PowerSource && r.Type == thisRadio.Type);
                if (thatRadio == null || thatRadio.Powered != thisRadio.Powered)
                    return false;
            }

            // the counts will match if they are the same (all devices in this are also in that, and since the count in this matches that)
            return thisList.Count == thatList.Count;
        }


        /// <summary>
        /// Builds a new Radio from the six constructor values. Anything not passed to the
        /// constructor is not carried over.
        /// </summary>
        public static Radio Clone(this Radio r)
        {
            return new Radio(r.Status, r.Type, r.DeviceId, r.PowerSource, r.IsLogicalDevice, r.FriendlyName);
        }

        /// <summary>
        /// Same copy as above, but with the given status in place of the source radio's status.
        /// </summary>
        public static Radio Clone(this Radio r, RadioStatus status)
        {
            return new Radio(status, r.Type, r.DeviceId, r.PowerSource, r.IsLogicalDevice, r.FriendlyName);
        }

        public static List<Radio> Clone(this List<Radio> radios)
        {
            // ToList runs the deferred Select once, so the returned list holds its own Radio
            // objects.
            return radios.Select(r => r.Clone()).ToList();
        }




    }
}
