/*
 * Writes content as a node of a given XmlDocument and reads it back, with a version.
 */
namespace VevaInterfaces
{
    using System.Xml;

    public interface ISerializableContent
    {
        int Version { get; }

        XmlNode SerializeIntoXml(XmlDocument xmlDocument);

        void DeserializeFromXml(XmlNode xmlNode);
    }
}
