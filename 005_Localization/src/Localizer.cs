namespace Localization
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows;

    using Microsoft.Win32;

    #endregion Using Directives

    /// <summary>
    /// this is the Localizer for String texts that use the Underscore for translation
    /// Use it in XAML like:
    /// Text="_Hello World$" for 'Hello World'/'Hallo Welt'
    /// </summary>
    public class Localizer
    {
        #region Constants and Fields
        private const bool DontUpdateLastAccessed = false;

        public static readonly DependencyProperty DesignLanguageProperty = DependencyProperty.RegisterAttached(
            "DesignLanguage",
            typeof(string),
            typeof(Localizer),
            new PropertyMetadata((o, e) => { LocalizerCore.DesignLanguage = e.NewValue as string ?? "en"; }));

        public static readonly DependencyProperty DesignPathProperty = DependencyProperty.RegisterAttached(
            "DesignPath",
            typeof(string),
            typeof(Localizer),
            new PropertyMetadata((o, e) => { LocalizerCore.DesignPath = e.NewValue as string; }));

        private static bool _isUpdateEnabled = true;

        #endregion Constants and Fields

        #region Constructors and Destructors

        static Localizer()
        {
            Instance = new Localizer();
            // Keep dictionaries 'as reloaded' and don't update database during regular program runtime
            LocalizerCore.Instance.DontUpdateLastAccessed = DontUpdateLastAccessed;
            // Reading the default metadata of IsInDesignModeProperty needs no element instance,
            // which a static constructor does not have; the WPF designer host sets that default to
            // true, and it stays false at runtime.
            LocalizerCore.IsInDesignMode = (bool)DependencyPropertyDescriptor.FromProperty(DesignerProperties.IsInDesignModeProperty, typeof(FrameworkElement)).Metadata.DefaultValue;
        }

        private Localizer()
        {
            // Instance lives as long as the process, so this subscription is never removed. Core
            // language changes are re-raised through the static LanguageChanged event.
            LocalizerCore.Instance.LanguageChanged += InstanceOnLanguageChanged;
        }

        #endregion Constructors and Destructors

        #region Public Events
        public static event EventHandler LanguageChanged;
        #endregion Public Events

        #region Public Properties

        public static Localizer Instance { get; }

        #endregion Public Properties

        #region Public Methods and Operators

        public static string GetDesignLanguage(DependencyObject obj)
        {
            return (string)obj.GetValue(DesignLanguageProperty);
        }

        public static void SetDesignLanguage(DependencyObject obj, string value)
        {
            obj.SetValue(DesignLanguageProperty, value);
        }

        public static string GetDesignPath(DependencyObject obj)
        {
            return (string)obj.GetValue(DesignPathProperty);
        }

        public static void SetDesignPath(DependencyObject obj, string value)
        {
            obj.SetValue(DesignPathProperty, value);
        }

        public static bool IsUpdateEnabled
        {
            // Reads come from the local copy. The setter also pushes the value to LocalizerCore so
            // that both stay in step.
            private get { return _isUpdateEnabled; }
            set
            {
                _isUpdateEnabled = value;
                LocalizerCore.IsUpdateEnabled = value;
            }
        }

        public static CultureInfo SelectedCulture
        {
            get { return LocalizerCore.SelectedCulture; }
            set { LocalizerCore.SelectedCulture = value; }
        }
        private static LocalizerCore.SourceMode Mode
        {
            get { return LocalizerCore.Mode; }
            set { LocalizerCore.Mode = value; }
        }

        public static List<CultureInfo> RegisteredCultures
        {
            get { return LocalizerCore.RegisteredCultures; }
        }

        /// <summary>
        /// initialize the table for current database in specified source mode
        /// expected tags: *** reload tag (force copy<->build step) *** + <source> <file> <language> ...
        /// For mode specific see the implementations
        /// </summary>
        /// <param name="sourceMode"></param>
        /// <param name="resourceFilePath"></param>
        /// <param name="cultureNames">string array with CultureNames like "en-US" as first element the one which is 'default'</param>
        public static bool Initialize(LocalizerCore.SourceMode sourceMode, string resourceFilePath, string[] cultureNames = null)
        {
            Logger.WriteInfo($"Initializing Localizer for {sourceMode}, {resourceFilePath}");
            var result = LocalizerCore.Initialize(sourceMode, resourceFilePath, cultureNames);
            if (result)
            {
                // add event handler to save upon exit
                Application.Current.Exit += SaveXmlOnApplicationExit;
            }
            return result;
        }

        private void InstanceOnLanguageChanged(object sender, EventArgs eventArgs)
        {
            // Subscribers receive Instance as sender, not the core object.
            LanguageChanged?.Invoke(this, EventArgs.Empty);
        }

        private static void SaveXmlOnApplicationExit(object sender, ExitEventArgs e)
        {
            // The handler detaches itself before saving.
            Application.Current.Exit -= SaveXmlOnApplicationExit;
            // eventually save XML to database on exit, to save original texts which are fallback on not translated anguages
            if (LocalizerCore.Mode == LocalizerCore.SourceMode.XmlFile)
            {
                SaveXml();
            }
        }
        /// <summary>
        /// true if key<->culture has a value
        /// </summary>
        /// <param name="key"></param>
        /// <param name="culture">null use DefaultCulture</param>
        /// <returns></returns>
        public static bool HasValue(string key, CultureInfo culture = null)
        {
            return LocalizerCore.HasValue(key, culture);
        }


        /// <summary>
        /// Set the value for a specific key, the default is the original text.
        /// You can specify the source of the translation
        /// </summary>
        public static void SetValue(
            string key,
            CultureInfo localizedCulture = null,
            string localizedText = null,
            string hint = null,
            string origin = null,
            bool ignoreTimeStamp = true
        )
        {
            LocalizerCore.SetValue(key, localizedCulture, localizedText, hint, origin, ignoreTimeStamp);
        }

        public static string GetTitle(string key,
            CultureInfo targetCulture = null,
            bool ignoreTimeStamp = false,
            bool? hyphenate = null,
            string hint = null,
            bool keepHyphens = false)
        {
            // Same lookup as GetText with isTitle forced to true.
            return LocalizerCore.GetText(key, targetCulture, ignoreTimeStamp, hyphenate, true, hint, keepHyphens);
        }

        /// <summary>
        /// returns the translation for current Culture.
        /// You never will get back null at least you got back the original string
        /// </summary>
        /// <param name="key"></param>
        /// <param name="targetCulture"></param>
        /// <param name="ignoreTimeStamp">set to true if you won't to get a new value after xml export of the same value </param>
        /// <param name="hyphenate"></param>
        /// <param name="isTitle"></param>
        /// <param name="hint"></param>
        /// <param name="keepHyphens">useful for hyphenated names, falks names , bird names ... may lead to un-reverseable inconsistency as hyphenate handling can not by 1to1 reversed </param>
        /// <returns></returns>
        public static string GetText(
            string key,
            CultureInfo targetCulture = null,
            bool ignoreTimeStamp = false,
            bool? hyphenate = null,
            bool? isTitle = null,
            string hint = null,
            bool keepHyphens = false)
        {
            return LocalizerCore.GetText(key, targetCulture, ignoreTimeStamp, hyphenate, isTitle, hint, keepHyphens);
        }

        public static Dictionary<T, string> GetLocalizedEnumDescriptions<T>(bool asTitle = false) where T : struct
        {
            return LocalizerCore.GetLocalizedEnumDescriptions<T>(asTitle);
        }

        #endregion Public Methods and Operators

        #region Methods

        /// <summary>
        /// exports all translations and originals for current culture without the other culture translations
        /// </summary>
        public static void ExportXML()
        {
            var culture = LocalizerCore.SelectedCulture.Name;
            var dlg = new SaveFileDialog
                      {
                          FileName = $"localize_{culture}.xml",
                          Title = $"Export localized XML for '{culture.ToUpper()}'",
                          Filter = "All file types (*.*)|*.*|XML files (*.xml)|*.xml",
                          FilterIndex = 2
                      };
            bool? result = dlg.ShowDialog();
            if (result == true)
            {
                var path = dlg.FileName;
                if (File.Exists(path))
                {
                    if (MessageBox.Show("Existing file will be overwritten!", "Localizer",
                            MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                        return;
                    // The file is deleted only after OK, and Cancel leaves it untouched.
                    File.Delete(path);
                }

                // create a 'CloneItem' holding only the current culture
                var dict = new SerializableDictionary<string, LocalizerCore.LocalizationItem>();
                // The export goes through SaveXml, so it writes nothing when IsUpdateEnabled is
                // false or the store is not initialized, even with an explicit path.
                foreach (KeyValuePair<string, LocalizerCore.LocalizationItem> pair in LocalizerCore.LocalizationItems)
                {
                    var key = pair.Key;
                    var item = pair.Value;

                    // don't clone all texts of item, but only of current culture
                    var translation = item.CultureTexts.ContainsKey(culture) ? item.CultureTexts[culture] : string.Empty;
                    // The item is cloned before Clear so that the texts of other cultures in the
                    // live store are left intact.
                    var cloneItem = new LocalizerCore.LocalizationItem(item);
                    cloneItem.CultureTexts.Clear();
                    cloneItem.CultureTexts.Add(culture, translation);

                    dict.Add(key, cloneItem);
                }
                // ... end of clone

                SaveXml(path, dict);
                MessageBox.Show($"File '{path}'was successfully exported in '{culture.ToUpper()}'.", "XML Export");
            }
        }

        /// <summary>
        /// imports the translations for the culture stored in this XML file, existing translations will be overwritten, 
        /// </summary>
        public static void ImportXML()
        {
            var dlg = new OpenFileDialog
                      {
                          Title = "Import and merge localized XML",
                          Filter = "All file types (*.*)|*.*|XML files (*.xml)|*.xml",
                          FilterIndex = 2
                      };
            bool? result = dlg.ShowDialog();
            if (result == true)
            {
                var path = dlg.FileName;

                var dict = new SerializableDictionary<string, LocalizerCore.LocalizationItem>();

                var updatedTranslations = 0;
                var emptyTranslations = 0;
                var culture = string.Empty;
                // A missing file counts as loaded, leaving dict empty, so the message reports 0
                // items and a blank culture. A parse failure skips the merge but the message is
                // still shown.
                if (LoadFromFile(dict, path))
                {
                    foreach (KeyValuePair<string, LocalizerCore.LocalizationItem> pair in dict)
                    {
                        var key = pair.Key;
                        var item = pair.Value;

                        if (culture == string.Empty)
                        {
                            // The culture is taken from the first culture key of the first item,
                            // and every later item is read with that same key. An item without it
                            // throws KeyNotFoundException at the next line, and an item with no
                            // culture texts throws here.
                            culture = item.CultureTexts.Keys.First();
                        }
                        var translation = item.CultureTexts[culture];
                        // Only texts that differ from the stored value are written and counted, so
                        // importing the same file twice reports 0 updated the second time. An
                        // empty translation is still written and counted as empty.
                        if (LocalizerCore.GetText(key, new CultureInfo(culture), true) != translation)
                        {
                            LocalizerCore.SetValue(key, new CultureInfo(culture), translation, null, null, true);
                            if (String.IsNullOrEmpty(translation))
                                emptyTranslations++;
                            else
                                updatedTranslations++;
                        }
                    }
                }
                MessageBox.Show($"Imported file was for '{culture.ToUpper()}' and contained {dict.Keys.Count} items. {updatedTranslations} texts updated, {emptyTranslations} translations are empty.", "XML Import");
            }
        }

        private static bool LoadFromFile(SerializableDictionary<string, LocalizerCore.LocalizationItem> dict, string path = null)
        {
            // A null or empty path falls back to the shared store file. A missing file only logs a
            // warning and returns true, and only a read or parse error returns false.
            if (String.IsNullOrEmpty(path))
                path = LocalizerCore.ResourceFilePath;
            if (File.Exists(path))
            {
                Logger.WriteVerbose($"Deserialize dictionary from file '{path}'");
                var sw = Stopwatch.StartNew();

                try
                {
                    var settings = new System.Xml.XmlReaderSettings
                                   {
                                       IgnoreWhitespace = true,
                                   };
                    using (var reader = System.Xml.XmlReader.Create(path, settings))
                    {
                        // ReadXml adds to whatever dict already holds, and the callers pass a new
                        // dictionary.
                        dict.ReadXml(reader);
                    }
                    Logger.WriteVerbose($"Localization data successfully loaded ({sw.ElapsedMilliseconds}ms)");
                }
                catch (Exception ex)
                {
                    Logger.WriteError($"Exception: '{path}' load failed - NEED TO DELETE OR CHECK\n{ex.Message}");
                    return false;
                }
            }
            else
            {
                Logger.WriteWarning($"File '{path}' does not exist!");
            }
            return true;
        }
        /// <summary>
        /// Serializes all Localization Items to the XML data file used to store the translations
        /// </summary>
        /// <param name="path"></param>
        /// <param name="dict"></param>
        public static void SaveXml(string path = null, SerializableDictionary<string, LocalizerCore.LocalizationItem> dict = null)
        {
            // This check comes before the path and dict defaults, so it also blocks exports to an
            // explicit path.
            if (!IsUpdateEnabled)
            {
                Logger.WriteWarning("Localizer XML serialization disabled to reduce subsequent repository code updates during development");
                return;
            }

            if (String.IsNullOrEmpty(path))
                path = LocalizerCore.ResourceFilePath;

            if (dict == null)
                dict = LocalizerCore.LocalizationItems;

            // This runs after the defaults, so a null path together with an empty ResourceFilePath
            // ends up here rather than in XmlWriter.Create.
            if (!LocalizerCore.IsInitialized || string.IsNullOrEmpty(path))
            {
                Logger.WriteError("Can't save - Localizer was not initialized - check Initialize result");
                return;
            }
            var sw = Stopwatch.StartNew();
            // Write failures are logged and never thrown, so callers cannot tell whether the file
            // was written.
            try
            {
                var settings = new System.Xml.XmlWriterSettings { Indent = true };
                using (var writer = System.Xml.XmlWriter.Create(path, settings))
                {
                    writer.WriteComment("Localizer Data Repository");
                    dict.WriteXml(writer);
                }

                Logger.WriteInfo($"{dict.Keys.Count} item keys saved in '{path}' ({sw.ElapsedMilliseconds:N0}ms)");
            }
            catch (Exception ex)
            {
                Logger.WriteError($"SaveXml({path}) failed! CHECK DATABASE AND PERHAPS USE BACKUP\n{ex.Message}");
            }
        }
        #endregion Methods
    }
}
