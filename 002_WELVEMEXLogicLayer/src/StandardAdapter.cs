using System;
using PAProgramAccess;
namespace WELVEMEX_LogicLayer
{
    /// <summary>
    /// Wraps one radio and reads its state live on each call, so nothing here is cached except
    /// position and combo membership.
    /// </summary>
    internal class StandardAdapter : IAdapter
    {
        protected RadioHardware radio_;
        protected uint position_;
        protected bool comboed_;

        public StandardAdapter(RadioHardware radio, uint position, bool comboed)
        {
            radio_ = radio;
            position_ = position;
            comboed_ = comboed;
        }

        public string GetId()
        {
            return radio_.DeviceId;
        }

        public string GetIdForLogging()
        {
            return GetId();
        }

        public string GetEnableDisableId()
        {
            return radio_.DeviceId;
        }

        public DeviceStatus GetStatus()
        {
            return radio_.RadioStatus;
        }

        public DeviceStatus GetStatusForDescription()
        {
            return GetStatus();
        }

        /// <summary>
        /// Only a radio that is fully on keeps the off mark away; transitional states do not.
        /// </summary>
        public bool PreventXInTheSystrayIcon()
        {
            return GetStatus() == DeviceStatus.DeviceRadioOn;
        }

        public bool IsPowered()
        {
            return radio_.Powered;
        }

        public AdapterType GetAdapterType()
        {
            switch (radio_.Type)
            {
                case RadioType.Bluetooth:
                    return AdapterType.BlueTooth;

                case RadioType.Wlan:
                    return AdapterType.WLAN;

                case RadioType.Wwan:
                    return AdapterType.WWAN;

                case RadioType.Gps:
                    return AdapterType.GPS;

                // Any radio type beyond these four makes this throw, which also makes IsEqual
                // throw.
                default:
                    throw new NotImplementedException();
            }
        }

        public uint GetPosition()
        {
            return position_;
        }

        public void SetPosition(uint position)
        {
            position_ = position;
        }

        public bool IsEqual(IAdapter adapter)
        {
            // Position is not compared, so an adapter that only moved in the list counts as equal.
            return GetId() == adapter.GetId() &&
                   GetStatus() == adapter.GetStatus() &&
                   IsPowered() == adapter.IsPowered() &&
                   GetAdapterType() == adapter.GetAdapterType();
        }

        public bool IsComboed()
        {
            return comboed_;
        }
    }
}
