/*
 * Converts objects to and from XML text with XmlSerializer. Serialize writes compact XML without a
 * declaration or indentation. The two Deserialize overloads read from a string or an XElement and
 * return null for null or empty input.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Brarovo.Front.Api.TordeNo.Common.Helpers
{
    public static class XmlSerializerHelper
    {
        public static string Serialize<T>(this T value) where T : class
        {
            var xmlSerializer = new XmlSerializer(typeof(T));

            using (var stringWriter = new StringWriter())
            {
                var settings = new XmlWriterSettings
                {
                    Indent = false,
                    NewLineHandling = NewLineHandling.None,
                    OmitXmlDeclaration = true,
                    Encoding = Encoding.UTF8
                };

                // The XmlWriter is disposed before the StringWriter is read, so all buffered
                // output has been flushed into it.
                using (var xmlWriter = XmlWriter.Create(stringWriter, settings))
                {
                    xmlSerializer.Serialize(xmlWriter, value);
                }
                return stringWriter.ToString();
            }
        }

        public static T Deserialize<T>(this string xml) where T : class
        {
            // Null or empty text returns null instead of throwing; malformed XML still makes
            // XmlSerializer throw InvalidOperationException.
            if (string.IsNullOrEmpty(xml))
                return null;

            using (var stringReader = new StringReader(xml))
            {
                var xmlSerializer = new XmlSerializer(typeof(T));

                using (var xmlReader = XmlReader.Create(stringReader))
                {
                    return (T) xmlSerializer.Deserialize(xmlReader);
                }
            }
        }

        public static T Deserialize<T>(this XElement xml) where T : class
        {
            if (xml == null)
                return null;

            var xmlSerializer = new XmlSerializer(typeof(T));

            // The reader walks the in-memory element directly, so no round-trip through a string
            // is needed.
            using (var xmlReader = xml.CreateReader())
            {
                return (T)xmlSerializer.Deserialize(xmlReader);
            }
        }
    }
}
