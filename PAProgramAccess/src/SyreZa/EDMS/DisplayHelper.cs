using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace SyreZa.EDMS
{
    public static class DisplayHelper
    {
        /// <summary>
        /// The string is turned into UTF-8 bytes before parsing.
        /// </summary>
        public static Display DeserializeDisplay(string displayXml)
        {
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(displayXml)))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Display));
                return (Display)serializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// The XML is written as UTF-8 without a byte-order mark and decoded back to a string from the whole stream.
        /// </summary>
        public static string SerializeDisplay(this Display display)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (XmlTextWriter writer = new XmlTextWriter(stream, new UTF8Encoding(false)))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(Display));
                    serializer.Serialize(writer, display);
                    return Encoding.UTF8.GetString(stream.ToArray());
                }
            }
        }
    }
}
