/*
 * Marks fields with a required description text and an optional unit, both exposed as readonly
 * fields.
 */
namespace VevaInterfaces.Attributes
{
    using System;

    [AttributeUsage(AttributeTargets.Field)]
    public class LocalizableDescriptionAttribute : Attribute
    {
        public readonly string Description;
        public readonly string Unit;

        public LocalizableDescriptionAttribute(string description, string unit = null)
        {
            // A null description throws ArgumentException; a null unit is allowed and stays null.
            Description = description ?? throw new ArgumentException("The description is required", nameof(description));
            Unit = unit;
        }
    }
}
