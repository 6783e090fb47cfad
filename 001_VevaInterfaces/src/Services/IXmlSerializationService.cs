using System;
using System.Xml;

namespace VevaInterfaces.Services
{
    /// <summary>
    /// Defines a service that is responsible for conversion 
    /// between XML nodes and VEVA objects.
    /// </summary>
    public interface IXmlSerializationService
    {
        /// <summary>
        /// Registers a rule for an object type.
        /// </summary>        
        /// <param name="serializationFunc">
        /// A function that produces an XML node containing the serialization of the object.
        /// Null must not be returned for any reason (when needed produce an empty node).
        /// </param>
        /// <param name="deserializationFunc">
        /// A function that takes an XML node to deserialize an object from.
        /// Null must not be returned for any reason (when needed produce an empty instance of the object type).
        /// The implementating service may throw Exceptions for serialization/deserialization errors.
        /// </param>
        /// <typeparam name="T">Object type needed for the serialization / deserialization rule</typeparam>
        IXmlSerializationService RegisterRuleFor<T>(Func<object, XmlNode> serializationFunc, Func<XmlNode, object> deserializationFunc);

        /// <summary>
        /// Determines whether a certain serialization rule is already registered.
        /// </summary>
        bool IsRuleRegisteredForType(Type type);

        /// <summary>
        /// Tries to serialize an object instance using a registration rule found for its type.
        /// </summary>        
        /// <returns>The serialized XML node instance, null if no serialization rule was found for the given type.</returns>
        XmlNode TrySerialize(Type type, object instance);

        /// <summary>
        /// Serializes an object instance using a registration rule found for its type.
        /// </summary>       
        /// <returns>The serialized XML node instance, null if no serialization rule was found for the given type.</returns>
        XmlNode Serialize(Type type, object instance);

        /// <summary>
        /// Tries to deserializes an object instance using a registration rule found for its type.
        /// </summary>        
        /// <returns>The deserialized object instance, null if no serialization rule was found for the given type.</returns>
        object TryDeserialize(Type type, XmlNode xmlNode);


        /// <summary>
        /// Deserializes an object instance using a registration rule found for its type.
        /// </summary>        
        /// <returns>The deserialized object instance, null if no serialization rule was found for the given type.</returns>
        /// <exception cref="System.ArgumentNullException">There is no registered rule for the given type.</exception>
        object Deserialize(Type type, XmlNode xmlNode);
    }
}
