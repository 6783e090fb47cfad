/*
 * Placemark drawing styles with description keys. Line is the first member at 0, so it is the
 * default value.
 */
using System.ComponentModel;

namespace VevaInterfaces.VevaTypes
{
    public enum PlacemarkStyle
    {
        [Description("PlacemarkStyle_Line")]
        Line,
        [Description("PlacemarkStyle_Arrow")]
        Arrow,
        [Description("PlacemarkStyle_FilledArrow")]
        FilledArrow,
        [Description("PlacemarkStyle_Point")]
        Point
    }
}
