using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using UndoRedo.Contracts.Configuration;

namespace UndoRedo.Core.Extensions
{
    public static class TypeExtensions
    {
        /// <summary>
        /// Collects the writable public properties of every interface marked with
        /// UndoAffectedAttribute. For a class, only the interfaces it implements are searched,
        /// never the class itself; an interface type also searches itself.
        /// </summary>
        public static IEnumerable<PropertyInfo> SelectCurrentAndBaseUndoAffectedProperties(this Type type)
        {
            List<PropertyInfo> result = new List<PropertyInfo>();

            //Get current type or all interface implementations and the interface type itself based on the current type
            IEnumerable<Type> typesToSearch = type.IsInterface
                                                ? type.GetInterfaces().Union(new Type[] { type })
                                                : type.GetInterfaces();

            foreach (var undoAffectedType in typesToSearch
                                                .Select(x => new { UndoAffectedType = x, UndoAffectedAttributes = x.GetCustomAttributes(typeof(UndoAffectedAttribute), false) })
                                                .Where(x => x.UndoAffectedAttributes.Any()))
            {
                IEnumerable<PropertyInfo> pi = undoAffectedType.UndoAffectedType
                                                .GetProperties(BindingFlags.Instance | BindingFlags.Public)
                                                .Where(p => p.CanWrite);

                // Single() throws if an interface carries more than one UndoAffectedAttribute.
                // IncludingProperties true means all properties except those marked excluded;
                // false means only those marked included.
                if (((UndoAffectedAttribute)undoAffectedType.UndoAffectedAttributes.Single()).IncludingProperties)
                {
                    // The first interface to supply a property name wins, so a later interface
                    // with the same name adds no duplicate.
                    IEnumerable<PropertyInfo> newItems = pi.Where(p => result.All(res => res.Name != p.Name)) //If not exist any Result with the same Property Name -> Select Property for write e.g. from set content values
                                                           .Where(p => p.CustomAttributes.All(x => x.AttributeType != typeof(UndoExcludedAttribute))); //Ignore Properties with UndoExcludedAttribute
                    result.AddRange(newItems);
                }
                else
                {
                    IEnumerable<PropertyInfo> newItems = pi.Where(p => result.All(res => res.Name != p.Name)) //If not exist any Result with the same Property Name -> Select Property for write e.g. from set content values
                                                           .Where(p => p.CustomAttributes.Any(x => x.AttributeType == typeof(UndoIncludedAttribute))); //Select Properties with UndoIncludedAttribute
                    result.AddRange(newItems);
                }
            }

            // Empty when no searched interface carries the attribute.
            return result;
        }

        /// <summary>
        /// Unlike the method above, no attributes are checked and the type itself is read directly.
        /// </summary>
        public static IEnumerable<PropertyInfo> SelectCurrentWriteableProperties(this Type type)
        {
            return type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                       .Where(p => p.CanWrite);
        }
    }
}
