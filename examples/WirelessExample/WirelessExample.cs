// Example: what WELVEMEX_Main does at start, without its window. It reads the preferences from
// the registry, connects to the wireless service, builds the logic layer and prints the adapters
// and whether Turn all on and Turn all off are possible. Given on <DeviceId>, off <DeviceId>,
// allon or alloff, it first does that through the logic layer.
using System;
using HardwareAccess;
using SyreZa;
using WELVEMEX_LogicLayer;

static class WirelessExample
{
    static int Main(string[] args)
    {
        // The logger is created first because Hardware writes its failures to it.
        Logger.Create(LoggerSource.WELVEMEX_Console);

        WAPreferences preferences = new WAPreferences(null);
        // When reading fails, the values in memory are written back, so the next run finds the
        // key.
        if (preferences.ReadPreferencesFromRegistry() == false)
        {
            preferences.WritePreferencesToRegistry();
        }

        Hardware hardware;
        try
        {
            // Without a dispatcher, reports run on the calling thread or the polling thread.
            // Create asks for the radios once, so a missing service ends here with exit code 1.
            hardware = Hardware.Create(null, Hardware.ServicePort.Default, preferences.ServiceTimeout);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("The wireless service does not answer: " + e.Message);
            return 1;
        }
        LogicLayer logic = new LogicLayer(hardware, preferences, null);
        // UpdateData is called after the LogicLayer is built. A report raised earlier would reach
        // only the handlers attached at that time.
        if (hardware.UpdateData() == false)
        {
            Console.Error.WriteLine("The radios could not be read.");
            return 1;
        }

        string action = args.Length > 0 ? args[0] : "";
        // "on" and "off" need exactly one DeviceId. For example, "on" with no id falls through to
        // the usage message and exits with 1.
        if (action == "on" && args.Length == 2)
        {
            logic.TurnOnAdapter(args[1]);
        }
        else if (action == "off" && args.Length == 2)
        {
            logic.TurnOffAdapter(args[1]);
        }
        else if (action == "allon")
        {
            logic.TurnOnAllAdapters();
        }
        else if (action == "alloff")
        {
            logic.TurnOffAllAdapters();
        }
        else if (action != "")
        {
            Console.Error.WriteLine("usage: WirelessExample [on <DeviceId> | off <DeviceId> | allon | alloff]");
            return 1;
        }

        foreach (IAdapter adapter in logic.Adapters)
        {
            Print(adapter, "");
            // Children of a combo are printed under it, indented by four spaces.
            ComboAdapter combo = adapter as ComboAdapter;
            if (combo != null)
            {
                foreach (IAdapter child in combo.Adapters)
                {
                    Print(child, "    ");
                }
            }
        }
        PrintAvailability(logic, ActionType.TurnAllAdaptersOn, "Turn all on");
        PrintAvailability(logic, ActionType.TurnAllAdaptersOff, "Turn all off");
        return 0;
    }

    static void Print(IAdapter adapter, string indent)
    {
        Console.WriteLine("{0}{1} {2} [{3}]: status {4}, description status {5}, powered {6}, comboed {7}",
            indent, adapter.GetAdapterType(), adapter.GetPosition(), adapter.GetId(), adapter.GetStatus(),
            adapter.GetStatusForDescription(), adapter.IsPowered(), adapter.IsComboed());
    }

    static void PrintAvailability(LogicLayer logic, ActionType action, string name)
    {
        ActionAvailabilityReasonType reason;
        // The all-adapter actions take no adapter, so null is passed.
        ActionAvailabilityType availability = logic.GetActionAvailability(action, null, out reason);
        Console.WriteLine("{0}: {1} ({2})", name, availability, reason);
    }
}
