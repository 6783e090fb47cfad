/*
 * Media kinds stored in a byte. Unknown is 0 and so the default, Invalid is 1, and Image, Audio
 * and Video follow as 2, 3 and 4.
 */
using System.ComponentModel;

namespace VevaInterfaces.VevaTypes
{
    public enum KnownMediaType : byte
    {
        [Description("KnownMediaType_Unknown")]
        Unknown = 0,
        [Description("KnownMediaType_Invalid")]
        Invalid = 1,
        [Description("KnownMediaType_Image")]
        Image,
        [Description("KnownMediaType_Audio")]
        Audio,
        [Description("KnownMediaType_Video")]
        Video,
    }
}
