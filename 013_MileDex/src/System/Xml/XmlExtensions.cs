using System.ComponentModel;
using System.Globalization;
using System.IO;

namespace System.Xml
{
    /// <summary>
    /// Writing and reading small XML documents of named values.
    /// </summary>
    public static class XmlExtensions
    {
        /// <summary>
        /// Creates the document element.
        /// </summary>
        public static XmlElement AddChildElement(this XmlDocument document, string name)
        {
            var element = document.CreateElement(name);
            document.AppendChild(element);
            return element;
        }

        /// <summary>
        /// Appends a child element, with the value (invariant culture) as its text if given.
        /// </summary>
        public static XmlElement AddChildElement(this XmlNode node, string name, object value = null)
        {
            var element = (node.OwnerDocument ?? (XmlDocument)node).CreateElement(name);
            if (value != null)
                element.InnerText = Convert.ToString(value, CultureInfo.InvariantCulture);
            node.AppendChild(element);
            return element;
        }

        public static string AsString(this XmlDocument document)
        {
            using (var writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                document.Save(writer);
                return writer.ToString();
            }
        }

        /// <summary>
        /// The child's text converted to T (invariant culture); the default when there is no such
        /// child.
        /// </summary>
        public static T DeserializeChildText<T>(this XmlElement element, string name, T defaultValue)
        {
            var child = element?[name];
            if (child == null)
                return defaultValue;
            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(child.InnerText);
        }
    }
}
