/*
 * Deserializes XML into T from a string, a stream or a reader, using one XmlSerializer and one set
 * of reader settings cached per T. The string and stream overloads wrap the input in an XmlReader
 * that skips insignificant whitespace, comments and processing instructions. They then pass that
 * reader to the XmlReader overload.
 */
namespace Obrotro.DeliveryServices.CoreUtilities
{
    #region

    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    #endregion

    public class XmlParser<T>
    {
        #region Static Fields

        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(T));
        private static readonly XmlReaderSettings settings = new XmlReaderSettings
                                                             {
                                                                 IgnoreWhitespace = true,
                                                                 IgnoreComments = true,
                                                                 IgnoreProcessingInstructions = true
                                                             };

        #endregion

        #region Public Methods and Operators

        public static T Parse(string xml)
        {
            using (var reader = new StringReader(xml))
            using (XmlReader xmlReader = XmlReader.Create(reader, settings))
            {
                return Parse(xmlReader);
            }
        }

        public static T Parse(Stream xmlStream)
        {
            // XmlReader.Create with the default CloseInput leaves the caller's stream open after
            // this reader is disposed.
            using (XmlReader xmlReader = XmlReader.Create(xmlStream, settings))
            {
                return Parse(xmlReader);
            }
        }

        public static T Parse(XmlReader reader)
        {
            // Malformed XML, or a root element the serializer does not expect, throws
            // InvalidOperationException. A reader passed in directly uses its own settings, not
            // the cached ones.
            return (T)serializer.Deserialize(reader);
        }

        #endregion
    }
}
