using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace UStreamAddIn.Misc
{
    static class JsonXml
    {
        /// <summary>
        /// Reads JSON text as the framework's XML mapping of it; an object keyed by names that are
        /// not XML names, such as numeric ids, becomes "item" elements in the "item" namespace.
        /// </summary>
        public static XElement Parse(string json)
        {
            using (var reader = JsonReaderWriterFactory.CreateJsonReader(Encoding.UTF8.GetBytes(json), XmlDictionaryReaderQuotas.Max))
                return XElement.Load(reader);
        }
    }
}
