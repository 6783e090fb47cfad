namespace VevaCore.Geodesy
{
    public enum Hemisphere
    {
        North,
        East,
        South,
        West
    }
}
