/*
 * Writes this program's entries to the Windows event log through one shared Logger, which is an
 * EventLog bound to a source and a log name chosen from a LoggerSource value. Create must run
 * first: it picks the log name, builds the instance and registers the source, and any failure
 * there marks the process as a guest, which drops every later write. The static write methods
 * filter each entry by type against the level set by SetLoggingLevel, build the text and fetch the
 * instance through Instance. The Once variants keep a shared table of keys, so a message is
 * written at most once per day.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Threading;
using System.Collections;

namespace SyreZa
{
    public class Logger : EventLog
    {
        /// <summary>
        /// Defines the level at which events will be logged.
        /// </summary>
        private enum LoggingLevel
        {
            /// <summary>
            /// Disable all event logging.
            /// </summary>
            Off             = 0,
            /// <summary>
            /// Only log events qualified as "critical".
            /// </summary>
            Critical        = 1,
            /// <summary>
            /// Only log events qualified as "critical" and "error".
            /// </summary>
            Error           = 2,
            /// <summary>
            /// Only log events qualified as "critical", "error", and "warning".
            /// </summary>
            Warning         = 3,
            /// <summary>
            /// Log events qualified as "critical", "error", "warning", and "information".
            /// </summary>
            Info            = 4
        }

        /// <summary>
        /// The single instance that Instance hands out; Create sets it under the lock on
        /// typeof(Logger), and only while it is still null.
        /// </summary>
        private static
        Logger                  _logger	            =   null;
        /// <summary>
        /// Log name chosen by Create from the source group; the constructor reads it, so it must be
        /// set before any Logger is built.
        /// </summary>
        private static
        string                  _logName            =   null;
        
        /// <summary>
        /// Set when Create fails for any reason; from then on Allowed rejects every entry type.
        /// </summary>
        private static
        bool                    _guestUser          =   false;

        /// <summary>
        /// Starts at Info, so every entry type is written until SetLoggingLevel changes it.
        /// </summary>
        private static
        Logger.LoggingLevel     _level              =   Logger.LoggingLevel.Info;

        /// <summary>
        /// When true, exceptions also record the type, message and stack trace of each inner
        /// exception, and WriteInfoDetailed writes; every constructor call resets it to false.
        /// </summary>
        public static
        bool                    LogEventDetails
        {   get; set;
        }

        /// <summary>
        /// Keys of messages already written by the Once methods; each key includes a day number, so
        /// the same message can be written again on a later day.
        /// </summary>
        private static          Hashtable _htWrittenMessages = Hashtable.Synchronized(new Hashtable());

        /// <summary>
        /// Maps the source value to its registered source name, falling back to the enum member's
        /// name for values not listed, then registers that source under _logName and binds Log and
        /// Source to them. Because LogEventDetails is reset here, a detail flag passed to
        /// SetLoggingLevel is kept only if SetLoggingLevel runs after Create.
        /// </summary>
        protected
        Logger                  (LoggerSource loggerSource)
        {
            string source;
            switch (loggerSource)
            {
                case LoggerSource.MELDANOR_Application:
                    source  =   "IXVEVO PA Application";
                    break;
                case LoggerSource.MELDANOR_Service:
                    source =   "IXVEVO PA Service";
                    break;
                case LoggerSource.WELVEMEX_Service:
                    source =   "IXVEVO WA Service";
                    break;
                case LoggerSource.MELDANOR_Dat:
                    source = "IXVEVO PA Dat File Generator";
                    break;
                case LoggerSource.MELDANOR_Tile:
                    source = "IXVEVO PA Mobility Tile";
                    break;
                case LoggerSource.WELVEMEX_Application:
                    source = "IXVEVO WA Application";
                    break;
                case LoggerSource.WELVEMEX_Console:
                    source = "IXVEVO WA Console Application";
                    break;
                case LoggerSource.WELVEMEX_MobilityCenterTileLink:
                    source = "IXVEVO WA Mobility Center Tile Link";
                    break;
                case LoggerSource.MELDANOR_HistoricalDatGen:
                    source = "IXVEVO PA Historical Dat Generator";
                    break;
                case LoggerSource.MELDANOR_HistoricalDatViewer:
                    source = "IXVEVO PA Historical Dat Viewer";
                    break;
                default:
                    source = Enum.GetName(typeof (LoggerSource), loggerSource);
                    break;
            }
            LogEventDetails     =   false;

            InitSource(source,_logName);

            Log                 = _logName;
            Source              = source;
        }

        /// <summary>
        /// Leaves a source alone only when it is already registered on the local machine under
        /// logName. A source registered under another log is deleted and created again under
        /// logName, and a missing one is simply created; any exception from these calls reaches the
        /// catch in Create.
        /// </summary>
        private void InitSource(string source, string logName)
        {
            bool recreateSource = false;

            if (EventLog.SourceExists(source))
            {
                string registeredLog = EventLog.LogNameFromSourceName(source, ".");

                if (registeredLog == logName) // already have this source and log name combination
                {
                    return;
                }
                else
                {
                    recreateSource = true;
                }
            }

            if (recreateSource)
            {
                EventLog.DeleteEventSource(source);
            }

            EventLog.CreateEventSource(source, logName);

            //We need to give the system some time to finish the source creation
            Thread.Sleep(1000);  
        }

        /// <summary>
        /// Builds the Logger and switches its log to overwrite old entries as needed; the retention
        /// argument of 0 has no effect with that policy.
        /// </summary>
        public
        static
        Logger                  CreateEventLog
        (
        LoggerSource loggerSource
        )
        {
            Logger          logger           =   new Logger(loggerSource);
            if  (logger.OverflowAction       !=   OverflowAction.OverwriteAsNeeded)
            {
                try
                {
                    logger.ModifyOverflowPolicy(OverflowAction.OverwriteAsNeeded, 0);
                }
                catch (NotSupportedException)
                {
                    // A log kept in files (Mono's local event log) has no overflow policy.
                }
            }
            return                               logger;
        }

        /// <summary>
        /// Only the first successful call builds the logger, and later calls return the existing
        /// one whatever source they pass. Sources share one of three log names; for example,
        /// WELVEMEX_Console and WELVEMEX_Service write to the same log. An unknown source throws
        /// inside the try, so, like any other failure, it sets _guestUser, and the call returns
        /// whatever _logger holds, which is null if no earlier call succeeded.
        /// </summary>
        public 
        static 
        Logger                  Create        (LoggerSource loggerSource)
        {
            try                         // Will fail if guest user (i.e. limited privledges)
            {
                // The lock, shared with Instance, keeps two simultaneous first calls from building
                // two loggers.
                lock (typeof(Logger))
                {
                    if (null == _logger)
                    {
                        switch (loggerSource)
                        {
                            case LoggerSource.MELDANOR_Application:
                            case LoggerSource.MELDANOR_Service:
                            case LoggerSource.MELDANOR_Dat:
                            case LoggerSource.MELDANOR_Tile:
                                _logName = "IXVEVO Power Assistant";
                                break;
                            case LoggerSource.WELVEMEX_Service:
                            case LoggerSource.WELVEMEX_Application:
                            case LoggerSource.WELVEMEX_Console:
                            case LoggerSource.WELVEMEX_MobilityCenterTileLink:
                                _logName = "IXVEVO Wireless Assistant";
                                break;
                            case LoggerSource.MELDANOR_HistoricalDatGen:
                            case LoggerSource.MELDANOR_HistoricalDatViewer:
                                _logName = "IXVEVO Historical Dat Tools";
                                break;
                            default:
                                throw new Exception("Unknown logger source: " + loggerSource);
                        }

                        _logger = CreateEventLog(loggerSource);
                    }
                }
            }
            catch
            {
                _guestUser = true;
            }

            return _logger;
        }

        /// <summary>
        /// Returns the shared logger or throws when Create has not succeeded; the write methods
        /// call it inside try blocks, so entries are simply lost when no logger exists.
        /// </summary>
        public 
        static 
        Logger                  Instance                    ()
        {
            lock (typeof(Logger))
            {
                if (null != _logger)
                {
                    return _logger;
                }
                else
                {
                    throw new Exception("Logger was not instantiated properly. Logger.Create() must be called first.");
                }
            }
        }

        /// <summary>
        /// Entry types other than Error and Warning, such as Information, need the Info level. For
        /// example, at Warning (3) an Error entry passes because 3 &gt;= 2, and an Information
        /// entry is dropped because 3 &lt; 4.
        /// </summary>
        private
        static
        bool                     Allowed                    (EventLogEntryType type)
        {
            if (_guestUser)
            {
                return false;
            }
            switch (type)
            {
                case EventLogEntryType.Error:
                    return _level >= LoggingLevel.Error;
                case EventLogEntryType.Warning:
                    return _level >= LoggingLevel.Warning;
                default:
                    return _level >= LoggingLevel.Info;
            }
        }

        /// <summary>
        /// Any level string other than warning, information or critical, compared without regard to
        /// case, selects Error. When allowEventLogging is false the string is ignored and logging
        /// is Off; otherwise the string must not be null, because ToLower is called on it.
        /// </summary>
        public
        static
        void                    SetLoggingLevel
        (
        bool            allowEventLogging,
        string          eventLoggingLevel,
        bool            logEventDetails
        )
        {
            if (allowEventLogging)
            {
                switch (eventLoggingLevel.ToLower())
                {
                    case ("warning"):
                        _level = LoggingLevel.Warning;
                        break;
                    case("information"):
                        _level = LoggingLevel.Info;
                        break;
                    case("critical"):
                        _level = LoggingLevel.Critical;
                        break;
                    default:
                        _level = LoggingLevel.Error;
                        break;
                }
            }
            else
            {
                _level = LoggingLevel.Off;
            }
            LogEventDetails     =   logEventDetails;
        }


        public
        static
        void                    WriteError                  (string message)
        {
            // Free-text entries use event id 0.
            Write(0, message, "", "", EventLogEntryType.Error);
        }

        public
        static
        void                    WriteError                  (LoggerIds.EventId id)
        {
            // The text comes from LoggerIds for the id, and the id's numeric value becomes the
            // entry's event id.
            Write((int)id, LoggerIds.GetMessage(id), "", "", EventLogEntryType.Error);
        }

        public
        static
        void                    WriteError                  (LoggerIds.EventId id, string detailedMessage)
        {
            Write((int)id, LoggerIds.GetMessage(id), detailedMessage, "",  EventLogEntryType.Error);
        }

        public
        static
        void                    WriteError                  (LoggerIds.EventId id, string detailedMessage, string actionSteps)
        {
            Write((int)id, LoggerIds.GetMessage(id), detailedMessage, actionSteps,  EventLogEntryType.Error);
        }

        public
        static
        void                    WriteInfo                   (string message)
        {
            Write(0, message, "", "", EventLogEntryType.Information);
        }

        public
        static
        void                    WriteImportantInfo          (string message)
        {
            // Written exactly like WriteInfo, at Information level.
            WriteInfo(message);
        }

        public
        static
        void                    WriteInfo                   (string message, string detailedMessage)
        {
            Write(0, message, detailedMessage, "", EventLogEntryType.Information);
        }

        public
        static
        void                    WriteInfoOnce               (string message, string detailedMessage)
        {
            // Repeats of the same message text on the same day are dropped even when
            // detailedMessage differs.
            WriteOnce(0, message, detailedMessage, EventLogEntryType.Information);
        }

        public
        static
        void                    WriteInfoDetailed           (string message, string detailedMessage)
        {
            // Runs only when LogEventDetails is on, and the level check in Write still applies.
            if (LogEventDetails == false)
            {
                return;
            }
            Write(0, message, detailedMessage, "", EventLogEntryType.Information);
        }

        public
        static
        void                    WriteWarningOnce            (LoggerIds.EventId id, string detailedMessage)
        {
            // The day's repeat check keys on the id's text, not on the id number or on
            // detailedMessage.
            WriteOnce((int)id, LoggerIds.GetMessage(id), detailedMessage, EventLogEntryType.Warning);
        }

        // Overloads for WriteWarning
        // Usage:      Write the specified warning as well as the characterized meaning of the warning.
        // Parameters: id - The enumerated ID of the error
        public 
        static 
        void                    WriteWarning                (LoggerIds.EventId id)
        {
            Write((int)id, LoggerIds.GetMessage(id), "", "", EventLogEntryType.Warning);
        }
        public
        static
        void                    WriteWarning                (string message)
        {
            Write(0, message, "", "", EventLogEntryType.Warning);
        }

        public
        static
        void                    WriteWarning                (LoggerIds.EventId id, string detailedMessage)
        {
            Write((int)id, LoggerIds.GetMessage(id), detailedMessage, "",  EventLogEntryType.Warning);
        }

        public
        static
        void                    WriteWarning                (LoggerIds.EventId id, string detailedMessage, string actionSteps)
        {
            Write((int)id, LoggerIds.GetMessage(id), detailedMessage, actionSteps, EventLogEntryType.Warning);
        }


        public 
        static 
        void                    WriteException              (LoggerIds.EventId id, Exception e)
        {
            WriteException(id, "", e);
        }

        public
        static
        void                    WriteException              (string detailedMessage, Exception e)
        {
            WriteException(LoggerIds.EventId.ErrorGeneral, detailedMessage, e);
        }

        /// <summary>
        /// Checks the level before building any text, then writes the id's message, followed by a
        /// DETAILS section holding the exception message, with a non-empty detailedMessage placed
        /// right after it. A failure while building or writing is printed to the console.
        /// </summary>
        public
        static
        void                    WriteException              (LoggerIds.EventId id, string detailedMessage, Exception e)
        {
            EventLogEntryType type = EventLogEntryType.Error;

            if (!Allowed(type))
            {
                return;
            }

            try
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(LoggerIds.GetMessage(id));
                builder.AppendFormat("\r\n\r\nDETAILS\r\n {0}", e.Message);

                if ("" != detailedMessage)
                {
                    builder.Append(detailedMessage);
                }
                // With details on, the chain is walked from the outer exception inward; the first
                // exception has no header, and each inner one is headed Level 1, Level 2 and so
                // on.
                if (LogEventDetails)
                {
                    builder.AppendFormat("\r\n\r\nADDITIONAL INFO");
                    Exception ex = e;
                    for (int i = 0; null != ex; ++i)
                    {
                        if (i > 0)
                        {
                            builder.AppendFormat("\r\nLevel {0}:", i);
                        }
                        builder.AppendFormat("\r\n{0}:{1}\r\n{2}", ex.GetType(), ex.Message, ex.StackTrace);
                        ex = ex.InnerException;
                    }
                }

                Instance().WriteEntry(builder.ToString(), type, (int)id);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }


        /// <summary>
        /// The key combines the day number, a hash of the stack trace, the exception message and
        /// the id's text, so the same exception from the same place is logged once per day. An
        /// exception that was never thrown has a null StackTrace, which throws here and is
        /// discarded, so nothing is written. The key is recorded before WriteException runs, so an
        /// entry dropped by the level filter still counts as written for that day.
        /// </summary>
        public static void WriteExceptionOnce(LoggerIds.EventId id, string detailedMessage, Exception e)
        {
            try
            {
                // First, to prevent log spamming, we'll keep track of messages already written.
                // Keep track of days, so to not mask future occurrences of the same error:
                DateTime dtDate = DateTime.Now;
                // Ticks counted from the start of year 1 become a whole day number; any two local
                // times on the same calendar day give the same number, and midnight starts the
                // next one.
                TimeSpan spanTime = new TimeSpan(dtDate.Ticks);
                int iNumDays = (int)spanTime.TotalDays;

                string hashKey = string.Format("{0} {1} {2} {3}",
                                               iNumDays,
                                               e.StackTrace.GetHashCode(),
                                               e.Message,
                                               LoggerIds.GetMessage(id)
                                               );
                if (_htWrittenMessages.ContainsKey(hashKey))
                {
                    // Message already written
                    return;
                }
                else
                {
                    // Message not yet written, write it then log in the list of already written messages
                    _htWrittenMessages.Add(hashKey, DateTime.Now);

                    WriteException(id, detailedMessage, e);
                }
            }
            catch (Exception)
            {
                // Discard it
            }
        }

        /// <summary>
        /// The key holds only the message's hash, the day number and the entry type, so eventId and
        /// detailedMessage are left out: two warnings with the same text but different details on
        /// one day produce a single entry.
        /// </summary>
        private static void WriteOnce(int eventId, string message, string detailedMessage, EventLogEntryType evtLogType)
        {
            try
            {
                // To prevent log spamming, we'll keep track of messages already written.
                // Keep track of days, so to not mask future occurrences of the same error:
                DateTime dtDate = DateTime.Now;
                TimeSpan spanTime = new TimeSpan(dtDate.Ticks);
                int iNumDays = (int)spanTime.TotalDays;

                string hashKey = string.Format("{0} {1} {2}",
                                               message.GetHashCode(),
                                               iNumDays,
                                               evtLogType
                                               );
                if (_htWrittenMessages.ContainsKey(hashKey))
                {
                    // Message already written
                    return;
                }
                else
                {
                    // Message not yet written, write it then log in the list of already written messages
                    _htWrittenMessages.Add(hashKey, DateTime.Now);

                    Write(eventId, message, detailedMessage, "", evtLogType);
                }
            }
            catch (Exception)
            {
                // Discard it
            }
        }

        // The real write command
        private 
        static 
        void                    Write   (int eventId, string message, string detailedMessage, string actionSteps, EventLogEntryType evtLogType)
        {
            // Every write method except the exception ones ends here, and the level check comes
            // first, so a filtered entry costs no string building.
            if (!Allowed(evtLogType))
            {
                return;
            }

            try
            {
                // The message comes first, and DETAILS and ACTION STEPS sections are added only
                // for non-empty strings, each after a blank line; for example, message "A" with
                // details "B" gives "A", a blank line, "DETAILS", then " B".
                StringBuilder builder = new StringBuilder(message);
                if ("" != detailedMessage)
                {
                    builder.AppendFormat("\r\n\r\nDETAILS\r\n {0}", detailedMessage);
                }
                if ("" != actionSteps)
                {
                    builder.AppendFormat("\r\n\r\nACTION STEPS\r\n {0}", actionSteps);
                }
                // Instance throws when Create never succeeded; that exception, like any from
                // WriteEntry, is caught below and the entry is lost.
                Instance().WriteEntry(builder.ToString(), evtLogType, eventId);
            }
            catch
            {
                // Swallow exception if logs can't be written.
            }
        }
    }
}
