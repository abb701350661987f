/*
 * Tests the SyreZa support library without hardware. The Logger is pointed at a private event log
 * folder, and its entries are read back. Time period splitting, XML file validation, schedule and
 * display serialization, desktop notifications, help lookup and small helpers are checked with
 * plain values. The logger tests share one process-wide Logger and its level, so the test that
 * changes the level restores it in a finally block. Entry texts carry fresh Guids where a test
 * must tell its own entries apart from entries written earlier.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using DatFile;
using Microsoft.Win32;
using SyreZa;
using SyreZa.DailyHistoryFile.DataStructures;
using SyreZa.DatFile;
using SyreZa.EDMS;
using SyreZa.PowerControl;
using SyreZa.PowerControl2;
using Xunit;

/// <summary>
/// Creates the process's one Logger in a local event log folder, as Mono keeps it.
/// </summary>
public static class TestLog
{
    public const string LogName = "IXVEVO Wireless Assistant";

    /// <summary>
    /// Sets MONO_EVENTLOG_TYPE before Logger.Create so that entries go to a new folder under the
    /// temp path, which keeps searches free of entries from earlier runs.
    /// </summary>
    static TestLog()
    {
        Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(Path.GetTempPath(), "welvemex-eventlog-" + Guid.NewGuid()));
        Logger.Create(LoggerSource.WELVEMEX_Application);
    }

    /// <summary>
    /// The messages of the entries that the action writes.
    /// </summary>
    public static List<string> Written(Action action)
    {
        // Only entries added after this count are returned, so anything else that writes to the
        // same log while the action runs is included as well.
        int before = new EventLog(LogName).Entries.Count;
        action();
        return new EventLog(LogName).Entries.Cast<EventLogEntry>().Skip(before).Select(e => e.Message).ToList();
    }
}

public class LoggerTests
{
    [Fact]
    public void EntriesAreWrittenAndReadBack()
    {
        var written = TestLog.Written(() =>
        {
            Logger.WriteInfo("radio list refreshed");
            Logger.WriteWarning("combo children differ");
            Logger.WriteError(LoggerIds.EventId.ErrorGeneral, "no answer", "start the service");
            Logger.WriteException("switching failed", new InvalidOperationException("refused"));
        });
        Assert.Contains("radio list refreshed", written);
        Assert.Contains("combo children differ", written);
        // An error entry is the event id's message followed by a DETAILS section and an ACTION
        // STEPS section. Each text sits on its own line after a single space, with a blank line
        // before each section.
        Assert.Contains(LoggerIds.GetMessage(LoggerIds.EventId.ErrorGeneral) + "\r\n\r\nDETAILS\r\n no answer\r\n\r\nACTION STEPS\r\n start the service", written);
        // An exception entry keeps both the caller's text and the exception's message.
        Assert.Contains(written, m => m.Contains("refused") && m.Contains("switching failed"));
        var entry = new EventLog(TestLog.LogName).Entries.Cast<EventLogEntry>().Last(e => e.Message.Contains("switching failed"));
        Assert.Equal("IXVEVO WA Application", entry.Source);
        Assert.Equal(EventLogEntryType.Error, entry.EntryType);
    }

    [Fact]
    public void LoggingLevelFiltersEntries()
    {
        try
        {
            // The first argument switches logging on, since false drops even errors. The string
            // names the lowest level written, and "Error" and "warning" both work whatever their
            // case. The last argument turns on detailed entries.
            Logger.SetLoggingLevel(true, "Error", false);
            var written = TestLog.Written(() => { Logger.WriteInfo("dropped"); Logger.WriteWarning("dropped"); Logger.WriteError("kept"); });
            Assert.Contains("kept", written);
            Assert.DoesNotContain("dropped", written);
            Logger.SetLoggingLevel(true, "warning", false);
            // WriteImportantInfo is dropped at warning level, so it ranks below warnings.
            written = TestLog.Written(() => { Logger.WriteImportantInfo("dropped"); Logger.WriteWarning("kept"); });
            Assert.Contains("kept", written);
            Assert.DoesNotContain("dropped", written);
            Logger.SetLoggingLevel(false, "information", false);
            Assert.DoesNotContain("dropped", TestLog.Written(() => Logger.WriteError("dropped")));
            Logger.SetLoggingLevel(true, "information", false);
            // WriteInfoDetailed stays out at information level until the last argument is true;
            // with it true, exception entries gain an ADDITIONAL INFO section.
            Assert.DoesNotContain("dropped", TestLog.Written(() => Logger.WriteInfoDetailed("dropped", "details")));
            Logger.SetLoggingLevel(true, "information", true);
            Assert.Contains(TestLog.Written(() => Logger.WriteException(LoggerIds.EventId.ErrorSyreZaGeneral, new Exception("with details"))), m => m.Contains("ADDITIONAL INFO"));
        }
        finally
        {
            // Restores information level without details, because the Logger is shared by the
            // whole process and the other tests expect info entries to be written.
            Logger.SetLoggingLevel(true, "information", false);
        }
    }

    [Fact]
    public void OnceOnlyWritesSkipRepeats()
    {
        Exception error;
        // Thrown and caught so the exception carries a stack trace as a real failure would; the
        // Guids keep this text and the message apart from each other and from earlier runs.
        try { throw new InvalidOperationException("once " + Guid.NewGuid()); } catch (Exception e) { error = e; }
        string message = "once " + Guid.NewGuid();
        var written = TestLog.Written(() =>
        {
            for (int i = 0; i < 2; i++)
            {
                Logger.WriteInfoOnce(message, "");
                Logger.WriteWarningOnce(LoggerIds.EventId.ErrorGeneral, message);
                Logger.WriteExceptionOnce(LoggerIds.EventId.ErrorGeneral, "", error);
            }
        });
        // Each of the two loop passes calls every once-only writer. Only the info and warning
        // entries contain message, so 2 means each was written a single time, and the exception
        // entry likewise appears once.
        Assert.Equal(2, written.Count(m => m.Contains(message)));
        Assert.Equal(1, written.Count(m => m.Contains(error.Message)));
    }
}

public class TimePeriodTests
{
    [Fact]
    public void PeriodIsSplitByDaysWeeksAndMonths()
    {
        var days = new TimePeriod(new DateTime(2026, 1, 1, 10, 0, 0), new DateTime(2026, 1, 3, 12, 0, 0)).SplitInDays();
        // A period from 10:00 on the 1st to 12:00 on the 3rd gives three pieces. The first starts
        // at the period's start, the later ones at midnight, and the last ends at the period's
        // end.
        Assert.Equal(new[] { new DateTime(2026, 1, 1, 10, 0, 0), new DateTime(2026, 1, 2), new DateTime(2026, 1, 3) }, days.Select(p => p.Start));
        Assert.Equal(new DateTime(2026, 1, 3, 12, 0, 0), days.Last().End);

        var weeks = new TimePeriod(new DateTime(2026, 1, 7, 10, 0, 0), new DateTime(2026, 1, 20)).SplitInWeeks();
        // In the test's January the 1st is a Thursday, so the 7th is a Wednesday and the later
        // weeks start on Mondays, the 12th and the 19th.
        Assert.Equal(new[] { new DateTime(2026, 1, 7, 10, 0, 0), new DateTime(2026, 1, 12), new DateTime(2026, 1, 19) }, weeks.Select(p => p.Start));

        var months = new TimePeriod(new DateTime(2026, 1, 15), new DateTime(2026, 3, 10)).SplitInMonths();
        // Month pieces end at the first of each following month, and the last piece ends at the
        // period's own end.
        Assert.Equal(new[] { new DateTime(2026, 2, 1), new DateTime(2026, 3, 1), new DateTime(2026, 3, 10) }, months.Select(p => p.End));
    }

    [Fact]
    public void ShortAndReversedPeriods()
    {
        var within = new TimePeriod(new DateTime(2026, 1, 5, 8, 0, 0), new DateTime(2026, 1, 5, 9, 0, 0));
        Assert.Single(within.SplitInDays());
        Assert.Single(within.SplitInWeeks());
        Assert.Single(within.SplitInMonths());
        // A period whose end comes before its start yields no pieces, yet its Span is positive:
        // going from the 5th back to the 1st gives four days.
        var reversed = new TimePeriod(new DateTime(2026, 1, 5), new DateTime(2026, 1, 1));
        Assert.Empty(reversed.SplitInDays());
        Assert.Empty(reversed.SplitInWeeks());
        Assert.Empty(reversed.SplitInMonths());
        Assert.Equal(TimeSpan.FromDays(4), reversed.Span);
    }
}

public class DatFileTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "welvemex-dat-" + Guid.NewGuid());

    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own folder and schema: a
    /// Dat root holding one integer Hours element. Dispose removes the folder again.
    /// </summary>
    public DatFileTests()
    {
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "dat.xsd"),
            "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='Dat'><xs:complexType><xs:sequence>" +
            "<xs:element name='Hours' type='xs:int'/></xs:sequence></xs:complexType></xs:element></xs:schema>");
    }

    public void Dispose()
    {
        Directory.Delete(dir, true);
    }

    string Write(string name, string text)
    {
        string path = Path.Combine(dir, name);
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void ValidFilePasses()
    {
        new XMLValidator().validate(Write("ok.dat", "<Dat><Hours>5</Hours></Dat>"), Path.Combine(dir, "dat.xsd"));
    }

    [Fact]
    public void EachFaultHasItsException()
    {
        var validator = new XMLValidator();
        string xsd = Path.Combine(dir, "dat.xsd");
        Assert.Throws<DatFileNotFoundException>(() => validator.validate(Path.Combine(dir, "missing.dat"), xsd));
        // Text where an integer is required fails validation, and the exception message lists the
        // errors.
        var invalid = Assert.Throws<DatFileValidationFailedException>(() => validator.validate(Write("bad.dat", "<Dat><Hours>many</Hours></Dat>"), xsd));
        Assert.Contains("Errors:", invalid.Message);
        // Malformed XML is reported with the same exception as a schema mismatch.
        Assert.Throws<DatFileValidationFailedException>(() => validator.validate(Write("broken.dat", "<Dat><Hours>"), xsd));
        Assert.Throws<XsdFileNotFoundException>(() => validator.validate(Write("ok.dat", "<Dat><Hours>5</Hours></Dat>"), Path.Combine(dir, "missing.xsd")));
        Assert.Throws<XsdFileInvalidException>(() => validator.validate(Write("ok.dat", "<Dat><Hours>5</Hours></Dat>"), Write("broken.xsd", "<xs:schema")));
        // The same validator still passes a valid file after the failures above.
        validator.validate(Write("ok.dat", "<Dat><Hours>5</Hours></Dat>"), xsd);
    }
}

public class XmlRoundTripTests
{
    [Fact]
    public void PowerScheduleRoundTrip()
    {
        var schedule = new PowerSchedule { View = View.Weekly, Protected = true, Days = new Days { Monday = new Timespan { StartTime = "08:00", EndTime = "17:00" } } };
        string xml = PowerScheduleHelper.ToXml(schedule);
        // The serialized text carries the schedule's namespace, and a day left unset comes back as
        // null after loading.
        Assert.Contains("http://tempuri.org/PeakPowerSchedule2.xsd", xml);
        var loaded = PowerScheduleHelper.LoadFromXml(xml);
        Assert.Equal(View.Weekly, loaded.View);
        Assert.True(loaded.Protected);
        Assert.Equal("17:00", loaded.Days.Monday.EndTime);
        Assert.Null(loaded.Days.Sunday);
    }

    [Fact]
    public void BlankOrBadScheduleGivesNull()
    {
        // LoadFromXml returns null instead of throwing for null, empty or malformed text and for a
        // root element in another namespace.
        Assert.Null(PowerScheduleHelper.LoadFromXml(null));
        Assert.Null(PowerScheduleHelper.LoadFromXml(""));
        Assert.Null(PowerScheduleHelper.LoadFromXml("<PowerSchedule"));
        Assert.Null(PowerScheduleHelper.LoadFromXml("<Other xmlns='urn:x'/>"));
    }

    [Fact]
    public void EdmsDisplayRoundTrip()
    {
        string xml = new Display().SerializeDisplay();
        Assert.Contains("http://tempuri.org/EDMS.xsd", xml);
        Assert.NotNull(DisplayHelper.DeserializeDisplay(xml));
        // Without the EDMS namespace, deserializing throws an InvalidOperationException or a
        // subclass of it.
        Assert.ThrowsAny<InvalidOperationException>(() => DisplayHelper.DeserializeDisplay("<Display/>"));
    }
}

public class ToasterTests
{
    /// <summary>
    /// Records every notification instead of showing it. When it receives identity 0, it hands back
    /// 7 through ref, as a first notification would get one, so tests can see which identity the
    /// displayer passes on the next call.
    /// </summary>
    class RecordingLogic : ToasterDisplayer.IToasterLogic
    {
        public bool Display = true;
        public List<string> Texts = new List<string>();
        public List<uint> Identities = new List<uint>();
        public string Image { get { return "on.ico"; } }
        public bool ShouldDisplay() { return Display; }
        public void SendDesktopNotification(ref uint identity, string title, string text, string iconFile)
        {
            Identities.Add(identity);
            if (identity == 0) identity = 7;
            Texts.Add(title + "|" + text + "|" + iconFile);
        }
    }

    [Fact]
    public void NonEmptyLinesAreSentUpToTheCapUnderOneIdentity()
    {
        var logic = new RecordingLogic();
        var toaster = new ToasterDisplayer("Wireless", logic, 3);
        // With a cap of 3, empty lines are skipped and "GPS off" is dropped as the fourth line.
        // The kept lines are joined with CRLF into one notification.
        toaster.DisplayMessages(new List<string> { "WLAN on", "", "WWAN off", "Bluetooth on", "GPS off", "" });
        toaster.DisplayMessages(new List<string> { "WLAN off", "" });
        Assert.Equal(new[] { "Wireless|WLAN on\r\nWWAN off\r\nBluetooth on|on.ico", "Wireless|WLAN off|on.ico" }, logic.Texts);
        // The first call passes 0 and the second passes the 7 returned through ref, so both
        // notifications share one identity.
        Assert.Equal(new uint[] { 0, 7 }, logic.Identities);
    }

    [Fact]
    public void NothingIsSentWithoutLinesOrPermission()
    {
        var logic = new RecordingLogic();
        var toaster = new ToasterDisplayer("Wireless", logic, 3);
        // A list of only empty lines sends nothing, and ShouldDisplay returning false blocks even
        // a non-empty line.
        toaster.DisplayMessages(new List<string> { "", "" });
        logic.Display = false;
        toaster.DisplayMessages(new List<string> { "WLAN on" });
        Assert.Empty(logic.Texts);
    }
}

public class HelpAndHelperTests
{
    [Fact]
    public void MissingHelpFileGivesHelpException()
    {
        // A help file that does not exist makes Show throw Help.Exception, and the exception
        // message names the file.
        var error = Assert.Throws<Help.Exception>(() => new Help("missing-" + Guid.NewGuid() + ".chm").Show(15));
        Assert.Contains("missing-", error.Message);
    }

    [Fact]
    public void GenericExtensionMethods()
    {
        // SameElements ignores order but counts repeats, so {1,1,2} and {1,2,2} differ; None is
        // true for an empty sequence.
        Assert.True(new[] { 1, 2, 3 }.SameElements(new[] { 3, 2, 1 }));
        Assert.False(new[] { 1, 2, 3 }.SameElements(new[] { 1, 2 }));
        Assert.False(new[] { 1, 1, 2 }.SameElements(new[] { 1, 2, 2 }));
        Assert.True(new int[0].None(i => i > 0));
        Assert.False(new[] { 0, 5 }.None(i => i > 0));
    }

    [Fact]
    public void StateGroupEqualityIgnoresDurationAndOrderingUsesIt()
    {
        // Equals ignores Duration but not the first name. CompareTo gives 0 for two one-hour
        // groups with different names, and sorting puts the one-hour group ahead of the two-hour
        // one.
        var longer = new StateGroup("S0", "Balanced", "AC") { Duration = TimeSpan.FromHours(2) };
        var shorter = new StateGroup("S0", "Balanced", "AC") { Duration = TimeSpan.FromHours(1) };
        var other = new StateGroup("S3", "Balanced", "AC") { Duration = TimeSpan.FromHours(1) };
        Assert.True(longer.Equals(shorter));
        Assert.False(longer.Equals(other));
        Assert.Equal(0, shorter.CompareTo(other));
        var groups = new List<StateGroup> { longer, other };
        groups.Sort();
        Assert.Same(other, groups[0]);
    }
}
