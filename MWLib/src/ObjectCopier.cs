using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace MWLib.SPC
{
    /// <summary>
    /// Deep copies a [Serializable] object graph by serializing it and reading it back.
    /// </summary>
    public static class ObjectCopier
    {
        public static T Clone<T>(T source)
        {
            if (ReferenceEquals(source, null))
                return default(T);

            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, source);
                stream.Seek(0, SeekOrigin.Begin);
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
