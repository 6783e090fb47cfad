/*
 * Lists the images a message bar hint can carry, with None as 0.
 */
namespace BriroNo.MessageBar
{
    public enum HintImage
    {
        None = 0,
        Help = 1,
        Info = 2,
        Search = 3,
        Shield = 4,
        Stop = 5,
        Warning = 6
    }
}
