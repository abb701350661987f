using System;
using System.Collections.Generic;
using System.Linq;

using PAProgramAccess;
using HardwareAccess;

using SyreZa;

using System.Windows.Threading;


// LogicLayer model. Although more properly a "model", and similar to the ADVPROF model, the definition of this model is closely similar
// to the definition of a controller, since it also has "direct" access to hardware through the HardwareAccess C# code (in ADVPROF the
// controller invokes the View code, and not the other way around; in this LogicLayer code, we expose events to be triggered by the Presentation).
namespace WELVEMEX_LogicLayer
{
    /// <summary>
    /// Builds adapters from hardware reports, answers which on/off actions are currently possible,
    /// and raises presentation events on the dispatcher thread.
    /// </summary>
    public class LogicLayer
    {
        private Hardware hardware_;
        private WAPreferences preferences_;
        private Dispatcher dispatcher_;

        public LogicLayer( Hardware hardware, WAPreferences preferences, Dispatcher dispatcher )
        {
            // the dispatcher is necessary because our presentation form can be forced as a Foreground window:
            // see http://msdn.microsoft.com/en-us/library/windows/desktop/ms632680(v=vs.85).aspx - "SetForegroundWindow Function"
            // the Foreground flag causes a > 25 seconds wait until the GUI is updated (or only after the user clicks with the mouse on the GUI window)
            dispatcher_ = dispatcher;   

            hardware_ = hardware;
            // Subscribing here means the adapter list is rebuilt on every hardware report; until
            // the first one arrives Adapters is empty.
            hardware_.onAllRadioDevicesUpdated += Hardware_onAllRadioDevicesUpdated;

            preferences_ = preferences;
            // A preference change only re-raises ActionsAvailabilityChanged, because the
            // ShowIndependentControls preference gates the per-adapter and all-adapter actions.
            preferences_.Changed += Preferences_Changed;
        }

        #region Events - interested parties subscribe with " myLogicLayer.AdaptersChanged += AdaptersChangedEventHandler; "
        // NOTE: see http://www.codeproject.com/Articles/104060/CSharp-Event-Design-Guidelines-and-Best-Practices#understand_events_and_thread_safety, Understanding Events And Thread-Safety section
        public delegate void AdaptersChangedEvent();
        public event AdaptersChangedEvent AdaptersChanged;
        //
        // called after the Adapters list has been recreated, used to update GUI widgets with the list of adapters
        public void TriggerAdaptersChangedEvent()
        {
            // Handlers are invoked synchronously on the dispatcher thread; with no dispatcher or
            // no subscribers the event is only logged.
            if (dispatcher_ != null && AdaptersChanged != null)
            {
                // Invoke blocks the calling hardware thread until every handler has finished on
                // the dispatcher thread.
                dispatcher_.Invoke(AdaptersChanged);
            }
            else
            {
                Logger.WriteInfo("LogicLayer.TriggerAdaptersChangedEvent; no event handlers invoked");
            }
        }

        public delegate void ActionsAvailabilityChangedEvent();
        public event ActionsAvailabilityChangedEvent ActionsAvailabilityChanged;
        //
        // called when after Preferences changed, used to update GUI widgets whose state may need to be changed based on ActionType
        public void TriggerActionsAvailabilityChangedEvent()
        {
            if (dispatcher_ != null && ActionsAvailabilityChanged != null)
            {
                dispatcher_.Invoke(ActionsAvailabilityChanged);
            }
            else
            {
                Logger.WriteInfo("LogicLayer.TriggerActionsAvailabilityChangedEvent; no event handlers invoked");
            }
        }

        public delegate void CriticalHardwareErrorEvent();
        public event CriticalHardwareErrorEvent CriticalHardwareError;
        //
        // called when a critical hardware error occurs (for example an P/Invoke exception while attempting to change device state),
        // used to update presentation when that happens
        protected void TriggerCriticalHardwareErrorEvent()
        {
            // Raised from the catch blocks of the on/off methods, so a failing device reports once
            // per failed attempt, not once per bulk call.
            if (dispatcher_ != null && CriticalHardwareError != null)
            {
                dispatcher_.Invoke(CriticalHardwareError);
            }
            else
            {
                Logger.WriteInfo("LogicLayer.TriggerCriticalHardwareErrorEvent; no event handlers invoked");
            }
        }
        #endregion


