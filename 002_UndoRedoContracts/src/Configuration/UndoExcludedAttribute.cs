namespace UndoRedo.Contracts.Configuration
{
    using System;

    /// <summary>
    /// Indicates that a property should be ignored when determining changes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class UndoExcludedAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UndoExcludedAttribute"/> class.
        /// </summary>
        public UndoExcludedAttribute()
        {
        }
    }
}
