/*
 * Holds the shared vocabulary of the logic layer: the adapter kinds, the IAdapter contract that
 * both the single-radio and combined adapters implement, and enums for requested actions and for
 * whether, and why, an action can be performed.
 */
using Microsoft.Win32;
using PAProgramAccess;
namespace WELVEMEX_LogicLayer
{
    public enum AdapterType
    {
        Combo,
        BlueTooth,
        WLAN,
        WWAN,
        GPS,
    }

    /// <summary>
    /// IsEqual in both implementations here compares id, status, power and type, but not position.
    /// </summary>
    public interface IAdapter
    {
        string GetId();
        string GetIdForLogging();
        string GetEnableDisableId();
        RadioStatus GetStatus();
        RadioStatus GetStatusForDescription();
        bool PreventXInTheSystrayIcon();
        bool IsPowered();
        AdapterType GetAdapterType();
        uint GetPosition();
        void SetPosition(uint position);
        bool IsEqual(IAdapter adapter);
        bool IsComboed();
    }

    public enum ActionType
    {
        TurnAdapterOn,
        TurnAdapterOff,
        TurnAllAdaptersOn,
        TurnAllAdaptersOff,
        ToggleIndependentControl,
    }

    public enum ActionAvailabilityType
    {
        NotAvailable,
        Ready,
        NotReady,
    }

    public enum ActionAvailabilityReasonType
    {
        Unspecified,
        AlreadyInRequestedState,
        IndependentControlNotAvailable,
        ComboedDevice,
        NoAdapters,
        NotAllAdaptersOn
    };
}
