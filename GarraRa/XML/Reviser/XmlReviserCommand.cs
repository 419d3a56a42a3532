/*
 * Commands that XmlReviser runs on its document: an abstract base with one Run method, a command
 * that deletes every node matching an XPath, and one that stores the number of matching nodes in
 * the reviser's CountedNodes under the XPath text.
 */
using System;
using System.Linq;
using System.Xml;

namespace GarraRa.XML.Reviser
{
    public abstract class XmlReviserCommand
    {
        public abstract void Run(XmlReviser xml, XmlDocument doc, XmlNamespaceManager nsmgr);
    }

    public class DeleteNodesCommand : XmlReviserCommand
    {
        string m_xpath;

        public DeleteNodesCommand(string xpath)
        {
            m_xpath = xpath;
        }

        public override void Run(XmlReviser xml, XmlDocument doc, XmlNamespaceManager nsmgr)
        {
            XmlNodeList nl = doc.SelectNodes(m_xpath, nsmgr);
            // The matches are copied to an array first, so removing nodes cannot disturb the list
            // being iterated.
            foreach (XmlNode node in nl.Cast<XmlNode>().ToArray())
            {
                // Attributes are not children of their element and their ParentNode is null, so
                // they are removed through the owner element.
                if (node is XmlAttribute)
                {
                    ((XmlAttribute)node).OwnerElement.RemoveAttributeNode((XmlAttribute)node);
                }
                else
                {
                    node.ParentNode.RemoveChild(node);
                }
            }
        }
    }

    public class CountNodesCommand : XmlReviserCommand
    {
        string m_xpath;

        public CountNodesCommand(string xpath)
        {
            m_xpath = xpath;
        }

        public override void Run(XmlReviser xml, XmlDocument doc, XmlNamespaceManager nsmgr)
        {
            XmlNodeList nl = doc.SelectNodes(m_xpath, nsmgr);

            // Dictionary.Add throws ArgumentException if two count commands use the same XPath.
            xml.CountedNodes.Add(m_xpath, nl.Count);
        }
    }
}
