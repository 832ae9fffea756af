/*
 * Serializes values of one type T to XML, reusing one XmlSerializer and one namespace set cached
 * per T. The string overload writes into a memory buffer through the stream overload and decodes
 * the bytes with the same encoding. When no encoding is given, UTF-8 without a byte order mark is
 * used.
 */
namespace Obrotro.DeliveryServices.CoreUtilities
{
    #region

    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;

    #endregion

    public static class XmlFormatter<T>
    {
        #region Static Fields

        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(T));

        private static readonly XmlSerializerNamespaces namespaces = XmlFormatterUtilities.GetNamespaces(typeof(T));

        private static readonly Encoding defaultEncoding = new UTF8Encoding(false);

        #endregion

        #region Public Methods and Operators

        public static string Format(T data, Encoding encoding = null)
        {
            Encoding formatEncoding = encoding ?? defaultEncoding;

            using (var stream = new MemoryStream())
            {
                Format(data, stream, formatEncoding);
                // ToArray still works after the writer has closed the MemoryStream, so the bytes
                // can be read here after Format returns.
                return formatEncoding.GetString(stream.ToArray());
            }
        }

        public static void Format(T data, TextWriter writer)
        {
            // Disposing the XmlTextWriter also closes the caller's TextWriter, and in the overload
            // below it closes the caller's Stream.
            using (var xmlWriter = new XmlTextWriter(writer))
            {
                serializer.Serialize(xmlWriter, data, namespaces);
            }
        }

        public static void Format(T data, Stream stream, Encoding encoding = null)
        {
            using (var xmlWriter = new XmlTextWriter(stream, encoding ?? defaultEncoding))
            {
                serializer.Serialize(xmlWriter, data, namespaces);
                xmlWriter.Flush();
            }
        }

        #endregion
    }
}
