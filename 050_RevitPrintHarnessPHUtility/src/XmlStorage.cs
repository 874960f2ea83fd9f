using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;

namespace Revit.PrintHarness.PHUtility.XmlStorage
{
    /// <summary>
    /// How a StorageManager writes its data to a stream and reads it back.
    /// </summary>
    public interface IStorage<T> where T : class
    {
        T Read(Stream stream);
        void Write(Stream stream, T data);
    }

    /// <summary>
    /// Data stored as XML.
    /// </summary>
    public class XmlStorage<T> : IStorage<T> where T : class
    {
        private static readonly XmlSerializer s_serializer = new XmlSerializer(typeof(T));

        public virtual T Read(Stream stream)
        {
            return (T)s_serializer.Deserialize(stream);
        }

        public virtual void Write(Stream stream, T data)
        {
            s_serializer.Serialize(stream, data);
        }
    }

    /// <summary>
    /// Data stored as gzip-compressed XML.
    /// </summary>
    public class GZipXmlStorage<T> : XmlStorage<T> where T : class
    {
        public override T Read(Stream stream)
        {
            using (GZipStream zip = new GZipStream(stream, CompressionMode.Decompress, true))
            {
                return base.Read(zip);
            }
        }

        public override void Write(Stream stream, T data)
        {
            using (GZipStream zip = new GZipStream(stream, CompressionMode.Compress, true))
            {
                base.Write(zip, data);
            }
        }
    }

    /// <summary>
    /// Keeps one object in one file: Load gives null when the file is missing or unreadable, Save
    /// false when it cannot be written.
    /// </summary>
    public class StorageManager<T> where T : class
    {
        private readonly string m_fileName;
        private readonly IStorage<T> m_storage;

        public StorageManager(string fileName, IStorage<T> storage)
        {
            m_fileName = fileName;
            m_storage = storage;
        }

        public T Load()
        {
            try
            {
                using (FileStream stream = File.OpenRead(m_fileName))
                {
                    return m_storage.Read(stream);
                }
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        public bool Save(T data)
        {
            try
            {
                using (FileStream stream = File.Create(m_fileName))
                {
                    m_storage.Write(stream, data);
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