        // adapters, re-built every time Hardware_onAllRadioDevicesUpdated is invoked (see below)
        private AdapterContainer adapters_ = new AdapterContainer(); // empty container at first, until hardware reports the radio devices
        /// <summary>
        /// Each read builds a new list from a container that may be swapped by the next hardware
        /// update, so callers should not hold it expecting live changes.
        /// </summary>
        public List<IAdapter> Adapters
        {
            get
            {
                return adapters_.Adapters;
            }
        }

        #region Action control
        // this method allows presentation code to decide whether certain actions should be shown as available or not
        // for example, this method tells presentation when there is "nothing to do" (all adapters are off) or
        // when there are no adapters at all, or when independent controls are not shown
        public ActionAvailabilityType GetActionAvailability(ActionType action, Object param, out ActionAvailabilityReasonType reason)
        {
            // The reason stays Unspecified whenever no branch below sets it, including a null
            // param and the final fall-through.
            reason = ActionAvailabilityReasonType.Unspecified;

            // the following actions are first checked for general availability
            switch (action)
            {
                case ActionType.TurnAdapterOn:
                case ActionType.TurnAdapterOff:
                {
                    if (param == null)
                    {
                        return ActionAvailabilityType.NotAvailable;
                    }

                    // The cast throws if param is not an IAdapter; callers must pass the adapter
                    // the action applies to.
                    IAdapter adapter = (IAdapter)param;
                    if (adapter.IsComboed())
                    {
                        reason = ActionAvailabilityReasonType.ComboedDevice;
                        return ActionAvailabilityType.NotAvailable;
                    }
                    // This check runs after the combo check, so a comboed adapter is reported as
                    // ComboedDevice even when the list is empty.
                    if (Adapters.Count == 0)
                    {
                        reason = ActionAvailabilityReasonType.NoAdapters;
                        return ActionAvailabilityType.NotAvailable;
                    }
                    if (!preferences_.ShowIndependentControls)
                    {
                        reason = ActionAvailabilityReasonType.IndependentControlNotAvailable;
                        return ActionAvailabilityType.NotAvailable;
                    }
                }
                break;

                case ActionType.TurnAllAdaptersOn:
                case ActionType.TurnAllAdaptersOff:
                {
                    if (Adapters.Count == 0)
                    {
                        reason = ActionAvailabilityReasonType.NoAdapters;
                        return ActionAvailabilityType.NotAvailable;
                    }
                    if (!preferences_.ShowIndependentControls)
                    {
                        reason = ActionAvailabilityReasonType.IndependentControlNotAvailable;
                        return ActionAvailabilityType.NotAvailable;
                    }
                }
                break;
            }

            // the following action determine availability only or availability and ready state
            switch (action)
            {
                // Reached only after the first switch has passed, so param is non-null here and
                // the adapter is neither comboed nor the list empty.
                case ActionType.TurnAdapterOn:
                {
                    IAdapter adapter = (IAdapter)param;
                    if (adapter.IsPowered())
                    {
                        reason = ActionAvailabilityReasonType.AlreadyInRequestedState;
                        return ActionAvailabilityType.NotReady;
                    }
                    return ActionAvailabilityType.Ready;
                }

                case ActionType.TurnAdapterOff:
                {
                    IAdapter adapter = (IAdapter)param;
                    if (!adapter.IsPowered())
                    {
                        reason = ActionAvailabilityReasonType.AlreadyInRequestedState;
                        return ActionAvailabilityType.NotReady;
                    }
                    return ActionAvailabilityType.Ready;
                }

                case ActionType.TurnAllAdaptersOn:
                {
                    // AtLeastOneOff skips adapters whose status is DisabledF10 or DisabledHardwareButton, so an
                    // unpowered adapter in one of those states does not make this action Ready.
                    if (!adapters_.AtLeastOneOff)
                    {
                        reason = ActionAvailabilityReasonType.AlreadyInRequestedState;
                        return ActionAvailabilityType.NotReady;
                    }
                    return ActionAvailabilityType.Ready;
                }

                case ActionType.TurnAllAdaptersOff:
                {
                    // Comboed adapters are ignored here, so if every adapter is comboed or
                    // unpowered there is nothing left to turn off and the action reports NotReady.
                    if (adapters_.Adapters.All(adapter => adapter.IsComboed() || !adapter.IsPowered()))
                    {
                        reason = ActionAvailabilityReasonType.AlreadyInRequestedState;
                        return ActionAvailabilityType.NotReady;
                    }
                    return ActionAvailabilityType.Ready;
                }

                case ActionType.ToggleIndependentControl:
                {
                    // Hiding the independent controls is only ready when every adapter reports
                    // On; showing them is always Ready.
                    if (preferences_.ShowIndependentControls && !adapters_.AllOn)
                    {
                        reason = ActionAvailabilityReasonType.NotAllAdaptersOn;
                        return ActionAvailabilityType.NotReady;
                    }
                    return ActionAvailabilityType.Ready;
                }
            }
            
            // Any action not handled by the switch above, and every action the first switch
            // rejects without returning, ends up here as NotAvailable.
            return ActionAvailabilityType.NotAvailable;
        }
        public ActionAvailabilityType GetActionAvailability(ActionType action, Object param)
        {
            ActionAvailabilityReasonType reason;
            return GetActionAvailability(action, param, out reason);
        }
        #endregion

