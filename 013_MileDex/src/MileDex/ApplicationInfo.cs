using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Markup;


namespace MileDex
{
    /// <summary>
    ///     Application/Assembly Information
    /// </summary>
    public static class ApplicationInfo
    {
        #region Fields
        /// <summary>
        /// Each string field here is paired with a flag. The flag, not a null check, marks the
        /// lookup as done, so an empty result is cached too and the reflection lookup runs only
        /// once.
        /// </summary>
        private static string _title;

        private static bool _titleCached;

        private static string _productName;
        private static bool _productNameCached;

        private static string _version;

        private static bool _versionCached;

        private static string _company;

        private static bool _companyCached;

        private static string _copyright;

        private static bool _copyrightCached;

        private static bool _descriptionCached;

        private static string _description;

        #endregion
        #region Properties
        public static string ProductName
        {
            get
            {
                // The result is empty when the entry assembly has no AssemblyProduct attribute or
                // when there is no entry assembly at all; both cases reach here as a null
                // attribute.
                if (!_productNameCached)
                {
                    AssemblyProductAttribute assemblyProduct = GetEntryAssemblyAttribute<AssemblyProductAttribute>();
                    _productName = assemblyProduct != null ? assemblyProduct.Product : string.Empty;
                    _productNameCached = true;
                }
                return _productName;
            }
        }

        /// <summary>
        ///     Gets the actual assembly AssemblyTitle attribute or an empty string if no such attribute is
        ///     defined.
        /// </summary>		
        public static string Title
        {
            get
            {
                if (!_titleCached)
                {
                    AssemblyTitleAttribute assemblyTitle = GetEntryAssemblyAttribute<AssemblyTitleAttribute>();
                    _title = assemblyTitle != null ? assemblyTitle.Title : string.Empty;
                    _titleCached = true;
                }
                return _title;
            }
        }

        /// <summary>
        ///     Gets the actual assembly version or an empty string if no version is defined.
        /// </summary>
        public static string Version
        {
            get
            {
                if (!_versionCached)
                {
                    Assembly entryAssembly = Assembly.GetEntryAssembly();
                    _version = entryAssembly != null ? Assembly.GetEntryAssembly().GetName().Version.ToString() : string.Empty;
                    _versionCached = true;
                }
                return _version;
            }
        }

        /// <summary>
        ///     Gets the actual assembly AssemblyCompany attribute or an empty string if no such attribute is
        ///     defined.
        /// </summary>
        public static string Company
        {
            get
            {
                if (!_companyCached)
                {
                    AssemblyCompanyAttribute assemblyCompany = GetEntryAssemblyAttribute<AssemblyCompanyAttribute>();
                    _company = assemblyCompany != null ? assemblyCompany.Company : string.Empty;
                    _companyCached = true;
                }
                return _company;
            }
        }

        /// <summary>
        ///     Gets the actual assembly AssemblyCopyright attribute or an empty string if no such attribute
        ///     is defined.
        /// </summary>
        public static string Copyright
        {
            get
            {
                if (!_copyrightCached)
                {
                    AssemblyCopyrightAttribute assemblyCopyright = GetEntryAssemblyAttribute<AssemblyCopyrightAttribute>();
                    _copyright = assemblyCopyright != null ? assemblyCopyright.Copyright : string.Empty;
                    _copyrightCached = true;
                }
                return _copyright;
            }
        }

        /// <summary>
        ///     Gets the actual assembly AssemblyDescription attribute or an empty string if no such attribute
        ///     is defined.
        /// </summary>
        /// 
        public static string Description
        {
            get
            {
                if (!_descriptionCached)
                {
                    // This reads the attribute directly instead of through
                    // GetEntryAssemblyAttribute, so a missing entry assembly gives an empty string
                    // without a logged warning.
                    Assembly assembly = Assembly.GetEntryAssembly();
                    if (assembly != null)
                    {
                        AssemblyDescriptionAttribute assemblyDescription = (AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyDescriptionAttribute));
                        _description = assemblyDescription != null ? assemblyDescription.Description : string.Empty;
                    }
                    else
                    {
                        _description = "";
                    }

                    _descriptionCached = true;
                }
                return _description;
            }
        }

