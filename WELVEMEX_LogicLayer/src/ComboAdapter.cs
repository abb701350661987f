/*
 * Presents a list of child radios as one adapter by taking a snapshot when it is built. Power, the
 * enable/disable id and the status come from the first non-logical child. The id joins every
 * child's device id, and the systray flag is set if any child is on. The getters only return these
 * stored fields, so later changes to the children show up only in a new instance. The children are
 * also handed to the inherited LoadRadios, and GetIdForLogging walks the inherited Adapters
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreZa;
using PAProgramAccess;
namespace WELVEMEX_LogicLayer
{
    public class ComboAdapter : AdapterContainer, IAdapter
    {
        private string id_ = "";
        private string enableDisableId_ = "";
        private RadioStatus status_ = RadioStatus.Off;
        private RadioStatus statusForDescription_ = RadioStatus.Off;
        private bool preventXInTheSystrayIcon_;
        private bool powered_;
        private uint position_;

        /// <summary>
        /// With a null list only the position is set and every other field keeps its default; an
        /// empty list logs an error instead.
        /// </summary>
        public ComboAdapter(List<Radio> radios, uint position)
        {
            if (null != radios)
            {
                base.LoadRadios(radios, true, "Combo Adapter Children");

                if (radios.Count > 0)
                {
                    // True when any non-logical child is in none of the four states that make
                    // a radio not switchable (F10, hardware button, LAN/WLAN switching, no SIM).
                    var anyChildSwitchable = radios.Any(r => r.Status != RadioStatus.DisabledHardwareButton && r.Status != RadioStatus.DisabledF10 && r.Status != RadioStatus.DisabledLanWlanSwitching && r.Status != RadioStatus.DisabledNoSIM && !r.IsLogicalDevice);
                    // First throws if every child is a logical device, so at least one non-logical
                    // child is required.
                    var arbitrarilyChosenRadio = radios.First(r => !r.IsLogicalDevice);

                    enableDisableId_ = arbitrarilyChosenRadio.DeviceId;
                    powered_ = arbitrarilyChosenRadio.Powered;
                    // The combined status comes from power alone, so it is only ever On or Off,
                    // never one of the disabled states.
                    status_ = powered_ ? RadioStatus.On : RadioStatus.Off;
                    // The description status shows the chosen child's own status, which may be
                    // a disabled one, unless some child is switchable.
                    statusForDescription_ = anyChildSwitchable ? status_ : arbitrarilyChosenRadio.Status;
                    // Unlike the power-derived fields, this check also counts logical devices.
                    preventXInTheSystrayIcon_ = radios.Any(r => r.Status == RadioStatus.On);

                    foreach (var radio in radios)
                    {
                        // Ids are joined with no separator: children "A" and "B" give "AB", so the
                        // id depends on child order.
                        id_ += radio.DeviceId;

                        // Logical devices are exempt, and the warning is written once for each
                        // differing child.
                        if (powered_ != radio.Powered && !radio.IsLogicalDevice)
                        {
                            Logger.WriteWarning("ComboAdapter.ComboAdapter; the child radios' power statuses are not all the same");
                        }
                    }
                }
                else
                {
                    Logger.WriteError("ComboAdapter.ComboAdapter; radios.Count <= 0!");
                }
            }

            position_ = position;
        }

        public string GetId()
        {
            return id_;
        }

        public string GetIdForLogging()
        {
            var idForLogging = "Combo of the following adapters";

            foreach (IAdapter adapter in Adapters)
            {
                idForLogging += "; ";
                idForLogging += adapter.GetIdForLogging();
            }

            return idForLogging;
        }

        public string GetEnableDisableId()
        {
            return enableDisableId_;
        }

        public RadioStatus GetStatus()
        {
            return status_;
        }

        public RadioStatus GetStatusForDescription()
        {
            return statusForDescription_;
        }

        public bool PreventXInTheSystrayIcon()
        {
            return preventXInTheSystrayIcon_;
        }

        public bool IsPowered()
        {
            return powered_;
        }

        public AdapterType GetAdapterType()
        {
            return AdapterType.Combo;
        }

        public uint GetPosition()
        {
            return position_;
        }

        public void SetPosition(uint position)
        {
            position_ = position;
        }

        /// <summary>
        /// Position and description status are not compared, so two combos over the same children
        /// in the same order, with matching status, power and type, are equal wherever they sit.
        /// </summary>
        public bool IsEqual(IAdapter adapter)
        {
            return GetId() == adapter.GetId() &&
                   GetStatus() == adapter.GetStatus() &&
                   IsPowered() == adapter.IsPowered() &&
                   GetAdapterType() == adapter.GetAdapterType();
        }

        public bool IsComboed()
        {
            return false;
        }
    }
}
