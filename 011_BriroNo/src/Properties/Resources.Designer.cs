namespace BriroNo.Properties
{
    using System.ComponentModel;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The strings of Resources.resx.
    /// </summary>
    public class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("BriroNo.Properties.Resources", typeof(Resources).Assembly));

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        public static string DashDashed => ResourceManager.GetString("DashDashed", resourceCulture);

        public static string DashDot => ResourceManager.GetString("DashDot", resourceCulture);

        public static string DashDotDot => ResourceManager.GetString("DashDotDot", resourceCulture);

        public static string DashDotted => ResourceManager.GetString("DashDotted", resourceCulture);

        public static string DashSolid => ResourceManager.GetString("DashSolid", resourceCulture);

        public static string EastAbbreviation => ResourceManager.GetString("EastAbbreviation", resourceCulture);

        public static string InvalidData => ResourceManager.GetString("InvalidData", resourceCulture);

        public static string InvalidGeodeticCoordinate => ResourceManager.GetString("InvalidGeodeticCoordinate", resourceCulture);

        public static string NorthAbbreviation => ResourceManager.GetString("NorthAbbreviation", resourceCulture);

        public static string ResizeField => ResourceManager.GetString("ResizeField", resourceCulture);

        public static string RotateElement => ResourceManager.GetString("RotateElement", resourceCulture);

        public static string SouthAbbreviation => ResourceManager.GetString("SouthAbbreviation", resourceCulture);

        public static string UserDefinded => ResourceManager.GetString("UserDefinded", resourceCulture);

        public static string WestAbbreviation => ResourceManager.GetString("WestAbbreviation", resourceCulture);
    }
}
