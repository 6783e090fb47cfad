namespace VevaCore
{
    /// <summary>
    /// An axis-aligned area given by its two extreme corners.
    /// </summary>
    public struct Bounds
    {
        public Bounds(double minX, double minY, double maxX, double maxY)
        {
            MinX = minX;
            MinY = minY;
            MaxX = maxX;
            MaxY = maxY;
        }

        public double MinX { get; }
        public double MinY { get; }
        public double MaxX { get; }
        public double MaxY { get; }
    }
}
