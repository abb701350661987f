/*
 * Unit tests pin down the power-data model: battery list summaries, display power estimates from a
 * five-value table, history rows read from SQLite, deep clones and state comparison of entries,
 * PMC bucket arithmetic and radio profile flags. History-row tests build a one-row table in an
 * in-memory SQLite database through Query and hand the positioned reader to a row constructor.
 * Comparison tests build entries through the Entry and Displays helpers, so each case differs from
 * the base entry in one radio or one display. The test classes share nothing but readonly data.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using PAProgramAccess;
using SyreZa.Profile;
using Xunit;

public class BatterySummaryTests
{
    [Fact]
    public void DischargingBatteriesGiveLifetimeLevelRateAndState()
    {
        // The expected values fit the arguments: 30000 + 20000 left of 60000 + 40000 is 50
        // percent, and 50000 * 3600 / 12000 gives 15000 seconds of lifetime.
        var batteries = new List<BatteryPowerInformation>
        {
            new BatteryPowerInformation(60000, 30000, -12000, true),
            new BatteryPowerInformation(40000, 20000, 0, true),
        };
        Assert.Equal(15000, batteries.GetLifetimeInSeconds());
        Assert.Equal(50, batteries.GetCombinedLevel());
        // Only the first battery draws power, so the combined rate equals its -12000.
        Assert.Equal(-12000, batteries.GetConsumptionRate());
        Assert.Equal(BatteryState.Discharging, batteries.HistDB_GetBatteryState());
        // A negative rate counts as not on AC. The first PowerData argument can be null here.
        Assert.False(new PowerData(null, batteries).OnAC);
    }

    [Fact]
    public void ChargingEmptyAndMissingBatteries()
    {
        // A positive rate of 5000 means charging, and a charging list reports lifetime 0. The
        // level 75 is 45000 / 60000.
        var charging = new List<BatteryPowerInformation> { new BatteryPowerInformation(60000, 45000, 5000, true) };
        Assert.Equal(0, charging.GetLifetimeInSeconds());
        Assert.Equal(BatteryState.Charging, charging.HistDB_GetBatteryState());
        Assert.True(new PowerData(null, charging).OnAC);
        Assert.Equal(75, charging[0].Level);

        // An empty list reads as Charged with level 0, while a null list is NotPresent. A null
        // battery list also counts as on AC.
        var empty = new List<BatteryPowerInformation>();
        Assert.Equal(0, empty.GetCombinedLevel());
        Assert.Equal(BatteryState.Charged, empty.HistDB_GetBatteryState());
        Assert.Equal(BatteryState.NotPresent, ((List<BatteryPowerInformation>)null).HistDB_GetBatteryState());
        Assert.True(new PowerData(null, null).OnAC);
        // A zero first argument must give level 0 rather than fail on division.
        Assert.Equal(0, new BatteryPowerInformation(0, 100, 0, true).Level);
    }
}

public class DisplayPowerTests
{
    /// <summary>
    /// Shared by the tests below. Its first value, 500, is what Standby returns.
    /// </summary>
    static readonly DisplayPowerDataTable Table = new DisplayPowerDataTable(500, 1000, 2000, 3000, 3500);

    /// <summary>
    /// Builds a display through the object initializer and reads the computed PowerConsumption.
    /// </summary>
    static int Estimate(DisplayState state, int brightness, DisplayPowerDataTable table)
    {
        return new DisplayInformation { CurrentState = state, Brightness = brightness, PowerDataTable = table }.PowerConsumption;
    }

    [Fact]
    public void PowerIsInterpolatedOnEachBrightnessPiece()
    {
        // Each expected value lies halfway between two neighbouring table values: 1500 between
        // 1000 and 2000, 2500 between 2000 and 3000, and 3250 between 3000 and 3500.
        Assert.Equal(1500, Estimate(DisplayState.On, 25, Table));
        Assert.Equal(2500, Estimate(DisplayState.On, 70, Table));
        Assert.Equal(3250, Estimate(DisplayState.On, 95, Table));
    }

    [Fact]
    public void StateTableAndCacheDecideTheEstimate()
    {
        // Standby returns the first table value whatever the brightness. Off, Unknown or a null
        // table give 0.
        Assert.Equal(500, Estimate(DisplayState.Standby, 70, Table));
        Assert.Equal(0, Estimate(DisplayState.Off, 70, Table));
        Assert.Equal(0, Estimate(DisplayState.Unknown, 70, Table));
        Assert.Equal(0, Estimate(DisplayState.On, 70, null));
        // A preset _powerConsumption of 42 wins over the 2500 the table would give, and the copy
        // constructor carries it over.
        var cached = new DisplayInformation { CurrentState = DisplayState.On, Brightness = 70, PowerDataTable = Table, _powerConsumption = 42 };
        Assert.Equal(42, cached.PowerConsumption);
        Assert.Equal(42, new DisplayInformation(cached).PowerConsumption);
    }

    [Fact]
    public void TableIsEmptySaneAndIdentical()
    {
        // In these cases sanity turns on the first value alone: 0 fails and 100 passes with the
        // same last value.
        Assert.True(new DisplayPowerDataTable().isEmpty());
        Assert.False(new DisplayPowerDataTable().isSane());
        Assert.False(new DisplayPowerDataTable(0, 0, 0, 0, 900).isSane());
        Assert.True(new DisplayPowerDataTable(100, 0, 0, 0, 900).isSane());
        // Two nulls count as identical. Otherwise all five values must match, so 3501 against 3500
        // differs.
        Assert.True(((DisplayPowerDataTable)null).IsIdenticalWith(null));
        Assert.False(Table.IsIdenticalWith(null));
        Assert.True(Table.IsIdenticalWith(new DisplayPowerDataTable(500, 1000, 2000, 3000, 3500)));
        Assert.False(Table.IsIdenticalWith(new DisplayPowerDataTable(500, 1000, 2000, 3000, 3501)));
    }
}

public class HistoryRowTests
{
    static SQLiteDataReader Query(SQLiteConnection connection, string create, string insert, params object[] values)
    {
        var command = connection.CreateCommand();
        command.CommandText = create;
        command.ExecuteNonQuery();
        command.CommandText = insert;
        for (int i = 0; i < values.Length; i++)
        {
            command.Parameters.AddWithValue("@p" + i, values[i]);
        }
        command.ExecuteNonQuery();
        command.CommandText = "SELECT * FROM rows";
        var reader = command.ExecuteReader();
        Assert.True(reader.Read());
        return reader;
    }

    const string StateTable = "CREATE TABLE rows (id INTEGER, startDate DATETIME, endDate DATETIME, monitoring TEXT, system TEXT, dataSource TEXT, powerSource TEXT, battery TEXT, plan TEXT, aero TEXT, als TEXT, gpu TEXT, panel INTEGER, average INTEGER, charge INTEGER)";
    const string StateInsert = "INSERT INTO rows VALUES (1, @p0, @p1, @p2, @p3, 'PMC', 'DC', 'Discharging', @p4, 'On', 'Off', NULL, 900, 12000, 0)";

    [Fact]
    public void StateRadioAndDisplayRowsAreRead()
    {
        var plan = Guid.NewGuid();
        using (var connection = new SQLiteConnection("Data Source=:memory:"))
        {
            connection.Open();
            // The start and end are one hour apart, which the GetDuration check below relies on.
            var entry = new StateEntry(Query(connection, StateTable, StateInsert, new DateTime(2026, 1, 2, 3, 4, 5), new DateTime(2026, 1, 2, 4, 4, 5), "Monitored", "S0", plan.ToString()));
            Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), entry.StartDate);
            Assert.Equal(TimeSpan.FromHours(1), entry.GetDuration());
            Assert.Equal(SystemState.S0, entry.SystemState);
            Assert.Equal(DataSource.PMC, entry.DataSource);
            Assert.Equal(PowerSource.DC, entry.PowerSource);
            Assert.Equal(BatteryState.Discharging, entry.BatteryState);
            Assert.Equal(plan, entry.PowerPlan);
            Assert.Equal(ALSStatus.Off, entry.ALS);
            // A NULL gpu column reads back as null.
            Assert.Null(entry.GPU);
            Assert.Equal(12000u, entry.AverageMW);
            Assert.Empty(entry.Radios);
        }
        using (var connection = new SQLiteConnection("Data Source=:memory:"))
        {
            connection.Open();
            // The stored 258 is 256 + 2, and the asserted PowerSource is 2.
            var radio = new Radio(Query(connection, "CREATE TABLE rows (id INTEGER, state INTEGER, deviceId TEXT, name TEXT, type TEXT, powerSource INTEGER, status TEXT)",
                "INSERT INTO rows VALUES (1, 1, 'PCI\\WLAN', 'Wireless LAN', 'WLAN', 258, 'On')"));
            Assert.Equal("PCI\\WLAN", radio.DeviceId);
            Assert.Equal(RadioType.WLAN, radio.Type);
            Assert.Equal(2, radio.PowerSource);
            Assert.True(radio.Powered);
        }
        using (var connection = new SQLiteConnection("Data Source=:memory:"))
        {
            connection.Open();
            // The NULL model reads as null, and the power column becomes PowerConsumption 700.
            var display = new DisplayInformation(Query(connection, "CREATE TABLE rows (id INTEGER, serial TEXT, model TEXT, state TEXT, power INTEGER)",
                "INSERT INTO rows VALUES (1, 'SN1', NULL, 'Standby', 700)"));
            Assert.Equal("SN1", display.SerialNumber);
            Assert.Null(display.ModelName);
            Assert.Equal(DisplayState.Standby, display.CurrentState);
            Assert.Equal(700, display.PowerConsumption);
        }
    }

    [Fact]
    public void BadRowKeepsTheColumnsReadBeforeIt()
    {
        using (var connection = new SQLiteConnection("Data Source=:memory:"))
        {
            connection.Open();
            // The plan text is not a GUID. Columns read before it keep their values, and the plan
            // stays Guid.Empty.
            var entry = new StateEntry(Query(connection, StateTable, StateInsert, new DateTime(2026, 1, 2), new DateTime(2026, 1, 3), "Unmonitored", "S3", "not a guid"));
            Assert.Equal(SystemState.S3, entry.SystemState);
            Assert.Equal(BatteryState.Discharging, entry.BatteryState);
            Assert.Equal(Guid.Empty, entry.PowerPlan);
            Assert.Empty(entry.Radios);
            // Even an entry from a bad row equals its own clone.
            Assert.True(entry.StateEquals(entry.Clone()));
        }
    }
}

public class StateComparisonTests
{
    /// <summary>
    /// Every field is fixed except the WLAN status and the display list, so comparisons differ only
    /// in those.
    /// </summary>
    static StateEntry Entry(RadioStatus wlanStatus, List<DisplayInformation> displays)
    {
        var radios = new List<Radio>
        {
            new Radio(wlanStatus, RadioType.WLAN, "WLAN1", 1, false, "Wireless LAN"),
            new Radio(RadioStatus.Off, RadioType.GPS, "GPS1", 2, false, "GPS"),
        };
        return new StateEntry(DateTime.Now, DateTime.Now, SystemState.S0, MonitoringState.Monitored, DataSource.PMC, PowerSource.AC,
            BatteryState.Charging, Guid.Empty, AeroStatus.On, 900, ALSStatus.On, "gpu", 10000, 0, radios, displays);
    }

    static List<DisplayInformation> Displays(DisplayState state)
    {
        // Holds one display, SN1, with the same table as DisplayPowerTests.
        return new List<DisplayInformation> { new DisplayInformation { SerialNumber = "SN1", CurrentState = state, PowerDataTable = new DisplayPowerDataTable(500, 1000, 2000, 3000, 3500) } };
    }

    [Fact]
    public void CloneEqualsItsStateUntilARadioOrDisplayChanges()
    {
        var entry = Entry(RadioStatus.On, Displays(DisplayState.On));
        var clone = entry.Clone();
        Assert.True(entry.StateEquals(clone));
        // NotSame shows that Clone copies the radio and display objects, not only the lists.
        Assert.NotSame(entry.Radios[0], clone.Radios[0]);
        Assert.NotSame(entry.Displays[0], clone.Displays[0]);

        Assert.False(entry.StateEquals(Entry(RadioStatus.Off, Displays(DisplayState.On))));
        Assert.False(entry.StateEquals(Entry(RadioStatus.On, Displays(DisplayState.Standby))));
        // A null display list differs from a one-display list, but two nulls compare equal.
        Assert.False(entry.StateEquals(Entry(RadioStatus.On, null)));
        Assert.True(Entry(RadioStatus.On, null).StateEquals(Entry(RadioStatus.On, null).Clone()));
        Assert.False(entry.StateEquals(null));
    }

    [Fact]
    public void RadioAndDisplayListsMatchByKey()
    {
        var radios = Entry(RadioStatus.Off, null).Radios;
        // Clone(RadioStatus) copies the WLAN radio with a new status, turning Off into
        // DisabledF10.
        var disabled = new List<Radio> { radios[0].Clone(RadioStatus.DisabledF10), radios[1].Clone() };
        Assert.False(radios.IsIdenticalWith(disabled));
        // The status differs, so the lists are not identical, yet the powered comparison treats
        // Off and DisabledF10 alike here.
        Assert.True(radios.IsPoweredIdenticalWith(disabled));
        Assert.False(radios.IsIdenticalWith(radios.GetRange(0, 1)));
        Assert.False(radios.IsIdenticalWith(null));

        var displays = Displays(DisplayState.On);
        // SN2 has no state or table, and the cloned list still matches. A shorter list, or the
        // same count with another serial, does not.
        displays.Add(new DisplayInformation { SerialNumber = "SN2" });
        Assert.True(displays.IsIdenticalWith(displays.Clone()));
        Assert.False(displays.IsIdenticalWith(displays.GetRange(0, 1)));
        Assert.False(Displays(DisplayState.On).IsIdenticalWith(new List<DisplayInformation> { new DisplayInformation { SerialNumber = "SN3" } }));
    }

    [Fact]
    public void PowerPlansAndPlanSettings()
    {
        Guid balanced = Guid.NewGuid(), saver = Guid.NewGuid();
        var plans = new Dictionary<Guid, string> { { balanced, "Balanced" }, { saver, "Saver" } };
        // Matching goes by keys: a renamed value and a different order still match, but a
        // different GUID does not.
        Assert.True(plans.IsIdenticalWith(new Dictionary<Guid, string> { { saver, "Renamed" }, { balanced, "Balanced" } }));
        Assert.False(plans.IsIdenticalWith(new Dictionary<Guid, string> { { balanced, "Balanced" }, { Guid.NewGuid(), "Saver" } }));
        Assert.False(plans.IsIdenticalWith(null));
        Assert.True(((Dictionary<Guid, string>)null).IsIdenticalWith(null));

        var settings = new SimplePowerPlanSettings { PowerPlan = balanced, DisplayOffInMinutesAC = 10, BrightnessPercentDC = 40 };
        var clone = settings.Clone();
        Assert.Equal(balanced, clone.PowerPlan);
        Assert.True(settings.AreSettingsIdenticalTo(clone));
        // Changing any one setting after the clone breaks the match.
        clone.SleepModeInMinutesDC = 15;
        Assert.False(settings.AreSettingsIdenticalTo(clone));
        // A null on one side gives false, and null against null gives true.
        Assert.False(settings.AreSettingsIdenticalTo(null));
        Assert.False(((SimplePowerPlanSettings)null).AreSettingsIdenticalTo(settings));
        Assert.True(((SimplePowerPlanSettings)null).AreSettingsIdenticalTo(null));
    }
}

public class PmcBucketTests
{
    [Fact]
    public void MilliWattsAndLengthOfABucket()
    {
        // 5000 / 10 gives 500 mW. Calibration (1, 0) divides that by .85, and (2, 10) gives 500 /
        // 2 - 10 = 240 before dividing. The length is 10 * 1000 ms.
        var bucket = new PMCData.Bucket(5000, 10, 1000, false, false);
        Assert.Equal(500, bucket.GetMilliWatts(null));
        Assert.Equal(500 / .85, bucket.GetMilliWatts(new PMCCalibrationData(1, 0, true)), 6);
        Assert.Equal((250 - 10) / .85, bucket.GetMilliWatts(new PMCCalibrationData(2, 10, true)), 6);
        Assert.Equal(10000, bucket.LengthInMS);
        Assert.False(bucket.IsOverflow);
    }

    [Fact]
    public void OverflowAndEmptyBucketsGiveNothing()
    {
        // A -1 in either of the first two arguments marks overflow. An overflow bucket yields 0 mW
        // and 0 length.
        var overflow = new PMCData.Bucket(-1, 10, 1000, false, false);
        Assert.True(overflow.IsOverflow);
        Assert.Equal(0, overflow.GetMilliWatts(new PMCCalibrationData(1, 0, true)));
        Assert.Equal(0, overflow.LengthInMS);
        Assert.True(new PMCData.Bucket(10, -1, 1000, false, false).IsOverflow);
        // An all-zero bucket gives 0 mW rather than dividing by zero.
        Assert.Equal(0, new PMCData.Bucket(0, 0, 1000, false, false).GetMilliWatts(null));
    }
}

public class ProfileRadioTests
{
    [Fact]
    public void EachRadioTypeHasItsOwnFlag()
    {
        // For each type, a fresh profile with only that flag set must read true for that type
        // alone.
        foreach (RadioType type in Enum.GetValues(typeof(RadioType)))
        {
            var profile = new PowerProfile();
            profile.SetRadioProfileState(type, true);
            foreach (RadioType other in Enum.GetValues(typeof(RadioType)))
            {
                Assert.Equal(other == type, profile.GetRadioProfileState(other));
            }
        }
        var bluetooth = new PowerProfile();
        // BlueTooth maps onto WPANOn. Setting the undefined type 99 to false neither clears WPANOn
        // nor reads true.
        bluetooth.SetRadioProfileState(RadioType.BlueTooth, true);
        Assert.True(bluetooth.WPANOn);
        bluetooth.SetRadioProfileState((RadioType)99, false);
        Assert.False(bluetooth.GetRadioProfileState((RadioType)99));
        Assert.True(bluetooth.WPANOn);
    }
}