        /// <summary>
        ///     The '%APPDATA%\company\productName' path for windows.
        /// </summary>
        private static string _applicationDataPath;

        private static bool _applicationDataPathCached;
        /// <summary>
        /// The '%APPDATA%\company\productName' path in windows
        /// </summary>
        public static string ApplicationDataPath
        {
            get
            {
                if ( !_applicationDataPathCached )
                {
                    // The path is joined with literal backslashes, so here it ends in a separator
                    // and the subfolder getters can append a name directly. With an empty Company
                    // it holds two adjacent separators, for example "<AppData>\\MileDex\" before
                    // the cleanup below.
                    _applicationDataPath = Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ) + @"\" + Company + @"\" + ProductName + @"\";

                    foreach ( char invalidPathChar in Path.GetInvalidPathChars() )
                    {
                        // Each invalid path character becomes a space, which RemoveSpaces drops.
                        _applicationDataPath = _applicationDataPath.Replace( invalidPathChar, ' ' );
                    }

                    // +2013-10-08 Folder With Spaces
                    _applicationDataPath = _applicationDataPath.RemoveSpaces();

                    // CreateDirectory also creates any missing parent folders. If it throws, the
                    // exception leaves this getter before the flag is set, so the next read tries
                    // again.
                    if ( !Directory.Exists( _applicationDataPath ) )
                    {
                        Directory.CreateDirectory( _applicationDataPath );
                    }

                    // The flag is set only after the folder exists, so later reads return the
                    // stored path without touching the file system.
                    _applicationDataPathCached = true;
                }
                return _applicationDataPath;
            }
        }

        /// <summary>
        ///     The ApplicationData\Resources path - ensures ApplicationDataPath is set first
        /// </summary>
        private static string _applicationResourcesPath;

        private static bool _applicationResourcesPathCached;
        public static string ApplicationResourcesPath
        {
            get
            {
                // Reading ApplicationDataPath fills the backing field and creates the base folder.
                // After that the field is used directly, so the subfolder is built on the same
                // cleaned path that ApplicationDataPath returned.
                if ( string.IsNullOrEmpty( _applicationDataPath ) )
                    _applicationDataPath = ApplicationDataPath;

                if ( !_applicationResourcesPathCached )
                {
                    // A base path of "<AppData>\Co\Prod\" gives "<AppData>\Co\Prod\Resources\",
                    // keeping the trailing separator like the base path.
                    _applicationResourcesPath = _applicationDataPath + "Resources" + @"\";
                    if ( !Directory.Exists( _applicationResourcesPath ) )
                    {
                        Directory.CreateDirectory( _applicationResourcesPath );
                    }
                    _applicationResourcesPathCached = true;
                }
                return _applicationResourcesPath;
            }
        }

        /// <summary>
        /// ApplicationData\Templates path - ensures ApplicationDataPath is set first
        /// </summary>
        private static string _applicationTemplatesPath;

        private static bool _applicationTemplatesPathCached;

        /// <summary>
        /// This follows the same steps as ApplicationResourcesPath, ensuring the base path and then
        /// creating and caching the subfolder; only the folder name differs.
        /// </summary>
        public static string ApplicationTemplatesPath
        {
            get
            {
                if ( string.IsNullOrEmpty( _applicationDataPath ) )
                    _applicationDataPath = ApplicationDataPath;

                if ( !_applicationTemplatesPathCached )
                {
                    _applicationTemplatesPath = _applicationDataPath + "Templates" + @"\";
                    if ( !Directory.Exists( _applicationTemplatesPath ) )
                    {
                        Directory.CreateDirectory( _applicationTemplatesPath );
                    }
                    _applicationTemplatesPathCached = true;
                }
                return _applicationTemplatesPath;
            }
        }


        /// <summary>
        /// ApplicationData\Documents path - ensures ApplicationDataPath is set first
        /// </summary>
        private static string _applicationDocumentsPath;

        private static bool _applicationDocumentsPathCached;

        /// <summary>
        /// This follows the same steps as ApplicationResourcesPath, with "Documents" as the
        /// subfolder name.
        /// </summary>
        public static string ApplicationDocumentsPath
        {
            get
            {
                if ( string.IsNullOrEmpty( _applicationDataPath ) )
                    _applicationDataPath = ApplicationDataPath;

                if ( !_applicationDocumentsPathCached )
                {
                    _applicationDocumentsPath = _applicationDataPath + "Documents" + @"\";
                    if ( !Directory.Exists( _applicationDocumentsPath ) )
                    {
                        Directory.CreateDirectory( _applicationDocumentsPath );
                    }
                    _applicationDocumentsPathCached = true;
                }
                return _applicationDocumentsPath;
            }
        }

        #endregion
        #region Methods
        /// <summary>
        /// Warning: Ensure the EntryAssembly is the one of interest.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        private static T GetEntryAssemblyAttribute<T>() where T : Attribute
        {
            Attribute attr = null;
            // Assembly.GetEntryAssembly returns null when a managed assembly was loaded from an
            // unmanaged application. In that case the warning is logged and null is returned.
            Assembly assembly = Assembly.GetEntryAssembly();
            if (assembly != null)
            {
                attr = Attribute.GetCustomAttribute(assembly, typeof (T));
            }
            else
            {
                Logger.WriteWarning($"Requested assembly attribute <{typeof(T)}> not found (->null)");
            }
            // The as cast gives null when the attribute is absent, and no warning is logged for
            // that case. Callers treat both nulls the same and fall back to an empty string.
            return attr as T;
        }
        #endregion
    }

    //REF: http://stackoverflow.com/a/1950490
    /// <summary>
    /// Custom Localize Description Attribute class
    /// </summary>
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private readonly string _resourceKey;
        private readonly System.Resources.ResourceManager _resource;

        public LocalizedDescriptionAttribute( string resourceKey, Type resourceType )
        {
            // ResourceManager(Type) finds resources named after the type's full name in that
            // type's assembly. The lookup itself runs on each Description read, so it uses the
            // current UI culture at that moment.
            _resource = new System.Resources.ResourceManager(resourceType);
            _resourceKey = resourceKey;
        }

        public override string Description
        {
            get
            {
                string displayName = _resource.GetString(_resourceKey);

                // Both a missing key, for which GetString returns null, and an empty value show
                // the key in double brackets. For example, key "Distance" becomes "[[Distance]]".
                return string.IsNullOrEmpty(displayName) ? $"[[{_resourceKey}]]" : displayName;
            }
        }
    }


    //REF: http://stackoverflow.com/a/2484227
    [ValueConversion(typeof(Enum), typeof(String))]
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    public class LocalizedEnumDescriptionExtension : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// ProvideValue hands out this one shared instance, so every XAML use of the extension gets
        /// the same converter. It holds no per-use state.
        /// </summary>
        private static readonly LocalizedEnumDescriptionExtension Converter = new LocalizedEnumDescriptionExtension();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Enum myEnum = value as Enum;
            if (myEnum == null) return null;
            // Without a parameter the description is returned unchanged; a true toUpper does not
            // change the letter case. A parameter of false, as a bool or the string "False",
            // lowers the text with ToLower under the current culture. A string that is neither
            // true nor false makes ToBoolean throw FormatException.
            bool toUpper = true;
            if (parameter != null)
                toUpper = System.Convert.ToBoolean(parameter, System.Globalization.CultureInfo.InvariantCulture);
            var converted = myEnum.GetLocalizedEnumDescription();
            if (toUpper == false)
                return converted.ToLower();
            return converted;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Every input gives null, so the conversion only works from the enum toward the
            // target.
            return null;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Converter;
        }
        
    }


}
