/*
 * Holds one object of type T and reads or writes it as XML at a fixed file path. Load replaces
 * Data with the deserialized file contents, and Save writes the current Data back, creating the
 * target directory when needed. Changed is raised only through NotifyChange, not by Load, Save or
 * the Data setter.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Xml;

namespace GarraRa.IO
{
    public class ConfigManager<T>
        where T : class, new()
    {
        private T m_data = null;
        private string m_filename;
        public event EventHandler Changed;

        public ConfigManager(string filename)
        {
            m_filename = filename;
        }

        private void OnChanged()
        {
            EventHandler handler = Changed;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public T Data
        {
            get { return m_data; }
            set { m_data = value; }
        }

        public bool Exists
        {
            get { return File.Exists(m_filename); }
        }

        public void Load()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            XmlReaderSettings settings = new XmlReaderSettings();
            // DTD content is skipped and no resolver is set, so references to external resources
            // in the file are not fetched.
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            // File.OpenRead throws when the file does not exist; Exists lets callers check first.
            using (FileStream stream = File.OpenRead(m_filename))
            using (XmlReader reader = XmlReader.Create(stream, settings))
                m_data = (T)serializer.Deserialize(reader);
        }

        public void Save()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            string folder = Path.GetDirectoryName(m_filename);
            // A bare file name gives an empty folder, and the directory step is skipped.
            if (folder.Length > 0 && !Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            
            // File.Create truncates an existing file before the new content is written.
            using (FileStream stream = File.Create(m_filename))
            serializer.Serialize(stream, m_data);
        }

        public void NotifyChange()
        {
            OnChanged();
        }
    }
}
