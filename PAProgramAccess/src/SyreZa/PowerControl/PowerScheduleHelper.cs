using System;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using SyreZa;
using SyreZa.PowerControl2;

namespace SyreZa.PowerControl
{

    #region PowerScheduleHelper

    /// <summary>
    /// Converts PowerSchedule objects to and from XML text. Failures are logged here and never
    /// thrown to the caller.
    /// </summary>
    public static class PowerScheduleHelper
    {
        /// <summary>
        /// Takes in a string and returns it as a UTF-8 byte array
        /// </summary>
        /// <param name="xmlString">The string being converted</param>
        /// <returns>The UTF-8 byte array of the argued string</returns>
        private static byte[] StringToUtf8ByteArray(string xmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetBytes(xmlString);
        }

        /// <summary>
        /// Loads a PowerSchedule from an XML string
        /// </summary>
        /// <param name="xml">An XML string</param>
        /// <returns>PowerSchedule loaded from the XML string</returns>
        public static PowerSchedule LoadFromXml(string xml)
        {
            // A null or empty input is logged as a warning and returns null without reaching the
            // serializer.
            if (string.IsNullOrEmpty(xml))
            {
                Logger.WriteWarning(LoggerIds.EventId.ErrorSyreZaGeneral, "Power Control: attempted to load a blank PowerSchedule");
                return null;
            }

            PowerSchedule powerSchedule = null;

            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(PowerSchedule));
                // The text is encoded as UTF-8 bytes so the serializer reads it from a stream.
                using (MemoryStream msSched = new MemoryStream(StringToUtf8ByteArray(xml)))
                {
                    powerSchedule = (PowerSchedule)xs.Deserialize(msSched);                   
                }
            }
            catch (InvalidOperationException IOE)
            {
                Logger.WriteException(LoggerIds.EventId.ErrorSyreZaGeneral, "Error in Power Control XML. Could not deserialize XML blob.", IOE);
                return null;
            }
            catch (Exception ex)
            {
                // Other exceptions are logged too. powerSchedule is still null here, so the caller
                // gets null the same as for bad XML.
                Logger.WriteException(LoggerIds.EventId.ErrorSyreZaGeneral, "A general error occured while reading from Power Control XML blob.", ex);
            }

            return powerSchedule;
        }

        /// <summary>
        /// Performs the Serialization for a PowerSchedule Object to an XML String
        /// </summary>
        /// <param name="powerSchedule">PowerSchedule Object to be serialized</param>
        /// <returns>PowerSchedule Object serialized</returns>
        public static string ToXml(PowerSchedule powerSchedule)
        {
            // On any failure the caller gets this empty string, not null, so callers must check
            // for an empty result.
            string scheduleXml = string.Empty;
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(PowerSchedule));
                using (MemoryStream ms = new MemoryStream())
                {
                    XmlTextWriter xtw = new XmlTextWriter(ms, Encoding.UTF8);
                    xs.Serialize(xtw, powerSchedule);
                    // The XML is built from the whole buffer with ToArray, so the result does not
                    // depend on this position.
                    ms.Seek(0, SeekOrigin.Begin);
                    scheduleXml = Encoding.UTF8.GetString(ms.ToArray());                    
                }
            }
            catch (InvalidOperationException IOE)
            {
                Logger.WriteException(LoggerIds.EventId.ErrorSyreZaGeneral, "Could not serialize Power Control settings to XML blob.", IOE);
            }
            catch (Exception ex)
            {
                Logger.WriteException(LoggerIds.EventId.ErrorSyreZaGeneral, "A general error occured while converting a Power Control XML blob to a string.", ex);
            }           
            return scheduleXml;
        }
    }
    #endregion
}
