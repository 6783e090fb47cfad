namespace VevaInterfaces.VevaTypes
{
    public enum MessageBarId
    {
        /// <summary>
        /// None is 0 and the default. The rest count up from Welcome = 1 to FilterLayerNameHint =
        /// 13, so inserting a member renumbers every later one.
        /// </summary>
        None = 0,

        Welcome,

        /// <summary>
        /// Hints the user not to use intermediate layers that are omitting user settings.
        /// </summary>
        TargetListHint,

        /// <summary>
        /// Explains that the center point of a pole needs to stay in bounds.
        /// </summary>
        PoleMustStayInBounds,

        /// <summary>
        /// Explains that deleting a layer would loose elaboration state
        /// and thus is not allowed.
        /// </summary>
        RemoveDataLayer,

        ShowDataLayerManagementHint,

        AddNewBoreholeFieldHint,

        AddBoreholesInfoMessage,

        SlowFpsHint,

        HiddenCompassMessage,

        /// <summary>
        /// Hint showed in mapview for media adding rules
        /// </summary>
        AddMediaHint,

        /// <summary>
        /// Informs the user that map draw operations are disabled at high zoom levels.
        /// </summary>
        MapOffAtHighZoom,

        AllTargetsFilterHidden,

        FilterLayerNameHint,
    }
}