        #region Hardware management
        // attempt to Turn Radio On/Off, TurnOnAdapter/TurnOffAdapter versions with an IAdapter argument
        // should be used from inside this code as it calls into HardwareAccess code (and writes an appropriate message to the log file)
        public void TurnOnAdapter(IAdapter adapter)
        {
            // The hardware is addressed by the enable/disable id, so every radio sharing that id
            // changes state together.
            TurnOnAdapter(adapter.GetEnableDisableId());
        }
        public void TurnOnAdapter(string enableDisableId)
        {
            Logger.WriteInfo("LogicLayer.TurnOnAdapter; called for power source \"" + enableDisableId + "\"");
            try
            {
                hardware_.EnableRadioDevice(enableDisableId, true);
            }
            catch (Exception e)
            {
                Logger.WriteException("LogicLayer.TurnOnAdapter; exception caught", e);
                TriggerCriticalHardwareErrorEvent();
            }
        }

        /// <summary>
        /// Adapters that are already powered are skipped; each failure is logged and raises the
        /// error event, and the remaining adapters are still tried.
        /// </summary>
        public void TurnOnAllAdapters()
        {
            Logger.WriteInfo("LogicLayer.TurnOnAllAdapters; called, adapters count = " + adapters_.Adapters.Count);

            string adaptersSkipped = "";
            string adaptersAttempted = "";
            foreach (var adapter in adapters_.Adapters)
            {
                // Comboed adapters are not excluded, so this also powers combo adapters that are
                // off.
                if (!adapter.IsPowered())
                {
                    adaptersAttempted = adaptersAttempted + "\"" + adapter.GetIdForLogging() + "\", ";
                    try
                    {
                        hardware_.EnableRadioDevice(adapter.GetEnableDisableId(), true);
                    }
                    catch (Exception e)
                    {
                        Logger.WriteException("LogicLayer.TurnOnAllAdapter; exception caught while attempting to enable a device", e);
                        TriggerCriticalHardwareErrorEvent();
                    }
                }
                else
                {
                    adaptersSkipped = adaptersSkipped + "\"" + adapter.GetIdForLogging() + "\", ";
                }
            }

            Logger.WriteInfo("LogicLayer.TurnOnAllAdapters; the following adapters were requested to be enabled: " + adaptersAttempted + 
                " and the following adapters were skipped because they are already On: " + adaptersSkipped);
        }

        public void TurnOffAdapter(string enableDisableId)
        {
            Logger.WriteInfo("LogicLayer.TurnOffAdapter; called for power source \"" + enableDisableId + "\"");
            try
            {
                hardware_.EnableRadioDevice(enableDisableId, false);
            }
            catch (Exception e)
            {
                Logger.WriteException("LogicLayer.TurnOffAdapter; exception caught", e);
                TriggerCriticalHardwareErrorEvent();
            }
        }
        public void TurnOffAdapter(IAdapter adapter)
        {
            TurnOffAdapter(adapter.GetEnableDisableId());
        }

