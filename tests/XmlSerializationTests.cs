/*
 * Round-trips a small Item type through XmlFormatter, XmlFormatterUtilities and XmlParser. The
 * formatter tests compare the end of the output with one fixed element string, and the parser
 * tests read back both handwritten markup and formatter output.
 */
namespace Obrotro.DeliveryServices.CoreUtilities.Tests
{
    #region

    using System;
    using System.IO;
    using System.Text;
    using System.Xml.Serialization;

    using Xunit;

    #endregion

    public class XmlSerializationTests
    {
        #region Constants

        /// <summary>
        /// Because this is matched exactly at the end of the output, it pins down several rules at
        /// once: no whitespace between elements, urn:test as the default namespace, and no extra
        /// namespace declarations on the root.
        /// </summary>
        private const string ItemElement = "<Item xmlns=\"urn:test\"><Name>a</Name><Count>2</Count></Item>";

        #endregion

        #region Public Methods and Operators

        [Fact]
        public void FormatterWritesDeclaredTypeWithDefaultNamespaceAndNoBom()
        {
            string xml = XmlFormatter<Item>.Format(new Item { Name = "a", Count = 2 });

            // A byte-order mark would show up as a character before "<?xml", so this check also
            // confirms there is none.
            Assert.StartsWith("<?xml", xml);
            Assert.EndsWith(ItemElement, xml);

            // The TextWriter overload writes the same element as the string overload.
            var writer = new StringWriter();
            XmlFormatter<Item>.Format(new Item { Name = "a", Count = 2 }, writer);
            Assert.EndsWith(ItemElement, writer.ToString());
        }

        [Fact]
        public void FormatterUtilitiesWritesRuntimeType()
        {
            // The static type is object, so the Item root can only come from serializing by the
            // runtime type.
            object data = new Item { Name = "a", Count = 2 };

            Assert.EndsWith(ItemElement, XmlFormatterUtilities.Format(data));
        }

        [Fact]
        public void ParserReadsBackFromStringAndStream()
        {
            // Comments and whitespace before and inside the root are skipped while parsing.
            Item item = XmlParser<Item>.Parse("<?xml version=\"1.0\"?>\n<!-- a comment -->\n<Item xmlns=\"urn:test\">\n  <!-- another -->\n  <Name>a</Name>\n  <Count>2</Count>\n</Item>");

            Assert.Equal("a", item.Name);
            Assert.Equal(2, item.Count);

            // The formatter output is encoded as UTF-8 and read back through the Stream overload,
            // which makes it a full round trip.
            var stream = new MemoryStream(Encoding.UTF8.GetBytes(XmlFormatter<Item>.Format(new Item { Name = "b", Count = 3 })));
            item = XmlParser<Item>.Parse(stream);
            Assert.Equal("b", item.Name);
            Assert.Equal(3, item.Count);

            // A root element other than Item makes XmlSerializer refuse the input with
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => XmlParser<Item>.Parse("<Other xmlns=\"urn:test\" />"));
        }

        #endregion

        #region Nested type: Item

        /// <summary>
        /// The root namespace also applies to Name and Count by default, which is why they appear
        /// unprefixed inside the urn:test element.
        /// </summary>
        [XmlRoot(Namespace = "urn:test")]
        public class Item
        {
            public string Name { get; set; }

            public int Count { get; set; }
        }

        #endregion
    }
}
