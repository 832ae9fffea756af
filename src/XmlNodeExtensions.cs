/*
 * Extension helpers for System.Xml DOM nodes. They cover saving with retries, converting to a
 * string, XPath selection of text, elements and attributes, and building or rearranging child
 * nodes. Element and attribute selection goes through two private SelectNodesOfType overloads,
 * which accept a null starting node and filter results by node type. SelectText instead reads a
 * single match through ExtractText. The child-building helpers either need nodes from the same
 * document or first import foreign nodes as deep copies into the target's owner document.
 */
namespace Obrotro.DeliveryServices.CoreUtilities
{
    #region

    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Xml;

    #endregion

    public static class XmlNodeExtensions
    {
        #region Public Methods and Operators

        /// <summary>
        /// Makes up to retries + 1 attempts and retries only on IOException; other exceptions
        /// propagate at once. The wait doubles by default: 100, 200, 400, 800 and 1600 ms, 3100 ms
        /// in total before the sixth failure is rethrown. A negative retries skips the loop, so
        /// nothing is saved.
        /// </summary>
        public static void SaveWithRetry(this XmlDocument xmlDocument, [Localizable(false)] string filename, int retries = 5, int retryDelay = 100, int retryDelayMultiplier = 2)
        {
            for (int attempt = 0; attempt <= retries; attempt++)
            {
                try
                {
                    xmlDocument.Save(filename);
                }
                catch (IOException)
                {
                    if (attempt >= retries)
                    {
                        throw;
                    }

                    Trace.WriteLine(string.Format("XmlDocument:Retrying exclusive access to save: {0}", filename));
                    Thread.Sleep(retryDelay);
                    retryDelay *= retryDelayMultiplier;

                    continue;
                }

                // Reached only after a successful save, because the catch block uses continue to
                // skip it.
                break;
            }
        }

        public static string ToXml(this XmlDocument xmlDocument)
        {
            using (var writer = new StringWriter())
            {
                // Saving to a TextWriter writes any XML declaration with the writer's encoding.
                // For StringWriter that is UTF-16, whatever encoding the document declares.
                xmlDocument.Save(writer);
                return writer.ToString();
            }
        }

        public static string SelectText(this XmlNode xmlNode, XmlNamespaceManager nsMgr, [Localizable(false)] string xpathFormat, params object[] args)
        {
            // The format is applied even when no args are given, so literal braces in the XPath
            // must be doubled or string.Format throws. SelectNodesOfType, by contrast, formats
            // only when args are present.
            string xpath = string.Format(xpathFormat, args);
            XmlNode foundNode = xmlNode?.SelectSingleNode(xpath, nsMgr);
            // Returns null when the start node is null or nothing matches.
            return foundNode != null ? ExtractText(foundNode) : null;
        }

        public static string SelectText(this XmlNode xmlNode, [Localizable(false)] string xpathFormat, params object[] args)
        {
            string xpath = string.Format(xpathFormat, args);
            XmlNode foundNode = xmlNode?.SelectSingleNode(xpath);
            return foundNode != null ? ExtractText(foundNode) : null;
        }

        /// <summary>
        /// For elements, reads only the first child node's text, and an element with no children
        /// yields an empty string; other node types yield null.
        /// </summary>
        private static string ExtractText(XmlNode foundNode)
        {
            switch (foundNode.NodeType)
            {
                case XmlNodeType.Element:
                    // For <a>x<b>y</b></a> this returns "x". For <a><b>y</b>z</a> it returns "y".
                    return foundNode.FirstChild?.InnerText ?? string.Empty;
                case XmlNodeType.Attribute:
                    return foundNode.Value;
            }

            // Text nodes selected with text(), and any other node that is neither an element nor
            // an attribute, return null.
            return null;
        }

        #endregion

        #region Methods

        public static XmlElement SelectElement(this XmlNode xmlNode, [Localizable(false)] string xpath, params object[] args)
        {
            // Returns the first matching element in document order, or null when nothing matches
            // or the node is null.
            return xmlNode?.SelectElements(xpath, args).FirstOrDefault();
        }

        public static XmlElement SelectElement(this XmlNode xmlNode, XmlNamespaceManager nsMgr, [Localizable(false)] string xpath, params object[] args)
        {
            return xmlNode?.SelectElements(nsMgr, xpath, args).FirstOrDefault();
        }


        public static bool HasElement(this XmlNode xmlNode, [Localizable(false)] string xpath, params object[] args)
        {
            // Matches that are not elements, such as attributes, are filtered out and do not
            // count.
            return xmlNode != null && xmlNode.SelectElements(xpath, args).Any();
        }

        public static bool HasElement(this XmlNode xmlNode, XmlNamespaceManager nsMgr, [Localizable(false)] string xpath, params object[] args)
        {
            return xmlNode != null && xmlNode.SelectElements(nsMgr, xpath, args).Any();
        }

        public static IEnumerable<XmlElement> SelectElements(this XmlNode xmlNode, XmlNamespaceManager nsMgr, [Localizable(false)] string xpath, params object[] args)
        {
            return xmlNode.SelectNodesOfType<XmlElement>(nsMgr, xpath, args);
        }

        public static IEnumerable<XmlElement> SelectElements(this XmlNode xmlNode, [Localizable(false)] string xpath, params object[] args)
        {
            return xmlNode.SelectNodesOfType<XmlElement>(xpath, args);
        }

        public static IEnumerable<XmlAttribute> SelectAttributes(this XmlNode xmlNode, XmlNamespaceManager nsMgr, [Localizable(false)] string xpath, params object[] args)
        {
            return xmlNode.SelectNodesOfType<XmlAttribute>(nsMgr, xpath, args);
        }

