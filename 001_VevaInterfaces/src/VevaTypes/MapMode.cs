/*
 * Map pane modes with description keys. Values are implicit, so None is 0 and the default, and
 * reordering the members renumbers them.
 */
using System.ComponentModel;

namespace VevaInterfaces.VevaTypes
{
    /// <summary>
    /// Defines the modes of a map pane.
    /// </summary>
    public enum MapMode
    {
        [Description("MapMode_None")]
        None,
        [Description("MapMode_Aerial")]
        Aerial,
        [Description("MapMode_AerialWithLabels")]
        AerialWithLabels,
        [Description("MapMode_Road")]
        Road,
        [Description("MapMode_OpenStreetMap")]
        OpenStreetMap,
        /// <summary>
        /// From here the description keys insert an extra underscore, so no single rule derives
        /// every key from its member name.
        /// </summary>
        [Description("MapMode_GeoAdmin_Aerial")]
        GeoAdminAerial,
        [Description("MapMode_GeoAdmin_TopoMap")]
        GeoAdminTopoMap,
        [Description("MapMode_Kosmosnimki_Aerial")]
        KosmosnimkiAerial
    }
}
