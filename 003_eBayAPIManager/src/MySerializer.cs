/*
 * Converts objects to and from XML with XmlSerializer. Both directions use the eBay base
 * components namespace as the default namespace, so output written here parses back here.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace eBayAPIManager
{
    public class MySerializer
    {
        public static string Serialize<T>(T obj) where T : class
        {
            // Uses the runtime type of obj rather than T, so members of a derived type are written
            // too; a null obj throws here.
            XmlSerializer serializer = new XmlSerializer(obj.GetType(), "urn:ebay:apis:eBLBaseComponents");
            using (var sww = new StringWriter())
            {
                using (var writer = new XmlTextWriter(sww) {Formatting = Formatting.None})
                {
                    serializer.Serialize(writer, obj);
                    return sww.ToString();
                }
            }
        }

        public static T Deserialize<T>(string xml) where T : class
        {

            // Reads against typeof(T): the text is encoded to UTF-8 bytes and read back through a
            // StreamReader.
            XmlSerializer deserializer = new XmlSerializer(typeof(T), "urn:ebay:apis:eBLBaseComponents");
            using (var stm = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            {
                using (var stmr = new StreamReader(stm))
                {
                    return (T) deserializer.Deserialize(stmr);
                }
            }
        }
    }
}
