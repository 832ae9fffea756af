/*
 * Exercises the XmlNode extensions for XPath queries, child editing and saving. Queries run
 * against a small document, with and without a namespace manager, and also on a null node. Editing
 * calls build up one root element step by step, so the final OuterXml check depends on every
 * earlier insert and removal in that test.
 */
namespace Obrotro.DeliveryServices.CoreUtilities.Tests
{
    #region

    using System.IO;
    using System.Linq;
    using System.Xml;

    using Xunit;

    #endregion

    public class XmlNodeExtensionsTests
    {
        #region Public Methods and Operators

        [Fact]
        public void QueriesFindTextElementsAndAttributes()
        {
            XmlDocument doc = Load("<root xmlns:p=\"urn:p\"><item id=\"1\">one</item><item id=\"2\">two</item><p:x>px</p:x><empty /></root>");
            var nsMgr = new XmlNamespaceManager(doc.NameTable);
            nsMgr.AddNamespace("p", "urn:p");

            // The trailing argument fills "{0}" in the XPath, so this selects the item whose id is
            // 2.
            Assert.Equal("two", doc.SelectText("/root/item[@id='{0}']", 2));
            // When the path ends at an attribute, its value comes back as the text.
            Assert.Equal("1", doc.SelectText("/root/item/@id"));
            Assert.Equal("px", doc.SelectText(nsMgr, "/root/p:x"));
            // An element with no content gives an empty string, while a null node gives null.
            Assert.Equal(string.Empty, doc.SelectText("/root/empty"));
            // With two matching items, SelectElement returns the first in document order.
            Assert.Equal("one", doc.SelectElement("/root/{0}", "item").InnerText);
            Assert.Equal("px", doc.SelectElement(nsMgr, "/root/p:x").InnerText);
            Assert.Equal(2, doc.SelectElements("/root/item").Count());
            Assert.True(doc.HasElement(nsMgr, "/root/p:x"));
            Assert.False(doc.HasElement("/root/none"));
            // Attributes come back in document order.
            Assert.Equal(new[] { "1", "2" }, doc.SelectAttributes("//@id").Select(a => a.Value));
        }

        [Fact]
        public void QueriesOnNullNodeGiveNothing()
        {
            // The extensions are static, so calling them on a null reference does not throw; each
            // one answers with null, empty or false instead.
            XmlNode node = null;

            Assert.Null(node.SelectText("/root"));
            Assert.Null(node.SelectElement("/root"));
            Assert.Empty(node.SelectElements("/root"));
            Assert.Empty(node.SelectAttributes("//@id"));
            Assert.False(node.HasElement("/root"));
        }

        [Fact]
        public void EditingCreatesCopiesInsertsAndRemovesChildren()
        {
            XmlDocument doc = Load("<root><a /><b /></root>");
            XmlElement root = doc.DocumentElement;

            Assert.Equal("c", root.CreateChildElement("c").Name);
            // An empty name is refused with ArgumentNullException, not a plain ArgumentException.
            Assert.Throws<System.ArgumentNullException>(() => root.CreateChildElement(string.Empty));

            XmlDocument source = Load("<src><d /></src>");
            root.AppendForeignChildren(source.DocumentElement.ChildNodes.Cast<XmlNode>());
            // The source document is unchanged after the append, so its children were copied into
            // the target document rather than moved.
            Assert.Equal("<src><d /></src>", source.OuterXml);

            // Order trace: after c and d the children are a,b,c,d; first at 0 gives first,a,b,c,d;
            // third at 2 gives first,a,third,b,c,d; index 99 is past the end, so last is appended;
            // removing b gives the expected result.
            root.InsertChildAt(doc.CreateElement("first"), 0);
            root.InsertChildAt(doc.CreateElement("third"), 2);
            root.InsertChildAt(doc.CreateElement("last"), 99);
            // The absolute path resolves from the document root even though SelectElement is
            // called on the root element.
            root.SelectElement("/root/b").RemoveFromParent();
            Assert.Equal("<root><first /><a /><third /><c /><d /><last /></root>", root.OuterXml);
        }

        [Fact]
        public void SavingWritesStringAndFileAndGivesUpAfterRetries()
        {
            XmlDocument doc = Load("<root><a>1</a></root>");
            Assert.Equal("1", Load(doc.ToXml()).SelectText("/root/a"));

            string file = Path.GetTempFileName();
            try
            {
                doc.SaveWithRetry(file);
                Assert.Equal("1", Load(File.ReadAllText(file)).SelectText("/root/a"));
            }
            finally
            {
                File.Delete(file);
            }

            // The random directory is never created, so every save attempt fails.
            string missing = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "doc.xml");
            // ThrowsAny also accepts subclasses of IOException, such as
            // DirectoryNotFoundException.
            Assert.ThrowsAny<IOException>(() => doc.SaveWithRetry(missing, 2, 1));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Parses the given markup into a new XmlDocument and lets any parse error propagate.
        /// </summary>
        private static XmlDocument Load(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc;
        }

        #endregion
    }
}
