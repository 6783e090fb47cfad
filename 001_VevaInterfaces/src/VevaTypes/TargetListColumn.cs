/*
 * Columns of the target list, numbered 0 to 26 in declaration order, each with a
 * LocalizableDescription holding one or two keys. No value is explicit, so inserting or reordering
 * members renumbers every later one, which changes any column stored as a number.
 */
using VevaInterfaces.Attributes;

namespace VevaInterfaces.VevaTypes
{
    /// <summary>
    /// Seven columns carry a single key: Id, Name, Orientation, Automatic, Filtered,
    /// SourceFieldName and Remark. The other twenty have a second key.
    /// </summary>
    public enum TargetListColumn
    {
        /// <summary>
        /// TargetType is 0, so default(TargetListColumn) selects it.
        /// </summary>
        [LocalizableDescription("TargetListColumn_TargetType", "TargetListColumn_TargetTypeUnit")]
        TargetType,
        [LocalizableDescription("TargetListColumn_Id")]
        Id,
        [LocalizableDescription("TargetListColumn_Name")]
        Name,
        [LocalizableDescription("TargetListColumn_TargetState", "TargetListColumn_TargetStateUnit")]
        TargetState,
        /// <summary>
        /// X, Y, XField, YField, Depth, Easting, Northing and Length all use
        /// TargetListColumn_MeterUnit as their second key, so a change to that one key affects all
        /// eight columns.
        /// </summary>
        [LocalizableDescription("TargetListColumn_X", "TargetListColumn_MeterUnit")]
        X,
        [LocalizableDescription("TargetListColumn_Y", "TargetListColumn_MeterUnit")]
        Y,
        [LocalizableDescription("TargetListColumn_XField", "TargetListColumn_MeterUnit")]
        XField,
        [LocalizableDescription("TargetListColumn_YField", "TargetListColumn_MeterUnit")]
        YField,
        [LocalizableDescription("TargetListColumn_Depth", "TargetListColumn_MeterUnit")]
        Depth,
        /// <summary>
        /// Longitude and Latitude each have their own second key instead of the shared meter key.
        /// </summary>
        [LocalizableDescription("TargetListColumn_Longitude", "TargetListColumn_LongitudeUnit")]
        Longitude,
        [LocalizableDescription("TargetListColumn_Latitude", "TargetListColumn_LatitudeUnit")]
        Latitude,
        [LocalizableDescription("TargetListColumn_Easting", "TargetListColumn_MeterUnit")]
        Easting,
        [LocalizableDescription("TargetListColumn_Northing", "TargetListColumn_MeterUnit")]
        Northing,
        [LocalizableDescription("TargetListColumn_Orientation")]
        Orientation,
        [LocalizableDescription("TargetListColumn_Phi", "TargetListColumn_PhiUnit")]
        Phi,
        [LocalizableDescription("TargetListColumn_Theta", "TargetListColumn_ThetaUnit")]
        Theta,
        [LocalizableDescription("TargetListColumn_MagneticMoment", "TargetListColumn_MagneticMomentUnit")]
        MagneticMoment,
        [LocalizableDescription("TargetListColumn_StandardDeviation", "TargetListColumn_StandardDeviationUnit")]
        StandardDeviation,
        [LocalizableDescription("TargetListColumn_Quality", "TargetListColumn_QualityUnit")]
        Quality,
        [LocalizableDescription("TargetListColumn_ExtremumMagnetometer", "TargetListColumn_ExtremumMagnetometerUnit")]
        ExtremumMagnetometer,
        [LocalizableDescription("TargetListColumn_ExtremumEmi", "TargetListColumn_ExtremumEmiUnit")]
        ExtremumEmi,
        [LocalizableDescription("TargetListColumn_EvaluationBounds", "TargetListColumn_EvaluationBoundsUnit")]
        EvaluationBounds,
        [LocalizableDescription("TargetListColumn_Length", "TargetListColumn_MeterUnit")]
        Length,
        [LocalizableDescription("TargetListColumn_Automatic")]
        Automatic,
        [LocalizableDescription("TargetListColumn_Filtered")]
        Filtered,
        [LocalizableDescription("TargetListColumn_SourceFieldName")]
        SourceFieldName,
        /// <summary>
        /// Remark is last at 26; appending new members after it keeps every existing value.
        /// </summary>
        [LocalizableDescription("TargetListColumn_Remark")]
        Remark,
    }
}
