/*
 * Kinds of map annotation. Each member carries a description key formed from the enum name, an
 * underscore and the member name.
 */
using System.ComponentModel;

namespace VevaInterfaces.VevaTypes
{
    public enum AnnotationType
    {
        [Description("AnnotationType_Ellipse")]
        Ellipse,
        [Description("AnnotationType_Rectangle")]
        Rectangle,
        [Description("AnnotationType_Arrow")]
        Arrow,
        [Description("AnnotationType_Text")]
        Text,
        [Description("AnnotationType_Placemark")]
        Placemark,
    }
}
