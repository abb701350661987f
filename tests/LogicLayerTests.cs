/*
 * Tests the hardware and logic layers end to end against the RadioService server, which runs on a
 * free loopback port. Each test builds its own ServiceRun over a temporary radios file. Radio
 * lines go from the file through LIST into Hardware and on to the LogicLayer adapters. Switches go
 * back through ENABLE, which rewrites the file, and StatusInFile then reads the result.
 * WAPreferencesTests instead work on the registry key of the current user and the local machine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using HardwareAccess;
using Microsoft.Win32;
using PAProgramAccess;
using WELVEMEX_LogicLayer;
using Xunit;

/// <summary>
/// The wireless service stand-in on a free port with a radios file written for the test, and the
/// hardware and logic layers joined to it as the program joins them.
/// </summary>
public class ServiceRun : IDisposable
{
    /// <summary>
    /// GetTempFileName creates the file empty, and the constructor overwrites it.
    /// </summary>
    public readonly string RadiosFile = Path.GetTempFileName();
    /// <summary>
    /// Port 0 lets the system choose a free port, which is read back when Hardware is created.
    /// </summary>
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    public readonly Hardware Hardware;
    public readonly WAPreferences Preferences = new WAPreferences(null);
    public readonly LogicLayer Logic;

    public static string Line(string deviceId, RadioType type, int powerSource, RadioStatus status, bool logical = false)
    {
        // The fields come in the order that Hardware parses: id, friendly name, type, power
        // source, status and logical flag. For example, Line("GPS1", RadioType.GPS, 3,
        // RadioStatus.Off) gives "GPS1\tGPS1 radio\tGPS\t3\tOff\tFalse".
        return string.Join("\t", deviceId, deviceId + " radio", type, powerSource, status, logical);
    }

    public ServiceRun(params string[] radios)
    {
        File.WriteAllLines(RadiosFile, radios);
        listener.Start();
        // Serve returns once Dispose stops the listener. As a background thread it does not keep
        // the test run alive.
        new Thread(() => RadioService.Serve(listener, RadiosFile)) { IsBackground = true }.Start();
        // Each request waits 300 ms. Create throws when the server does not answer.
        Hardware = Hardware.Create(null, (Hardware.ServicePort)((IPEndPoint)listener.LocalEndpoint).Port, 300);
        Logic = new LogicLayer(Hardware, Preferences, null);
        // The explicit update gives the LogicLayer its adapters at once instead of after the
        // one-second poll.
        Assert.True(Hardware.UpdateData());
    }

    public IAdapter Adapter(string id)
    {
        // Searches the top-level adapters and the children of combos. Single throws when the id is
        // missing or appears twice.
        return Logic.Adapters.Concat(Logic.Adapters.OfType<ComboAdapter>().SelectMany(c => c.Adapters)).Single(a => a.GetId() == id);
    }

    public string StatusInFile(string deviceId)
    {
        // Returns the status field as the server last wrote it.
        return File.ReadAllLines(RadiosFile).Select(l => l.Split('\t')).Single(f => f[0] == deviceId)[4];
    }

    public void Dispose()
    {
        // Hardware's polling thread keeps running after this and logs its failed requests.
        listener.Stop();
        File.Delete(RadiosFile);
    }
}

public class AdapterTests
{
    [Fact]
    public void ServiceReportBecomesAdaptersAndCombos()
    {
        using (var run = new ServiceRun(
            ServiceRun.Line("WLAN1", RadioType.WLAN, 1, RadioStatus.On),
            ServiceRun.Line("BT1", RadioType.BlueTooth, 1, RadioStatus.On),
            ServiceRun.Line("WWAN1", RadioType.WWAN, 2, RadioStatus.DisabledNoSIM),
            ServiceRun.Line("GPS1", RadioType.GPS, 3, RadioStatus.Off)))
        {
            var adapters = run.Logic.Adapters;
            // WLAN1 and BT1 share power source 1 and become one combo whose id joins theirs. The
            // combo comes after GPS and WWAN.
            Assert.Equal(new[] { "GPS1", "WWAN1", "WLAN1BT1" }, adapters.Select(a => a.GetId()));
            Assert.Equal(new[] { AdapterType.GPS, AdapterType.WWAN, AdapterType.Combo }, adapters.Select(a => a.GetAdapterType()).ToArray());
            Assert.Equal(RadioStatus.DisabledNoSIM, adapters[1].GetStatus());
            // A WWAN in DisabledNoSIM counts as not powered.
            Assert.False(adapters[1].IsPowered());
            var combo = (ComboAdapter)adapters[2];
            Assert.Equal(RadioStatus.On, combo.GetStatus());
            // The combo is switched through WLAN1, the id that goes into ENABLE.
            Assert.Equal("WLAN1", combo.GetEnableDisableId());
            Assert.Equal(new[] { "BT1", "WLAN1" }, combo.Adapters.Select(a => a.GetId()));
            Assert.All(combo.Adapters, a => Assert.True(a.IsComboed()));
        }
    }

    [Fact]
    public void SecondAdapterOfAKindAndSecondComboGetPositionTwo()
    {
        using (var run = new ServiceRun(
            ServiceRun.Line("WLAN2", RadioType.WLAN, 4, RadioStatus.Off),
            ServiceRun.Line("WLAN3", RadioType.WLAN, 5, RadioStatus.On),
            ServiceRun.Line("WLAN1", RadioType.WLAN, 1, RadioStatus.On),
            ServiceRun.Line("BT1", RadioType.BlueTooth, 1, RadioStatus.On),
            ServiceRun.Line("WWAN1", RadioType.WWAN, 2, RadioStatus.DisabledNoSIM),
            ServiceRun.Line("GPS1", RadioType.GPS, 2, RadioStatus.DisabledNoSIM)))
        {
            // Positions count within each kind, so the two WLANs get 1 and 2. WWAN1 and GPS1 share
            // power source 2 and form the second combo.
            Assert.Equal(new[] { "WLAN2 1", "WLAN3 2", "WLAN1BT1 1", "WWAN1GPS1 2" }, run.Logic.Adapters.Select(a => a.GetId() + " " + a.GetPosition()));
            var unsettled = run.Adapter("WWAN1GPS1");
            Assert.Equal(RadioStatus.Off, unsettled.GetStatus());
            // A combo whose children are all DisabledNoSIM reports Off, but its description keeps
            // DisabledNoSIM.
            Assert.Equal(RadioStatus.DisabledNoSIM, unsettled.GetStatusForDescription());
        }
    }

    [Fact]
    public void ComboStatusFollowsItsChosenChild()
    {
        // The arguments follow the order of Hardware's own Radio call: status, type, id, power
        // source, logical flag and friendly name.
        var mixed = new ComboAdapter(new List<Radio>
        {
            new Radio(RadioStatus.Off, RadioType.WLAN, "WLAN1", 1, false, "WLAN"),
            new Radio(RadioStatus.On, RadioType.BlueTooth, "BT1", 1, false, "Bluetooth"),
        }, 1);
        Assert.Equal(RadioStatus.Off, mixed.GetStatus());
        Assert.Equal(RadioStatus.Off, mixed.GetStatusForDescription());
        Assert.False(mixed.IsPowered());
        Assert.True(mixed.PreventXInTheSystrayIcon());

        var unsettled = new ComboAdapter(new List<Radio>
        {
            new Radio(RadioStatus.On, RadioType.WLAN, "VIRTUAL", 1, true, "Virtual WLAN"),
            new Radio(RadioStatus.DisabledHardwareButton, RadioType.WLAN, "WLAN1", 1, false, "WLAN"),
            new Radio(RadioStatus.DisabledF10, RadioType.BlueTooth, "BT1", 1, false, "Bluetooth"),
        }, 1);
        // The logical VIRTUAL radio is On, yet WLAN1 is the child the combo follows. The id still
        // joins all three children in list order.
        Assert.Equal("WLAN1", unsettled.GetEnableDisableId());
        Assert.Equal(RadioStatus.Off, unsettled.GetStatus());
        Assert.Equal(RadioStatus.DisabledHardwareButton, unsettled.GetStatusForDescription());
        Assert.Equal("VIRTUALWLAN1BT1", unsettled.GetId());
    }
}

public class ActionAvailabilityTests
{
    static ActionAvailabilityType Availability(LogicLayer logic, ActionType action, IAdapter adapter, ActionAvailabilityReasonType expectedReason)
    {
        ActionAvailabilityReasonType reason;
        var availability = logic.GetActionAvailability(action, adapter, out reason);
        Assert.Equal(expectedReason, reason);
        return availability;
    }

    [Fact]
    public void EachActionWithEachReason()
    {
        using (var run = new ServiceRun(
            ServiceRun.Line("WLAN1", RadioType.WLAN, 1, RadioStatus.On),
            ServiceRun.Line("BT1", RadioType.BlueTooth, 1, RadioStatus.On),
            ServiceRun.Line("WWAN1", RadioType.WWAN, 2, RadioStatus.On),
            ServiceRun.Line("GPS1", RadioType.GPS, 3, RadioStatus.Off)))
        {
            var logic = run.Logic;
            IAdapter gps = run.Adapter("GPS1"), wwan = run.Adapter("WWAN1");
            var none = ActionAvailabilityReasonType.Unspecified;
            var already = ActionAvailabilityReasonType.AlreadyInRequestedState;
            Assert.Equal(ActionAvailabilityType.NotAvailable, Availability(logic, ActionType.TurnAdapterOn, null, none));
            // A radio inside a combo cannot be switched on its own.
            Assert.Equal(ActionAvailabilityType.NotAvailable, Availability(logic, ActionType.TurnAdapterOff, run.Adapter("BT1"), ActionAvailabilityReasonType.ComboedDevice));
            Assert.Equal(ActionAvailabilityType.Ready, Availability(logic, ActionType.TurnAdapterOn, gps, none));
            Assert.Equal(ActionAvailabilityType.NotReady, Availability(logic, ActionType.TurnAdapterOff, gps, already));
            Assert.Equal(ActionAvailabilityType.NotReady, Availability(logic, ActionType.TurnAdapterOn, wwan, already));
            Assert.Equal(ActionAvailabilityType.Ready, Availability(logic, ActionType.TurnAdapterOff, wwan, none));
            Assert.Equal(ActionAvailabilityType.Ready, Availability(logic, ActionType.TurnAllAdaptersOn, null, none));
            Assert.Equal(ActionAvailabilityType.Ready, Availability(logic, ActionType.TurnAllAdaptersOff, null, none));
            // Toggling independent control stays NotReady while GPS1 is off.
            Assert.Equal(ActionAvailabilityType.NotReady, Availability(logic, ActionType.ToggleIndependentControl, null, ActionAvailabilityReasonType.NotAllAdaptersOn));

            // With GPS1 on, every adapter is on.
            logic.TurnOnAdapter(gps);
            Assert.Equal(ActionAvailabilityType.NotReady, Availability(logic, ActionType.TurnAllAdaptersOn, null, already));
            Assert.Equal(ActionAvailabilityType.Ready, Availability(logic, ActionType.ToggleIndependentControl, null, none));
            logic.TurnOffAllAdapters();
            Assert.Equal(ActionAvailabilityType.NotReady, Availability(logic, ActionType.TurnAllAdaptersOff, null, already));

            // Hiding independent controls blocks the per-adapter actions and the all-adapter
            // actions, while the toggle stays Ready.
            run.Preferences.ShowIndependentControls = false;
            var hidden = ActionAvailabilityReasonType.IndependentControlNotAvailable;
            Assert.Equal(ActionAvailabilityType.NotAvailable, Availability(logic, ActionType.TurnAdapterOn, run.Adapter("GPS1"), hidden));
            Assert.Equal(ActionAvailabilityType.NotAvailable, Availability(logic, ActionType.TurnAllAdaptersOff, null, hidden));
            Assert.Equal(ActionAvailabilityType.Ready, Availability(logic, ActionType.ToggleIndependentControl, null, none));
        }
    }

    [Fact]
    public void NoAdaptersMeansNothingToSwitch()
    {
        // This combo has no radios and belongs to no run. With no adapters the reason is
        // NoAdapters even for an adapter that is given.
        IAdapter elsewhere = new ComboAdapter(null, 1);
        // An empty radios file makes LIST answer with END alone.
        using (var run = new ServiceRun())
        {
            Assert.Empty(run.Logic.Adapters);
            var noAdapters = ActionAvailabilityReasonType.NoAdapters;
            Assert.Equal(ActionAvailabilityType.NotAvailable, Availability(run.Logic, ActionType.TurnAllAdaptersOn, null, noAdapters));
            Assert.Equal(ActionAvailabilityType.NotAvailable, Availability(run.Logic, ActionType.TurnAllAdaptersOff, null, noAdapters));
            Assert.Equal(ActionAvailabilityType.NotAvailable, Availability(run.Logic, ActionType.TurnAdapterOn, elsewhere, noAdapters));
        }
    }
}

public class SwitchingTests
{
    [Fact]
    public void OneAdapterIsTurnedOnAndOff()
    {
        // The server switches every radio that shares the named radio's power source. The distinct
        // sources 3 and 2 therefore leave WWAN1 off.
        using (var run = new ServiceRun(ServiceRun.Line("GPS1", RadioType.GPS, 3, RadioStatus.Off), ServiceRun.Line("WWAN1", RadioType.WWAN, 2, RadioStatus.Off)))
        {
            run.Logic.TurnOnAdapter(run.Adapter("GPS1"));
            Assert.Equal("On", run.StatusInFile("GPS1"));
            Assert.True(run.Adapter("GPS1").IsPowered());
            Assert.False(run.Adapter("WWAN1").IsPowered());
            run.Logic.TurnOffAdapter(run.Adapter("GPS1"));
            Assert.Equal("Off", run.StatusInFile("GPS1"));
            Assert.Equal(RadioStatus.Off, run.Adapter("GPS1").GetStatus());
        }
    }

    [Fact]
    public void AllOnAndAllOffSkipWhatIsAlreadyThereAndSwitchCombosThroughTheirChild()
    {
        using (var run = new ServiceRun(
            ServiceRun.Line("GPS1", RadioType.GPS, 3, RadioStatus.Off),
            ServiceRun.Line("WLAN1", RadioType.WLAN, 1, RadioStatus.Off),
            ServiceRun.Line("BT1", RadioType.BlueTooth, 1, RadioStatus.Off),
            ServiceRun.Line("WWAN1", RadioType.WWAN, 2, RadioStatus.DisabledHardwareButton),
            ServiceRun.Line("WLAN9", RadioType.WLAN, 4, RadioStatus.DisabledDeviceManager),
            ServiceRun.Line("BT2", RadioType.BlueTooth, 5, RadioStatus.On)))
        {
            // TestLog.Written returns the messages logged during the call; BT2, already On, is
            // named among the skipped.
            var log = TestLog.Written(() => run.Logic.TurnOnAllAdapters());
            Assert.Contains(log, m => m.Contains("skipped because they are already On: \"BT2\", "));
            // DisabledHardwareButton is not among the server's switchable statuses, so WWAN1 keeps
            // it. WLAN9 in DisabledDeviceManager turns On.
            Assert.Equal(new[] { "On", "On", "On", "DisabledHardwareButton", "On", "On" }, new[] { "GPS1", "WLAN1", "BT1", "WWAN1", "WLAN9", "BT2" }.Select(run.StatusInFile));
            Assert.True(run.Adapter("WLAN1BT1").IsPowered());

            run.Logic.TurnOffAllAdapters();
            Assert.Equal(new[] { "Off", "Off", "Off", "DisabledHardwareButton", "Off", "Off" }, new[] { "GPS1", "WLAN1", "BT1", "WWAN1", "WLAN9", "BT2" }.Select(run.StatusInFile));
            log = TestLog.Written(() => run.Logic.TurnOffAllAdapters());
            // On the second TurnOffAllAdapters call, WWAN1 is still DisabledHardwareButton and is
            // named in the logged message.
            Assert.Contains(log, m => m.Contains("requested to be disabled: \"WWAN1\",  and"));
        }
    }

    [Fact]
    public void RefusedSwitchThrowsInHardwareAndIsReportedByTheLogicLayer()
    {
        using (var run = new ServiceRun(ServiceRun.Line("GPS1", RadioType.GPS, 3, RadioStatus.Off)))
        {
            // The server answers ERROR, and Ask turns that into an IOException that carries the
            // answer.
            var refused = Assert.Throws<IOException>(() => run.Hardware.EnableRadioDevice("NOSUCH", true));
            Assert.Contains("ERROR unknown device NOSUCH", refused.Message);
            // The LogicLayer catches the same failure and logs it. With no handler attached, it
            // also logs that no critical-error handler ran.
            var log = TestLog.Written(() => run.Logic.TurnOnAdapter("NOSUCH"));
            Assert.Contains(log, m => m.Contains("LogicLayer.TurnOnAdapter; exception caught") && m.Contains("NOSUCH"));
            Assert.Contains("LogicLayer.TriggerCriticalHardwareErrorEvent; no event handlers invoked", log);
        }
    }

    [Fact]
    public void ChangeInTheRadiosFileReachesTheLogicLayer()
    {
        using (var run = new ServiceRun(ServiceRun.Line("GPS1", RadioType.GPS, 3, RadioStatus.Off)))
        {
            // Rewriting the file acts like a hardware switch. Only Hardware's one-second poll can
            // report it, so the loop waits up to 50 × 100 ms = 5 s.
            File.WriteAllLines(run.RadiosFile, new[] { ServiceRun.Line("GPS1", RadioType.GPS, 3, RadioStatus.On) });
            for (int i = 0; i < 50 && !run.Adapter("GPS1").IsPowered(); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(run.Adapter("GPS1").IsPowered());
        }
    }

    [Fact]
    public void NoServiceMeansNoHardware()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        // Starting and stopping a listener leaves a port with nothing on it, so Connect fails and
        // Create lets the SocketException through.
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Assert.Throws<SocketException>(() => Hardware.Create(null, (Hardware.ServicePort)port, 300));

        var run = new ServiceRun(ServiceRun.Line("GPS1", RadioType.GPS, 3, RadioStatus.Off));
        // After Dispose stops the listener, UpdateData catches the failure and returns false.
        run.Dispose();
        Assert.False(run.Hardware.UpdateData());
    }
}

public class WAPreferencesTests : IDisposable
{
    const string Key = @"Software\Velvito-Calmelix\IXVEVO Wireless Assistant";

    public WAPreferencesTests()
    {
        // Deleting the user key makes each test start from a missing key. Passing false keeps the
        // call from throwing when the key is already gone.
        Registry.CurrentUser.DeleteSubKeyTree(Key, false);
    }

    public void Dispose()
    {
        // Removes the machine ServiceTimeout that one test writes. Writing under
        // HKEY_LOCAL_MACHINE needs administrator rights.
        Registry.LocalMachine.CreateSubKey(Key).DeleteValue("ServiceTimeout", false);
    }

    [Fact]
    public void MissingKeyGivesDefaultsThatAreWrittenAndReadBack()
    {
        var preferences = new WAPreferences(null);
        preferences.ShowIndependentControls = false;
        // A missing key makes the read return false and sets ShowIndependentControls back to its
        // default of true.
        Assert.False(preferences.ReadPreferencesFromRegistry());
        Assert.True(preferences.ShowSystrayIcon && preferences.ShowStatusChangeMessages && preferences.ShowInitialStatusMessages && preferences.ShowIndependentControls);
        Assert.Equal(300, preferences.ServiceTimeout);

        preferences.SetValues(false, true, false, true);
        Assert.True(preferences.WritePreferencesToRegistry());
        // Some values are stored inverted: ShowSystrayIcon false is written as HideSysTray 1.
        Assert.Equal(1, Registry.CurrentUser.OpenSubKey(Key).GetValue("HideSysTray"));
        Assert.Equal(0, Registry.CurrentUser.OpenSubKey(Key).GetValue("NoSWInput"));

        // The machine value of 500 is what a new instance reads as ServiceTimeout.
        Registry.LocalMachine.CreateSubKey(Key).SetValue("ServiceTimeout", 500, RegistryValueKind.DWord);
        var reread = new WAPreferences(null);
        Assert.True(reread.ReadPreferencesFromRegistry());
        Assert.Equal(new[] { false, true, false, true }, new[] { reread.ShowSystrayIcon, reread.ShowStatusChangeMessages, reread.ShowInitialStatusMessages, reread.ShowIndependentControls });
        Assert.Equal(500, reread.ServiceTimeout);
    }

    [Fact]
    public void ValueChangedFromOutsideIsReadAgain()
    {
        var preferences = new WAPreferences(null);
        Assert.True(preferences.WritePreferencesToRegistry());
        Assert.True(preferences.ReadPreferencesFromRegistry());
        // The pause makes the change land well after the preferences have read the key. The loop
        // then waits up to 40 × 100 ms = 4 s for the change to be noticed.
        Thread.Sleep(700);
        // DisableBalloons 1 turns ShowStatusChangeMessages off and leaves ShowSystrayIcon on.
        Registry.CurrentUser.OpenSubKey(Key, true).SetValue("DisableBalloons", 1, RegistryValueKind.DWord);
        for (int i = 0; i < 40 && preferences.ShowStatusChangeMessages; i++)
        {
            Thread.Sleep(100);
        }
        Assert.False(preferences.ShowStatusChangeMessages);
        Assert.True(preferences.ShowSystrayIcon);
    }
}
