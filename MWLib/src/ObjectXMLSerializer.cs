using System.IO;
using System.Xml.Serialization;

namespace MWLib.XML
{
    /// <summary>
    /// Reads and writes an object as an XML file with XmlSerializer.
    /// </summary>
    public static class ObjectXMLSerializer<T> where T : class
    {
        public static T Load(string path)
        {
            // FileMode.Open throws FileNotFoundException when the file is missing.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(fs);
            }
        }

        public static void Save(T serializableObject, string path)
        {
            // FileMode.Create truncates an existing file first, so a failing Serialize leaves it
            // partly written.
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                new XmlSerializer(typeof(T)).Serialize(fs, serializableObject);
            }
        }
    }
}
