/*
 * Wraps a single Radio as an IAdapter, with a position and a flag for whether it belongs to a
 * combo. Unlike the combo adapter, every getter reads the held radio on each call instead of
 * storing a snapshot. The description status and the logging id simply reuse the plain status and
 * id.
 */
using System;
using PAProgramAccess;
namespace WELVEMEX_LogicLayer
{
    internal class StandardAdapter : IAdapter
    {
        protected Radio radio_;
        protected uint position_;
        /// <summary>
        /// This class sets it only in the constructor and reports it unchanged from IsComboed.
        /// </summary>
        protected bool comboed_;

        public StandardAdapter(Radio radio, uint position, bool comboed)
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

        public RadioStatus GetStatus()
        {
            return radio_.Status;
        }

        public RadioStatus GetStatusForDescription()
        {
            return GetStatus();
        }

        public bool PreventXInTheSystrayIcon()
        {
            // True only for On, so Off and every disabled status return false.
            return GetStatus() == RadioStatus.On;
        }

        public bool IsPowered()
        {
            return radio_.Powered;
        }

        public AdapterType GetAdapterType()
        {
            switch (radio_.Type)
            {
                case RadioType.BlueTooth:
                    return AdapterType.BlueTooth;

                case RadioType.WLAN:
                    return AdapterType.WLAN;

                case RadioType.WWAN:
                    return AdapterType.WWAN;

                case RadioType.GPS:
                    return AdapterType.GPS;

                // Any other radio type throws NotImplementedException, so IsEqual, which calls
                // this method, also throws for such a radio.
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
