namespace UndoRedo.Contracts.Configuration
{
    using System;

    /// <summary>
    /// Indicates that a type can be effected by an action.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface, AllowMultiple = true)]
    public sealed class UndoAffectedAttribute : Attribute
    {
        /// <summary>
        /// Gets whether only the changes to the type should be considered or all changes to properties as well.
        /// </summary>
        public bool IncludingProperties { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoAffectedAttribute"/> class.
        /// </summary>
        /// <param name="includingProperties">Defines whether only the changes to the type should be considered or all changes to properties as well.</param>
        public UndoAffectedAttribute(bool includingProperties = true)
        {
            // When the argument is omitted this is true, so a bare attribute tracks property
            // changes too; pass false to consider only changes to the type itself.
            IncludingProperties = includingProperties;
        }
    }
}
