/*
 * Keeps the radio adapters known to the program in five per-type lists, fills them by merging in
 * hardware reports, and answers whether any, none or all of them are on. LoadRadios wraps each
 * reported radio in a new StandardAdapter, while LoadAdapters stores ready-made adapters such as
 * combos. Both match entries by id, so an unchanged report keeps the stored object. The on/off
 * summary is computed on first read and cached in shared flags. Each load keeps that cache only
 * when every incoming item matched an unchanged entry; otherwise the next read recomputes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PAProgramAccess;

using SyreZa;


namespace WELVEMEX_LogicLayer
{
    public class AdapterContainer
    {
        /// <summary>
        /// True while the three summary flags below match the current lists. A load that adds,
        /// replaces or skips anything clears it, and CalculateAtLeastOneOnOrOff sets it again.
        /// </summary>
        private bool atLeastOneOnOrOffCalculated_;
        private bool atLeastOneOn_;
        private bool atLeastOneOff_;
        private bool allOn_;

        /// <summary>
        /// Builds a fresh combined list on every call. Each InsertRange puts its range at the
        /// front, so the final order is Bluetooth, GPS, WLAN, WWAN, then Combo, the reverse of the
        /// calls. Changing the returned list does not touch the container, but its items are the
        /// stored adapter objects.
        /// </summary>
        public virtual List<IAdapter> Adapters
        {
            get
            {
                List<IAdapter> m_lstAllAdapters = new List<IAdapter>();
                m_lstAllAdapters.InsertRange(0, AdaptersCombo);
                m_lstAllAdapters.InsertRange(0, AdaptersWWAN);
                m_lstAllAdapters.InsertRange(0, AdaptersWLAN);
                m_lstAllAdapters.InsertRange(0, AdaptersGPS);
                m_lstAllAdapters.InsertRange(0, AdaptersBluetooth);

                return m_lstAllAdapters;
            }
        }

        /// <summary>
        /// Each getter returns a new list copied from the private list, so callers can't add or
        /// remove stored entries through it.
        /// </summary>
        public virtual List<IAdapter> AdaptersBluetooth { get { return new List<IAdapter>(adaptersBluetooth_); } }
        public virtual List<IAdapter> AdaptersWLAN { get { return new List<IAdapter>(adaptersWLAN_); } }
        public virtual List<IAdapter> AdaptersWWAN { get { return new List<IAdapter>(adaptersWWAN_); } }
        public virtual List<IAdapter> AdaptersGPS { get { return new List<IAdapter>(adaptersGPS_); } }
        public virtual List<IAdapter> AdaptersCombo { get { return new List<IAdapter>(adaptersCombo_); } }

        #region adapters_ shortcuts
        /// <summary>
        /// These three getters share one cached computation, so reading any of them fills all three
        /// flags.
        /// </summary>
        public bool AtLeastOneOn
        {
            get
            {
                CalculateAtLeastOneOnOrOff();
                return atLeastOneOn_;
            }
        }

        public bool AtLeastOneOff
        {
            get
            {
                CalculateAtLeastOneOnOrOff();
                return atLeastOneOff_;
            }
        }

        public bool AllOn
        {
            get
            {
                CalculateAtLeastOneOnOrOff();
                return allOn_;
            }
        }

        /// <summary>
        /// Fills the three flags in one pass over Adapters and then marks them cached, so later
        /// reads return early until a load clears the mark. allOn_ is judged by
        /// GetStatusForDescription, while the on/off flags are judged by IsPowered. Example: one
        /// powered adapter with status On plus one unpowered adapter with DisabledF10 gives allOn_
        /// false, atLeastOneOn_ true and atLeastOneOff_ false. With no adapters, allOn_ stays true
        /// and both other flags stay false.
        /// </summary>
        private void CalculateAtLeastOneOnOrOff()
        {
            if (atLeastOneOnOrOffCalculated_)
            {
                return;
            }

            // The on/off flags only become true when a matching adapter is seen. allOn_ starts
            // true so that a single adapter that is not On clears it.
            atLeastOneOn_ = false;
            atLeastOneOff_ = false;
            allOn_ = true;

            foreach (var adapter in Adapters)
            {
                if (adapter.GetStatusForDescription() != RadioStatus.On)
                {
                    allOn_ = false;
                }

                // Adapters whose status is DisabledF10 or DisabledHardwareButton count as neither on nor off,
                // so with only such adapters both flags stay false.
                if (adapter.GetStatusForDescription() != RadioStatus.DisabledF10 &&
                    adapter.GetStatusForDescription() != RadioStatus.DisabledHardwareButton)
                {
                    if (adapter.IsPowered())
                    {
                        atLeastOneOn_ = true;
                    }
                    else
                    {
                        atLeastOneOff_ = true;
                    }
                }
            }

            atLeastOneOnOrOffCalculated_ = true;
        }
        #endregion

        #region Container manipulation
        /// <summary>
        /// The per-type lists own the stored adapters. An adapter's position is its index in its
        /// own list plus one.
        /// </summary>
        private List<IAdapter> adaptersBluetooth_ = new List<IAdapter>();
        private List<IAdapter> adaptersWLAN_ = new List<IAdapter>();
        private List<IAdapter> adaptersWWAN_ = new List<IAdapter>();
        private List<IAdapter> adaptersGPS_ = new List<IAdapter>();
        private List<IAdapter> adaptersCombo_ = new List<IAdapter>();

        /// <summary>
        /// Returns the first adapter in the given list that has both the type and the 1-based
        /// position, or null when the list is null or nothing matches. It is static and never reads
        /// the container's own lists.
        /// </summary>
        public static IAdapter GetAdapterByType(List<IAdapter> adapters, AdapterType type, uint position)
        {
            IAdapter result = null;
            if (adapters != null)
            {
                foreach (IAdapter adapter in adapters)
                {
                    if (adapter.GetAdapterType() == type && adapter.GetPosition() == position)
                    {
                        result = adapter;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Merges reported radios into the Bluetooth, WLAN, WWAN and GPS lists; any other type is
        /// logged and skipped, because this method has no Combo list. When radios is null, nothing
        /// is changed or logged.
        /// </summary>
        public void LoadRadios(List<Radio> radios, bool comboed, string reason)
        {
            //index to increment eash time we come across an Adapter that is found
            //also used to determine if the existing list needs sorting
            int index_tracker_if_sort_is_needed = 0;

            if (radios != null)
            {
                Logger.WriteInfo("AdapterContainer.LoadRadios; reason = \"" + reason + "\", radios count = " + radios.Count);

                string adaptersAdded = "";
                string adaptersReplaced = "";
                string adaptersNotReplaced = "";
                foreach (Radio radio in radios)
                {
                    int existingAdapterListIndex = -1;
                    List<IAdapter> adapters = null;
                    switch (radio.Type)
                    {
                        case RadioType.BlueTooth:
                            adapters = adaptersBluetooth_;
                            break;

                        case RadioType.WLAN:
                            adapters = adaptersWLAN_;
                            break;

                        case RadioType.WWAN:
                            adapters = adaptersWWAN_;
                            break;

                        case RadioType.GPS:
                            adapters = adaptersGPS_;
                            break;

                        default:
                            Logger.WriteWarning("AdapterContainer.LoadRadios; reason = \"" + reason + "\", unexpected RadioType in radios");
                            break;
                    }
                    if (adapters != null)
                    {
                        // FindIndex returns -1 when no stored adapter has the radio's DeviceId,
                        // which sends the radio to the add branch.
                        if (0 <= (existingAdapterListIndex = adapters.FindIndex(adapter => adapter.GetId() == radio.DeviceId))) // index will be set correctly after FindIndex returns
                        {
                            // A known radio keeps its slot, so its position stays its old index
                            // plus one; for example, index 1 gives position 2.
                            StandardAdapter newAdapter = new StandardAdapter(radio, (uint)(existingAdapterListIndex + 1), comboed); 

                            // detects whether there was really an update, or whether hardware reported the same information (case yes, can happen on pointy stick new BIOS, where we get twice onAllRadioDevices calls)
                            if (!adapters[existingAdapterListIndex].IsEqual(newAdapter))   
                            {
                                // Replacing in place, rather than removing and re-adding, keeps
                                // the list order and every other adapter's position unchanged.
                                adapters[existingAdapterListIndex] = newAdapter;
                                adaptersReplaced = adaptersReplaced + "\"" + newAdapter.GetIdForLogging() + "\", ";
                            }
                            else
                            {
                                // count the number of items not updated to assist with the list sorting logic
                                ++index_tracker_if_sort_is_needed;
                                adaptersNotReplaced = adaptersNotReplaced + "\"" + newAdapter.GetIdForLogging() + "\", ";
                            }
                        }
                        else
                        {
                            // A new radio goes to the end with position Count + 1; for example, it
                            // becomes the third entry with position 3 in a list that held two.
                            StandardAdapter newAdapter = new StandardAdapter(radio, (uint)(adapters.Count + 1), comboed);
                            adapters.Add(newAdapter);
                            adaptersAdded = adaptersAdded + "\"" + newAdapter.GetIdForLogging() + "\", ";
                        }
                    }
                }

                // see earlier comments in this function for the explanation of the following
                if (atLeastOneOnOrOffCalculated_)
                {
                    // Keeps the cache only if every radio was found unchanged. With 3 radios and 3
                    // unchanged it stays valid; with 2 unchanged, or with one radio of a skipped
                    // type, it is cleared. An empty list gives 0 == 0 and keeps it. If nothing was
                    // cached, it stays uncached.
                    atLeastOneOnOrOffCalculated_ = (index_tracker_if_sort_is_needed == radios.Count);
                }

                Logger.WriteInfo("AdapterContainer.LoadRadios; reason = \"" + reason + "\", the following adapters were added: " + adaptersAdded +
                    " the following adapters were updated: " + adaptersReplaced +
                    " and the following adapters were skipped because they were not modified: " + adaptersNotReplaced);
            }
        }

        /// <summary>
        /// Does the same merge as LoadRadios for ready-built adapters, routed by GetAdapterType and
        /// also covering Combo. The incoming objects themselves are stored, not new wrappers.
        /// </summary>
        public void LoadAdapters(List<IAdapter> adapters, bool comboed, string reason)
        {
            //index to increment eash time we come across an Adapter that is found
            //also used to determine if the existing list needs sorting
            int index_tracker_if_sort_is_needed = 0;

            if (adapters != null)
            {
                Logger.WriteInfo("AdapterContainer.LoadAdapters; reason = \"" + reason + "\", adapters count = " + adapters.Count);

                string adaptersAdded = "";
                string adaptersReplaced = "";
                string adaptersNotReplaced = "";
                foreach (IAdapter adapter in adapters)
                {
                    int existingAdapterListIndex = -1;
                    List<IAdapter> adapterList = null;
                    switch (adapter.GetAdapterType())
                    {
                        case AdapterType.BlueTooth:
                            adapterList = adaptersBluetooth_;
                            break;

                        case AdapterType.WLAN:
                            adapterList = adaptersWLAN_;
                            break;

                        case AdapterType.WWAN:
                            adapterList = adaptersWWAN_;
                            break;

                        case AdapterType.GPS:
                            adapterList = adaptersGPS_;
                            break;

                        case AdapterType.Combo:
                            adapterList = adaptersCombo_;
                            break;

                        default:
                            Logger.WriteWarning("AdapterContainer.LoadAdapters; reason = \"" + reason + "\", unexpected AdapterType in adapters");
                            break;
                    }
                    if (adapterList != null)
                    {
                        if (0 <= (existingAdapterListIndex = adapterList.FindIndex(adapterExisting => adapterExisting.GetId() == adapter.GetId())))
                        {
                            // The position is set on the incoming adapter before the equality
                            // check, so it already carries the slot it would take if stored.
                            adapter.SetPosition((uint)(existingAdapterListIndex + 1));

                            // detects whether there was really an update
                            if (!adapterList[existingAdapterListIndex].IsEqual(adapter))   
                            {
                                // Only a changed adapter replaces the stored one. An equal one is
                                // dropped and the stored object stays, even though the incoming
                                // object's position was set above.
                                adapterList[existingAdapterListIndex] = adapter;
                                adaptersReplaced = adaptersReplaced + "\"" + adapter.GetIdForLogging() + "\", ";
                            }
                            else
                            {
                                // count the number of items not updated to assist with the list sorting logic
                                ++index_tracker_if_sort_is_needed;
                                adaptersNotReplaced = adaptersNotReplaced + "\"" + adapter.GetIdForLogging() + "\", ";
                            }
                        }
                        else
                        {
                            // Uses the same Count + 1 numbering as LoadRadios for a newly appended
                            // adapter.
                            adapter.SetPosition((uint)(adapterList.Count + 1));
                            adapterList.Add(adapter);
                            adaptersAdded = adaptersAdded + "\"" + adapter.GetIdForLogging() + "\", ";
                        }

                    }
                }

                // see earlier comments in this function for the explanation of the following
                if (atLeastOneOnOrOffCalculated_)
                {
                    // Applies the same cache rule as LoadRadios, compared against the number of
                    // incoming adapters.
                    atLeastOneOnOrOffCalculated_ = (index_tracker_if_sort_is_needed == adapters.Count);
                }

                Logger.WriteInfo("AdapterContainer.LoadAdapters; reason = \"" + reason + "\", the following adapters were added: " + adaptersAdded +
                    " the following adapters were updated: " + adaptersReplaced +
                    " and the following adapters were skipped because they were not modified: " + adaptersNotReplaced);
            }
        }
        #endregion
    }
}
