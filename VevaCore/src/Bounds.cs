namespace VevaCore
{
    /// <summary>
    /// An area of a section that the mouse selected; the section layers receive it and give it
    /// their own meaning.
    /// </summary>
    public struct Bounds
    {
    }
}
