namespace VevaInterfaces.Properties
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    public class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("VevaInterfaces.Properties.Resources", typeof(Resources).Assembly);
                }

                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        public static string AnnotationType_Arrow => ResourceManager.GetString("AnnotationType_Arrow", resourceCulture);

        public static string AnnotationType_Ellipse => ResourceManager.GetString("AnnotationType_Ellipse", resourceCulture);

        public static string AnnotationType_Placemark => ResourceManager.GetString("AnnotationType_Placemark", resourceCulture);

        public static string AnnotationType_Rectangle => ResourceManager.GetString("AnnotationType_Rectangle", resourceCulture);

        public static string AnnotationType_Text => ResourceManager.GetString("AnnotationType_Text", resourceCulture);

        public static string GeoCoordinateMode_Latitude => ResourceManager.GetString("GeoCoordinateMode_Latitude", resourceCulture);

        public static string GeoCoordinateMode_Longitude => ResourceManager.GetString("GeoCoordinateMode_Longitude", resourceCulture);

        public static string KnownMediaType_Audio => ResourceManager.GetString("KnownMediaType_Audio", resourceCulture);

        public static string KnownMediaType_Image => ResourceManager.GetString("KnownMediaType_Image", resourceCulture);

        public static string KnownMediaType_Invalid => ResourceManager.GetString("KnownMediaType_Invalid", resourceCulture);

        public static string KnownMediaType_Unknown => ResourceManager.GetString("KnownMediaType_Unknown", resourceCulture);

        public static string KnownMediaType_Video => ResourceManager.GetString("KnownMediaType_Video", resourceCulture);

        public static string MapMode_Aerial => ResourceManager.GetString("MapMode_Aerial", resourceCulture);

        public static string MapMode_GeoAdmin_Aerial => ResourceManager.GetString("MapMode_GeoAdmin_Aerial", resourceCulture);

        public static string MapMode_GeoAdmin_TopoMap => ResourceManager.GetString("MapMode_GeoAdmin_TopoMap", resourceCulture);

        public static string MapMode_Kosmosnimki_Aerial => ResourceManager.GetString("MapMode_Kosmosnimki_Aerial", resourceCulture);

        public static string MapMode_AerialWithLabels => ResourceManager.GetString("MapMode_AerialWithLabels", resourceCulture);

        public static string MapMode_None => ResourceManager.GetString("MapMode_None", resourceCulture);

        public static string MapMode_OpenStreetMap => ResourceManager.GetString("MapMode_OpenStreetMap", resourceCulture);

        public static string MapMode_Road => ResourceManager.GetString("MapMode_Road", resourceCulture);

        public static string PlacemarkStyle_Arrow => ResourceManager.GetString("PlacemarkStyle_Arrow", resourceCulture);

        public static string PlacemarkStyle_FilledArrow => ResourceManager.GetString("PlacemarkStyle_FilledArrow", resourceCulture);

        public static string PlacemarkStyle_Line => ResourceManager.GetString("PlacemarkStyle_Line", resourceCulture);

        public static string PlacemarkStyle_Point => ResourceManager.GetString("PlacemarkStyle_Point", resourceCulture);

        public static string TargetListColumn_Automatic => ResourceManager.GetString("TargetListColumn_Automatic", resourceCulture);

        public static string TargetListColumn_Depth => ResourceManager.GetString("TargetListColumn_Depth", resourceCulture);

        public static string TargetListColumn_Easting => ResourceManager.GetString("TargetListColumn_Easting", resourceCulture);

        public static string TargetListColumn_EvaluationBounds => ResourceManager.GetString("TargetListColumn_EvaluationBounds", resourceCulture);

        public static string TargetListColumn_EvaluationBoundsUnit => ResourceManager.GetString("TargetListColumn_EvaluationBoundsUnit", resourceCulture);

        public static string TargetListColumn_ExtremumEmi => ResourceManager.GetString("TargetListColumn_ExtremumEmi", resourceCulture);

        public static string TargetListColumn_ExtremumEmiUnit => ResourceManager.GetString("TargetListColumn_ExtremumEmiUnit", resourceCulture);

        public static string TargetListColumn_ExtremumMagnetometer => ResourceManager.GetString("TargetListColumn_ExtremumMagnetometer", resourceCulture);

        public static string TargetListColumn_ExtremumMagnetometerUnit => ResourceManager.GetString("TargetListColumn_ExtremumMagnetometerUnit", resourceCulture);

        public static string TargetListColumn_Filtered => ResourceManager.GetString("TargetListColumn_Filtered", resourceCulture);

        public static string TargetListColumn_Id => ResourceManager.GetString("TargetListColumn_Id", resourceCulture);

        public static string TargetListColumn_Latitude => ResourceManager.GetString("TargetListColumn_Latitude", resourceCulture);

        public static string TargetListColumn_LatitudeUnit => ResourceManager.GetString("TargetListColumn_LatitudeUnit", resourceCulture);

        public static string TargetListColumn_Length => ResourceManager.GetString("TargetListColumn_Length", resourceCulture);

        public static string TargetListColumn_Longitude => ResourceManager.GetString("TargetListColumn_Longitude", resourceCulture);

        public static string TargetListColumn_LongitudeUnit => ResourceManager.GetString("TargetListColumn_LongitudeUnit", resourceCulture);

        public static string TargetListColumn_MagneticMoment => ResourceManager.GetString("TargetListColumn_MagneticMoment", resourceCulture);

        public static string TargetListColumn_MagneticMomentUnit => ResourceManager.GetString("TargetListColumn_MagneticMomentUnit", resourceCulture);

        public static string TargetListColumn_MeterUnit => ResourceManager.GetString("TargetListColumn_MeterUnit", resourceCulture);

        public static string TargetListColumn_Name => ResourceManager.GetString("TargetListColumn_Name", resourceCulture);

        public static string TargetListColumn_Northing => ResourceManager.GetString("TargetListColumn_Northing", resourceCulture);

        public static string TargetListColumn_Orientation => ResourceManager.GetString("TargetListColumn_Orientation", resourceCulture);

        public static string TargetListColumn_Phi => ResourceManager.GetString("TargetListColumn_Phi", resourceCulture);

        public static string TargetListColumn_PhiUnit => ResourceManager.GetString("TargetListColumn_PhiUnit", resourceCulture);

        public static string TargetListColumn_Quality => ResourceManager.GetString("TargetListColumn_Quality", resourceCulture);

        public static string TargetListColumn_QualityUnit => ResourceManager.GetString("TargetListColumn_QualityUnit", resourceCulture);

        public static string TargetListColumn_Remark => ResourceManager.GetString("TargetListColumn_Remark", resourceCulture);

        public static string TargetListColumn_SourceFieldName => ResourceManager.GetString("TargetListColumn_SourceFieldName", resourceCulture);

        public static string TargetListColumn_StandardDeviation => ResourceManager.GetString("TargetListColumn_StandardDeviation", resourceCulture);

        public static string TargetListColumn_StandardDeviationUnit => ResourceManager.GetString("TargetListColumn_StandardDeviationUnit", resourceCulture);

        public static string TargetListColumn_TargetState => ResourceManager.GetString("TargetListColumn_TargetState", resourceCulture);

        public static string TargetListColumn_TargetStateUnit => ResourceManager.GetString("TargetListColumn_TargetStateUnit", resourceCulture);

        public static string TargetListColumn_TargetType => ResourceManager.GetString("TargetListColumn_TargetType", resourceCulture);

        public static string TargetListColumn_TargetTypeUnit => ResourceManager.GetString("TargetListColumn_TargetTypeUnit", resourceCulture);

        public static string TargetListColumn_Theta => ResourceManager.GetString("TargetListColumn_Theta", resourceCulture);

        public static string TargetListColumn_ThetaUnit => ResourceManager.GetString("TargetListColumn_ThetaUnit", resourceCulture);

        public static string TargetListColumn_X => ResourceManager.GetString("TargetListColumn_X", resourceCulture);

        public static string TargetListColumn_XField => ResourceManager.GetString("TargetListColumn_XField", resourceCulture);

        public static string TargetListColumn_Y => ResourceManager.GetString("TargetListColumn_Y", resourceCulture);

        public static string TargetListColumn_YField => ResourceManager.GetString("TargetListColumn_YField", resourceCulture);

        public static string VevaColorTheme_Dark => ResourceManager.GetString("VevaColorTheme_Dark", resourceCulture);

        public static string VevaColorTheme_Light => ResourceManager.GetString("VevaColorTheme_Light", resourceCulture);

        public static string VevaHatchStyle_BackwardDiagonal => ResourceManager.GetString("VevaHatchStyle_BackwardDiagonal", resourceCulture);

        public static string VevaHatchStyle_DarkDownwardDiagonal => ResourceManager.GetString("VevaHatchStyle_DarkDownwardDiagonal", resourceCulture);

        public static string VevaHatchStyle_DarkUpwardDiagonal => ResourceManager.GetString("VevaHatchStyle_DarkUpwardDiagonal", resourceCulture);

        public static string VevaHatchStyle_DiagonalCross => ResourceManager.GetString("VevaHatchStyle_DiagonalCross", resourceCulture);

        public static string VevaHatchStyle_ForwardDiagonal => ResourceManager.GetString("VevaHatchStyle_ForwardDiagonal", resourceCulture);

        public static string VevaHatchStyle_Horizontal => ResourceManager.GetString("VevaHatchStyle_Horizontal", resourceCulture);

        public static string VevaHatchStyle_LargeGrid => ResourceManager.GetString("VevaHatchStyle_LargeGrid", resourceCulture);

        public static string VevaHatchStyle_None => ResourceManager.GetString("VevaHatchStyle_None", resourceCulture);

        public static string VevaHatchStyle_OutlinedDiamond => ResourceManager.GetString("VevaHatchStyle_OutlinedDiamond", resourceCulture);

        public static string VevaHatchStyle_Vertical => ResourceManager.GetString("VevaHatchStyle_Vertical", resourceCulture);

        public static string WgsCoordinateFormat_Degrees => ResourceManager.GetString("WgsCoordinateFormat_Degrees", resourceCulture);

        public static string WgsCoordinateFormat_DegreesMinutes => ResourceManager.GetString("WgsCoordinateFormat_DegreesMinutes", resourceCulture);

        public static string WgsCoordinateFormat_DegreesMinutesSeconds => ResourceManager.GetString("WgsCoordinateFormat_DegreesMinutesSeconds", resourceCulture);
    }
}