        /// <summary>
        /// Unlike TurnOnAllAdapters, this skips by GetStatus() == Off rather than by
        /// IsPowered(), so the two bulk actions may judge the same adapter differently.
        /// </summary>
        public void TurnOffAllAdapters()
        {
            Logger.WriteInfo("LogicLayer.TurnOffAllAdapters; called, adapters count = " + adapters_.Adapters.Count);

            string adaptersSkipped = "";
            string adaptersAttempted = "";
            foreach (var adapter in adapters_.Adapters)
            {
                if (adapter.GetStatus() != RadioStatus.Off)
                {
                    adaptersAttempted = adaptersAttempted + "\"" + adapter.GetIdForLogging() + "\", ";
                    try
                    {
                        hardware_.EnableRadioDevice(adapter.GetEnableDisableId(), false);
                    } 
                    catch (Exception e)
                    {
                        Logger.WriteException("LogicLayer.TurnOffAdapter; exception caught while attempting to disable a device", e);
                        TriggerCriticalHardwareErrorEvent();
                    }
                }
                else
                {
                    adaptersSkipped = adaptersSkipped + "\"" + adapter.GetIdForLogging() + "\", ";
                }
            }

            Logger.WriteInfo("LogicLayer.TurnOffAllAdapters; the following adapters were requested to be disabled: " + adaptersAttempted +
                " and the following adapters were skipped because they are already off: " + adaptersSkipped);
        }
        #endregion

        #region Preferences
        public WAPreferences Preferences
        {
            get
            {
                return preferences_;
            }
        }
        private void Preferences_Changed()
        {
            TriggerActionsAvailabilityChangedEvent();
        }
        #endregion

        #region Hardware callback
        // processor for Hardware_onAllRadioDevicesUpdated event
        // see Hardware.AllRadioDevicesThread, which triggers this event on a background thread with the resulting radioDeviceList
        private void Hardware_onAllRadioDevicesUpdated(List<Radio> radioDeviceList)
        {
            // Each group is keyed by PowerSource, so radios sharing one power source fall into the
            // same group; a group of exactly one radio stays an individual adapter, two or more
            // become a combo adapter.
            IEnumerable<Tuple<byte, IGrouping<byte, Radio>>> radioDeviceListGroupedAsAdapters = from i in radioDeviceList group i by i.PowerSource into cards select
                new Tuple<byte, IGrouping<byte, Radio>>(cards.Key, cards);
            Logger.WriteInfo("LogicLayer.Hardware_onAllRadioDevicesUpdated; radioDeviceList count = " + radioDeviceList.Count + ", Ling radios result count = " + radioDeviceListGroupedAsAdapters.Count());

            // fill a new collection and replace adapters with it once it is complete, so readers never see a half-filled one - this should cause Presentation to update itself upon TriggerAdaptersChanged() event delivery
            AdapterContainer adapters = new AdapterContainer();

            // hardware may report an empty adapter list (for example when disconnecting WWAN broadband from the host)
            if (radioDeviceListGroupedAsAdapters.Count() != 0)
            {
                List<Radio> individualRadios = new List<Radio>();
                List<IAdapter> combos = new List<IAdapter>();
                foreach (var adapter in radioDeviceListGroupedAsAdapters)
                {
                    // multiples radios same power source => turn into COMBO Adapter
                    if (adapter.Item2.Count() == 1)
                    {
                        var radioDevice = adapter.Item2.First();
                        individualRadios.Add(radioDevice);
                        continue;
                    }

                    // multiple devices with same powersource => comboed adapter
                    // temporaly add all radios to an adapter so that we can summarize status after getting all radios

                    // build the combo radios into an adapter
                    var listRadioHardware = new List<Radio>();
                    IAdapter comboadapter = null;   // combo adapter surrogate to hold several (>= 2) radios pointing to the same power source
                    foreach (var comboCard in adapter.Item2)
                    {
                        listRadioHardware.Add(comboCard);
                    }
                    // Combo positions are numbered from the combos built so far, so the second gets 2.
                    comboadapter = new ComboAdapter(listRadioHardware, (uint)(combos.Count + 1));
                    combos.Add(comboadapter);
                }

                // load radios that are not combo locked
                adapters.LoadRadios(individualRadios, false, "Individual Adapters");

                // load combo adapters
                adapters.LoadAdapters(combos, false, "Combo Adapters");
            }
            adapters_ = adapters;

            // The adapter list event must come before the availability event so handlers query
            // availability against the new list.
            TriggerAdaptersChangedEvent();
            TriggerActionsAvailabilityChangedEvent();
        }
        #endregion
    }
}