        public static IEnumerable<XmlAttribute> SelectAttributes(this XmlNode xmlNode, [Localizable(false)] string xpath, params object[] args)
        {
            return xmlNode.SelectNodesOfType<XmlAttribute>(xpath, args);
        }

        private static IEnumerable<TNode> SelectNodesOfType<TNode>(this XmlNode xmlNode, XmlNamespaceManager nsMgr, [Localizable(false)] string xpath, params object[] args)
            where TNode : XmlNode
        {
            // Formats only when arguments are passed, so a raw XPath containing braces works here
            // without escaping.
            string sxpath = args != null && args.Length > 0 ? string.Format(xpath, args) : xpath;
            XmlNodeList elements = xmlNode?.SelectNodes(sxpath, nsMgr);
            // OfType drops matches of other node types, so an XPath that selects attributes yields
            // nothing from SelectElements. A null start node yields an empty sequence.
            return elements != null ? elements.OfType<TNode>() : Enumerable.Empty<TNode>();
        }

        private static IEnumerable<TNode> SelectNodesOfType<TNode>(this XmlNode xmlNode, [Localizable(false)] string xpath, params object[] args)
            where TNode : XmlNode
        {
            string sxpath = args != null && args.Length > 0 ? string.Format(xpath, args) : xpath;
            XmlNodeList elements = xmlNode?.SelectNodes(sxpath);
            return elements != null ? elements.OfType<TNode>() : Enumerable.Empty<TNode>();
        }

        public static XmlElement CreateChildElement(this XmlNode xmlNode, [Localizable(false)] string elementName)
        {
            if (xmlNode == null)
            {
                throw new System.ArgumentNullException("xmlNode");
            }

            if (string.IsNullOrEmpty(elementName))
            {
                throw new System.ArgumentNullException("elementName");
            }

            // OwnerDocument is null when xmlNode is itself an XmlDocument, so this method cannot
            // create a document's root element.
            XmlDocument xmlDoc = xmlNode.OwnerDocument;
            if (xmlDoc == null)
            {
                throw new System.ArgumentException("No owner document for node", "xmlNode");
            }

            // The new element has no namespace URI and is added after any existing children.
            XmlElement element = xmlDoc.CreateElement(elementName);
            xmlNode.AppendChild(element);
            return element;
        }

        public static void AppendChildren(this XmlNode xmlNode, IEnumerable<XmlNode> children)
        {
            foreach (XmlNode child in children)
            {
                // AppendChild needs children from the same document. A child that is already in a
                // tree is moved, not copied.
                xmlNode.AppendChild(child);
            }
        }

        public static void AppendChildren(this XmlElement xmlNode, IEnumerable<XmlElement> children)
        {
            // The cast makes the IEnumerable<XmlNode> overload apply. Passing children unchanged
            // would resolve back to this overload and recurse.
            AppendChildren(xmlNode, children.Cast<XmlNode>());
        }

        public static void AppendForeignChildren(this XmlNode xmlNode, IEnumerable<XmlNode> foreignChildren)
        {
            if (xmlNode == null)
            {
                throw new System.ArgumentNullException("xmlNode");
            }

            if (foreignChildren == null)
            {
                throw new System.ArgumentNullException("foreignChildren");
            }

            XmlDocument xmlDoc = xmlNode.OwnerDocument;
            if (xmlDoc == null)
            {
                throw new System.ArgumentException("No owner document for node", "xmlNode");
            }

            foreach (XmlNode node in foreignChildren)
            {
                // The deep import copies the node and its descendants into this document, and the
                // source nodes stay where they are.
                XmlNode child = xmlDoc.ImportNode(node, true);
                xmlNode.AppendChild(child);
            }
        }

        public static void AppendForeignChildren(this XmlElement xmlNode, IEnumerable<XmlElement> foreignChildren)
        {
            AppendForeignChildren(xmlNode, foreignChildren.Cast<XmlNode>());
        }

        public static void InsertChildAt(this XmlNode xmlNode, XmlNode newChild, int index)
        {
            XmlNodeList nodes = xmlNode.ChildNodes;

            int count = nodes.Count;
            // The new child ends at zero-based position index. With children [a, b, c], index 0
            // puts it first, index 1 after a, and index 3 or more after c at the end. A negative
            // index also puts it first, and a node with no children always appends.
            int zeroBasedIndex = index - 1;

            // nothing existing at the requested position
            if (count == 0 || zeroBasedIndex >= count)
            {
                xmlNode.AppendChild(newChild);

                return;
            }

            // add as first child
            if (zeroBasedIndex < 0)
            {
                xmlNode.InsertBefore(newChild, xmlNode.FirstChild);
            }
                // insert after specified child
            else
            {
                xmlNode.InsertAfter(newChild, nodes[zeroBasedIndex]);
            }
        }

        public static void InsertForeignChildAt(this XmlNode xmlNode, XmlNode foreignChild, int index)
        {
            if (xmlNode == null)
            {
                throw new System.ArgumentNullException("xmlNode");
            }

            if (foreignChild == null)
            {
                throw new System.ArgumentNullException("foreignChild");
            }

            XmlDocument xmlDoc = xmlNode.OwnerDocument;
            if (xmlDoc == null)
            {
                throw new System.ArgumentException("No owner document for node", "xmlNode");
            }

            // Imports a deep copy first and then places it with InsertChildAt, so index follows
            // the same rule.
            XmlNode child = xmlDoc.ImportNode(foreignChild, true);
            xmlNode.InsertChildAt(child, index);
        }

        public static void RemoveFromParent(this XmlNode xmlNode)
        {
            if (xmlNode == null)
            {
                return;
            }

            XmlNode parent = xmlNode.ParentNode;
            // Attributes and detached nodes have no ParentNode, so for them this does nothing.
            parent?.RemoveChild(xmlNode);
        }

        #endregion
    }
}
