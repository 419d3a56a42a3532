/*
 * Loads an XML document, applies a sequence of XmlReviserCommand objects to it in order, then
 * saves the result. The static Run chains the three steps from a source stream to a destination
 * stream. Each command gets this reviser, the document and one shared namespace manager, and can
 * record results in CountedNodes. The manager starts without custom prefixes, so any prefix used
 * in a command's XPath must be added through XmlNamespaceManager before Run.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace GarraRa.XML.Reviser
{
    public class XmlReviser
    {
        XmlDocument m_doc;
        XmlNamespaceManager m_nsmgr;

        Dictionary<string, int> m_nodesCount;

        public static void Run(Stream sourceStream, Stream destStream, IEnumerable<XmlReviserCommand> commands)
        {
            XmlReviser r = new XmlReviser(sourceStream);
            r.Run(commands);
            r.Save(destStream);
        }

        List<XmlReviserCommand> m_commands = new List<XmlReviserCommand>();

        public XmlReviser(XmlDocument doc)
        {
            this.Init(doc);
        }

        public XmlReviser(Stream stream)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external resources such as DTDs are not fetched while loading.
            doc.XmlResolver = null;
            doc.Load(stream);

            this.Init(doc);
        }

        void Init(XmlDocument doc)
        {
            m_doc = doc;
            m_nsmgr = new XmlNamespaceManager(m_doc.NameTable);
            // Counts start empty for each reviser and are filled by count commands, keyed by their
            // XPath.
            m_nodesCount = new Dictionary<string, int>();
        }

        public Dictionary<string, int> CountedNodes
        {
            get { return m_nodesCount; }
        }

        public XmlNamespaceManager XmlNamespaceManager
        {
            get { return m_nsmgr; }
        }

        public string DefaultNamespace
        {
            get
            {
                // XPath 1.0 cannot match the default namespace without a prefix, so this URI is
                // what a caller would register under a prefix. It is empty when the root has no
                // namespace.
                return m_doc.DocumentElement.NamespaceURI;
            }
        }

        public List<XmlReviserCommand> Commands
        {
            get { return m_commands; }
        }

        public void Run(IEnumerable<XmlReviserCommand> commands)
        {
            foreach (XmlReviserCommand cmd in commands)
            {
                cmd.Run(this, m_doc, m_nsmgr);
            }
        }

        public void Save(Stream s)
        {
            m_doc.Save(s);
        }

        public void Save(XmlWriter xmlWriter)
        {
            m_doc.Save(xmlWriter);
        }

        public void Save(TextWriter textWriter)
        {
            m_doc.Save(textWriter);
        }
    }
}
