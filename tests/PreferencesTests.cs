/*
 * Tests that Preferences items persist to and read back from the registry, with policy values over
 * user values over machine values over built-in defaults. They also check that the registry
 * monitor calls RaisePropertyChangeEvent after a change. WirelessTestPreferences declares one item
 * of each type against itself. PreferencesTests deletes the test values from the user, machine and
 * policy keys before and after each test, so every test starts from defaults.
 */
using System;
using System.Threading;
using Microsoft.Win32;
using SyreZa;
using Xunit;

/// <summary>
/// A Preferences subclass as a caller writes one, with one item of each type.
/// </summary>
class WirelessTestPreferences : Preferences
{
    public BoolPreferenceItem ShowTray;
    public IntPreferenceItem Timeout;
    public StringPreferenceItem Greeting;
    public GuidPreferenceItem Plan;
    public HklmStringPreferenceItem MachineName;
    public HklmPolicyToggleStringPreferenceItem Toggle;
    /// <summary>
    /// Counted with Interlocked because the monitor raises events while the test thread reads the
    /// count in a polling loop.
    /// </summary>
    public int Changes;

    public WirelessTestPreferences() : base(true)
    {
        ShowTray = new BoolPreferenceItem("TestShowTray", true, true, this);
        // Default 300 with an accepted range of 100 to 1000: the tests read a stored 5000 as 300
        // and a stored 150 as 150.
        Timeout = new IntPreferenceItem("TestTimeout", 300, 100, 1000, true, this);
        Greeting = new StringPreferenceItem("TestGreeting", "hello", true, this);
        Plan = new GuidPreferenceItem("TestPlan", Guid.Empty, true, this);
        // A machine-level item: its value is read back by a new instance but never written to the
        // user key.
        MachineName = new HklmStringPreferenceItem("TestMachineName", "laptop", this);
        Toggle = new HklmPolicyToggleStringPreferenceItem("TestToggle", "off", this);
    }

    public override void RaisePropertyChangeEvent()
    {
        Interlocked.Increment(ref Changes);
    }
}

public class PreferencesTests : IDisposable
{
    const string Key = @"Software\Velvito-Calmelix\IXVEVO Wireless Assistant";
    const string PoliciesKey = @"Software\Policies\Velvito-Calmelix\IXVEVO Wireless Assistant";
    static readonly string[] Names = { "TestShowTray", "TestTimeout", "TestGreeting", "TestPlan", "TestMachineName", "TestToggle" };

    /// <summary>
    /// xUnit creates an instance per test and disposes it afterwards. Calling Dispose here also
    /// clears values left by an earlier run.
    /// </summary>
    public PreferencesTests()
    {
        Dispose();
    }

    public void Dispose()
    {
        // CreateSubKey opens or creates each key. DeleteValue with false does not throw when a
        // value is absent.
        foreach (var key in new[] { Registry.CurrentUser.CreateSubKey(Key), Registry.LocalMachine.CreateSubKey(Key), Registry.LocalMachine.CreateSubKey(PoliciesKey) })
        {
            foreach (string name in Names)
            {
                key.DeleteValue(name, false);
            }
        }
    }

    [Fact]
    public void ItemsAreSavedAndReadBack()
    {
        var preferences = new WirelessTestPreferences();
        Assert.True(preferences.ShowTray);
        Assert.Equal(300, (int)preferences.Timeout);
        Assert.Equal("hello", (string)preferences.Greeting);

        Guid plan = Guid.NewGuid();
        preferences.ShowTray.CurrentValue = false;
        preferences.Timeout.CurrentValue = 500;
        preferences.Greeting.CurrentValue = "hi";
        preferences.Plan.CurrentValue = plan;
        preferences.MachineName.CurrentValue = "desk";

        // A second instance sees the new values, so assigning CurrentValue alone persists them.
        var reread = new WirelessTestPreferences();
        Assert.False(reread.ShowTray);
        Assert.Equal(500, (int)reread.Timeout);
        Assert.Equal("hi", (string)reread.Greeting);
        Assert.Equal(plan, (Guid)reread.Plan);
        Assert.Equal("desk", (string)reread.MachineName);
        // Bools are stored as the string "False", not as a DWORD.
        Assert.Equal("False", Registry.CurrentUser.OpenSubKey(Key).GetValue("TestShowTray"));
        Assert.Null(Registry.CurrentUser.OpenSubKey(Key).GetValue("TestMachineName"));
    }

    [Fact]
    public void PolicyOverUserOverMachineDefault()
    {
        var preferences = new WirelessTestPreferences();
        Registry.LocalMachine.CreateSubKey(Key).SetValue("TestGreeting", "from machine");
        Assert.Equal("from machine", (string)preferences.Greeting);
        // The machine value shows through and is also copied into the user key.
        Assert.Equal("from machine", Registry.CurrentUser.OpenSubKey(Key).GetValue("TestGreeting"));

        preferences.Greeting.CurrentValue = "from user";
        Assert.Equal("from user", (string)preferences.Greeting);
        Assert.True(preferences.Greeting.IsUserControlled);

        // A policy value overrides the user's and clears IsUserControlled.
        Registry.LocalMachine.CreateSubKey(PoliciesKey).SetValue("TestGreeting", "from policy");
        Assert.Equal("from policy", (string)preferences.Greeting);
        Assert.False(preferences.Greeting.IsUserControlled);

        Registry.LocalMachine.CreateSubKey(PoliciesKey).SetValue("TestToggle", "on");
        Assert.Equal("on", preferences.Toggle.CurrentValue);
        // With IgnorePolicy set and no user value, the toggle falls back to its default, "off".
        preferences.Toggle.IgnorePolicy = true;
        Assert.Equal("off", preferences.Toggle.CurrentValue);
    }

    [Fact]
    public void BadOrOutOfRangeValuesGiveTheDefault()
    {
        var preferences = new WirelessTestPreferences();
        var user = Registry.CurrentUser.CreateSubKey(Key);
        // Unparsable or out-of-range values give the defaults, while the in-range 150 is kept.
        user.SetValue("TestShowTray", "sometimes");
        user.SetValue("TestTimeout", 5000, RegistryValueKind.DWord);
        user.SetValue("TestPlan", "not a guid");
        Assert.True(preferences.ShowTray);
        Assert.Equal(300, (int)preferences.Timeout);
        Assert.Equal(Guid.Empty, (Guid)preferences.Plan);
        user.SetValue("TestTimeout", 150, RegistryValueKind.DWord);
        Assert.Equal(150, (int)preferences.Timeout);

        user.SetValue("TestShowTray", 1, RegistryValueKind.DWord);
        // showTray starts true and must still be true after ReadBool reads a DWORD 1.
        bool showTray = true;
        user.ReadBool("TestShowTray", ref showTray);
        Assert.True(showTray);
    }

    [Fact]
    public void RegistryMonitorCallsBackOnAChange()
    {
        var preferences = new WirelessTestPreferences();
        // Waits before taking the baseline, so changes raised while the preferences start up are
        // already counted.
        Thread.Sleep(700);
        int before = preferences.Changes;
        // A unique GUID makes the write a real change in value.
        Registry.CurrentUser.CreateSubKey(Key).SetValue("TestGreeting", "changed " + Guid.NewGuid());
        // Polls up to 40 times every 100 ms, about 4 seconds, stopping once the count rises.
        for (int i = 0; i < 40 && preferences.Changes == before; i++)
        {
            Thread.Sleep(100);
        }
        Assert.True(preferences.Changes > before);
    }
}
