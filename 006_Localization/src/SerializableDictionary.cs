using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Localization {
  /// <summary>
  /// A dictionary that reads and writes itself as XML: &lt;item&gt; elements holding a &lt;key&gt;
  /// and a &lt;value&gt;, each serialized by XmlSerializer. As a document of its own the items stand
  /// in a &lt;dictionary&gt; root; as a property of a serialized object, in that property's element.
  /// </summary>
  [XmlRoot("dictionary")]
  public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable {
    private static readonly XmlSerializer KeySerializer = new XmlSerializer(typeof(TKey));
    private static readonly XmlSerializer ValueSerializer = new XmlSerializer(typeof(TValue));
    private static readonly XmlSerializerNamespaces NoNamespaces = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });

    public XmlSchema GetSchema() => null;

    /// <summary>
    /// Reads the element the reader stands on (or the document's root) with its items; a key read
    /// again replaces the earlier value.
    /// </summary>
    public void ReadXml(XmlReader reader) {
      reader.MoveToContent();
      var isEmpty = reader.IsEmptyElement;
      reader.ReadStartElement();
      if (isEmpty) { return; }

      while (reader.MoveToContent() == XmlNodeType.Element) {
        reader.ReadStartElement("item");
        reader.ReadStartElement("key");
        var key = (TKey)KeySerializer.Deserialize(reader);
        reader.ReadEndElement();
        reader.ReadStartElement("value");
        var value = (TValue)ValueSerializer.Deserialize(reader);
        reader.ReadEndElement();
        reader.ReadEndElement();
        this[key] = value;
      }
      reader.ReadEndElement();
    }

    /// <summary>
    /// Reads a whole document, e.g. the text of an embedded resource.
    /// </summary>
    public void ReadXml(string xml) {
      using (var reader = XmlReader.Create(new StringReader(xml), new XmlReaderSettings { IgnoreWhitespace = true })) {
        ReadXml(reader);
      }
    }

    public void WriteXml(XmlWriter writer) {
      var isDocument = writer.WriteState == WriteState.Start || writer.WriteState == WriteState.Prolog;
      if (isDocument) { writer.WriteStartElement("dictionary"); }

      foreach (var pair in this) {
        writer.WriteStartElement("item");
        writer.WriteStartElement("key");
        KeySerializer.Serialize(writer, pair.Key, NoNamespaces);
        writer.WriteEndElement();
        writer.WriteStartElement("value");
        ValueSerializer.Serialize(writer, pair.Value, NoNamespaces);
        writer.WriteEndElement();
        writer.WriteEndElement();
      }

      if (isDocument) { writer.WriteEndElement(); }
    }
  }
}
