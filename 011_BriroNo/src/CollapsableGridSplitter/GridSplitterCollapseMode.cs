namespace BriroNo.CollapsableGridSplitter
{
    public enum GridSplitterCollapseMode
    {
        /// <summary>
        /// No element is collapsed.
        /// </summary>
        None,
        Next,   // collapse the element on the next side of the grid splitter
        Previous, // collapse the element on the previous side of the grid splitter
    }
}
