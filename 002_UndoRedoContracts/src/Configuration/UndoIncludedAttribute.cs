namespace UndoRedo.Contracts.Configuration
{
    using System;

    /// <summary>
    /// Indicates that a property has to be included in change detection.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class UndoIncludedAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UndoIncludedAttribute"/> class.
        /// </summary>
        public UndoIncludedAttribute()
        {
        }
    }
}
