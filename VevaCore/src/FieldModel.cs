using System.Windows;

namespace VevaCore
{
    /// <summary>
    /// The stored data of a field.
    /// </summary>
    public class FieldModel
    {
        /// <summary>
        /// The field's location in project coordinates; the field turns about it.
        /// </summary>
        public Point LocationInProject { get; set; }
    }
}
