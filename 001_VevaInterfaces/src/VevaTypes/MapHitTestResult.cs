namespace VevaInterfaces.VevaTypes
{
    using System.Windows.Media;

    /// <summary>
    /// A container holding result information from map hit testing.
    /// </summary>
    public struct MapHitTestResult
    {
        /// <summary>
        /// Gets the result of an empty test.
        /// </summary>
        public static readonly MapHitTestResult NoHit = new MapHitTestResult(null);

        /// <summary>
        /// Chaining to this() zeroes every field first, which a struct constructor needs before it
        /// can assign the auto-property backing fields.
        /// </summary>
        public MapHitTestResult(Visual visualHit)
            : this()
        {
            VisualHit = visualHit;
            // A new result never carries a selectable; the hit tester sets it afterwards when the
            // visual maps to one.
            SelectableHit = null;
        }

        /// <summary>
        /// Gets or sets the hit object of the result, which is an instance of <see cref="ISelectable"/>.
        /// </summary>
        public ISelectable SelectableHit { get; set; }

        /// <summary>
        /// Gets the visual hit for the result.
        /// </summary>
        public Visual VisualHit { get; }
    }
}
