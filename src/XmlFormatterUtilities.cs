/*
 * Serializes an object to XML by its runtime type, building a new XmlSerializer on each call, and
 * supplies the namespace set that XmlFormatter<T> also uses. GetNamespaces binds the empty prefix
 * to the type's XmlRoot namespace, or to an empty namespace when none is declared. This stops the
 * serializer from adding its default xsi and xsd declarations.
 */
namespace Obrotro.DeliveryServices.CoreUtilities
{
    #region

    using System;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;

    #endregion

    public static class XmlFormatterUtilities
    {
        #region Static Fields

        private static readonly Encoding defaultEncoding = new UTF8Encoding(false);

        #endregion

        #region Public Methods and Operators

        public static string Format(object data, Encoding encoding = null)
        {
            Encoding formatEncoding = encoding ?? defaultEncoding;

            using (var stream = new MemoryStream())
            {
                Format(data, stream, formatEncoding);
                return formatEncoding.GetString(stream.ToArray());
            }
        }

        public static void Format(object data, TextWriter writer)
        {
            // Serialization follows the runtime type rather than the declared one. A null data
            // throws here.
            Type type = data.GetType();
            var serializer = new XmlSerializer(type);
            using (var xmlWriter = new XmlTextWriter(writer))
            {
                serializer.Serialize(xmlWriter, data, GetNamespaces(type));
            }
        }

        public static void Format(object data, Stream stream, Encoding encoding = null)
        {
            Type type = data.GetType();
            var serializer = new XmlSerializer(type);
            using (var xmlWriter = new XmlTextWriter(stream, encoding ?? defaultEncoding))
            {
                serializer.Serialize(xmlWriter, data, GetNamespaces(type));
                xmlWriter.Flush();
            }
        }

        #endregion

        #region Methods

        internal static XmlSerializerNamespaces GetNamespaces(Type type)
        {
            var namespaces = new XmlSerializerNamespaces();
            string defaultNamespace = GetDefaultNamespace(type);
            namespaces.Add(string.Empty, defaultNamespace);
            return namespaces;
        }

        private static string GetDefaultNamespace(Type type)
        {
            // Inherited attributes are included because GetCustomAttributes is called with true.
            XmlRootAttribute rootAttribute =
                (from a in type.GetCustomAttributes(true).OfType<XmlRootAttribute>() select a).FirstOrDefault();

            // A type without XmlRoot, or with XmlRoot but no Namespace, maps to the empty
            // namespace.
            return rootAttribute?.Namespace ?? string.Empty;
        }

        #endregion
    }
}
