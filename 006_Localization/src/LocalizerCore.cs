/*
 * Keeps a process-wide store of localization entries. Each entry is keyed by its source text and
 * holds per-culture translations, a hint, an origin and a last-access time. Initialize must run
 * first: it loads the store from an XML file or an embedded resource, registers cultures from the
 * caller and from the loaded translations, and makes the first one both the default and the
 * selected culture. GetText removes decoration from a key (ignored leading and trailing
 * characters, plus an optional "#...#" alternate-meaning prefix), looks up the target culture's
 * text, puts the decoration back and applies title case and hyphen rules. In XML mode SetValue
 * records missing keys and SaveXml writes the store back. In design mode, lookups use a separate
 * dictionary loaded from DesignPath and the design culture.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml;

namespace Localization {
  public class LocalizerCore {
    /// <summary>
    /// Chooses where Initialize reads the store. XmlFile reads from disk and can be written back.
    /// Resource reads an embedded manifest resource, and SetValue ignores every update in that
    /// mode.
    /// </summary>
    public enum SourceMode {
      XmlFile,
      Resource
    };

    /// <summary>
    /// One store entry. CultureTexts maps a culture's Name, such as "de-DE", to the translated text
    /// for that key.
    /// </summary>
    public class LocalizationItem {
      private string _hint;

      public SerializableDictionary<string, string> CultureTexts { get; set; }

      /// <summary>
      /// Hints merge rather than replace. A null or empty value, or the first hint, is assigned
      /// directly. A later hint is appended on a new line unless the current hint already contains
      /// it as a substring: "A" then "B" gives "A\nB", and setting "A" again leaves it unchanged.
      /// </summary>
      public string Hint {
        get => _hint;
        set {
          if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(_hint)) {
            _hint = value;
          } else {
            if (!_hint.Contains(value)) {
              _hint = _hint + Environment.NewLine + value;
            }
          }
        }
      }

      public DateTime LastAccessed { get; set; }
      public string Origin { get; set; }

      public LocalizationItem() {
        CultureTexts = new SerializableDictionary<string, string>();
      }

      /// <summary>
      /// Copies the pairs into this item's own new dictionary, so adding or removing translations
      /// on the copy leaves the source dictionary as it is. Hint goes through the setter, but _hint
      /// is still empty here, so it is taken as is.
      /// </summary>
      public LocalizationItem(LocalizationItem sourceItem) : this() {
        Hint = sourceItem.Hint;
        Origin = sourceItem.Origin;
        LastAccessed = sourceItem.LastAccessed;

        foreach (KeyValuePair<string, string> pair in sourceItem.CultureTexts) {
          CultureTexts.Add(pair.Key, pair.Value);
        }
      }

      /// <summary>
      /// Returns true only when a text for the culture's Name existed and was removed.
      /// </summary>
      public bool ClearTranslation(CultureInfo culture) {
        bool removedSomething = false;

        string cultureName = culture.Name;

        if (CultureTexts.Keys.Contains(cultureName)) {
          CultureTexts.Remove(cultureName);
          removedSomething = true;
        }

        return removedSomething;
      }

      /// <summary>
      /// A null culture means SelectedCulture. The text must match exactly, while an empty hint or
      /// origin counts as "don't care". The hint is compared with the whole merged hint, so a hint
      /// that was merged in as a later line compares unequal.
      /// </summary>
      public bool ArePropertiesEqualTo(CultureInfo localizedCulture, string localizedText, string hint,
                                       string origin) {
        if (localizedCulture == null) {
          localizedCulture = SelectedCulture;
        }

        if (!CultureTexts.TryGetValue(localizedCulture.Name, out string oldText)) {
          return false;
        }

        if (oldText != localizedText) {
          return false;
        }

        if (!string.IsNullOrEmpty(hint)) {
          if (hint != _hint) {
            return false;
          }
        }

        if (!string.IsNullOrEmpty(origin)) {
          if (origin != Origin) {
            return false;
          }
        }

        return true;
      }
    }

    /// <summary>
    /// Characters that FindPrefix strips from the start of keys and texts. Unlike the end set, it
    /// includes '_' and excludes '²' and '³'.
    /// </summary>
    public const string IgnoredFirstCharacters = " _:.;,!?=-+/*[]~";
    /// <summary>
    /// Characters that FindPostFix strips from the end, so units such as "m²" lose their trailing
    /// exponent from the key.
    /// </summary>
    public const string IgnoredLastCharacters = " :.;,!?=²³-+/*[]~";
    /// <summary>
    /// Initialize makes sure this entry exists. AddUniqueCulture writes a placeholder text into it
    /// for each new culture, so every registered culture appears in at least one entry's
    /// CultureTexts when the store is saved.
    /// </summary>
    public const string DummyKey = "LocalizerSH";

    /// <summary>
    /// Set only at the end of a successful Initialize (and briefly inside InitXmlMode around
    /// SaveXml); Reset clears it.
    /// </summary>
    private static bool _isInitialized;

    /// <summary>
    /// Words that English title case turns back to lowercase. They are capitalized because
    /// CapitalizeLocalized compares them with each word after raising that word's first letter, and
    /// the comparison is case-sensitive.
    /// </summary>
    private static readonly List<string> EnglishArticlesAndPrepositions = new List<string> {
      "A",
      "An",
      "And",
      "Any",
      "As",
      "At",
      "But",
      "By",
      "Down",
      "For",
      "From",
      "If",
      "In",
      "Into",
      "It",
      "Near",
      "Nor",
      "Of",
      "Off",
      "On",
      "Once",
      "Onto",
      "Or",
      "Over",
      "Past",
      "So",
      "Some",
      "Than",
      "That",
      "The",
      "Till",
      "To",
      "Up",
      "Upon",
      "When",
      "With",
      "Yet"
    };

    /// <summary>
    /// All state is static. The instance serves only as the owner and sender of LanguageChanged.
    /// </summary>
    public static LocalizerCore Instance { get; } = new LocalizerCore();

    public static bool IsInitialized => _isInitialized;

    public bool DontUpdateLastAccessed { private get; set; }

    public static SourceMode Mode { get; set; }
    public static List<CultureInfo> RegisteredCultures { get; private set; }
    /// <summary>
    /// Texts for this culture are not looked up: GetText returns the key text itself. Reset sets it
    /// to null until Initialize succeeds.
    /// </summary>
    public static CultureInfo DefaultCulture { get; private set; } = CultureInfo.InvariantCulture;
    /// <summary>
    /// Keys are undecorated source texts, optionally preceded by an alternate-meaning prefix such
    /// as "#2#".
    /// </summary>
    public static SerializableDictionary<string, LocalizationItem> LocalizationItems { get; private set; }

    /// <summary>
    /// Raised when the selected culture really changes, when DesignLanguage is set, and when
    /// DesignPath is set to a file that does not exist.
    /// </summary>
    public event EventHandler LanguageChanged;

    /// <summary>
    /// Setting a path that exists loads it into the design dictionary without raising
    /// LanguageChanged. A path that does not exist raises the event and leaves the earlier design
    /// dictionary in place. If the read fails, the dictionary becomes null, and design-mode GetText
    /// then returns the undecorated key.
    /// </summary>
    public static string DesignPath {
      get => _designFilePath;
      set {
        _designFilePath = value;

        if (string.IsNullOrEmpty(_designFilePath)) {
          Logger.WriteError("Need to provide a valid Localizer.DesignPath or reload XAML to update Localizer!)",
                            "Design-Time Localization Error");
        } else {
          if (File.Exists(_designFilePath)) {
            _designLocalizationItems = new SerializableDictionary<string, LocalizationItem>();

            try {
              var settings = new XmlReaderSettings { IgnoreWhitespace = true };
              // The using declaration disposes the reader at the end of the try block, before the
              // catch runs.
              using var reader = XmlReader.Create(_designFilePath, settings);
              _designLocalizationItems.ReadXml(reader);
            }
            catch (Exception ex) {
              _designLocalizationItems.Clear();
              _designLocalizationItems = null;
              Logger.WriteWarning(ex.ToString());
            }
          } else {
            Instance.NotifyLanguageChanged();
          }
        }
      }
    }

    /// <summary>
    /// An unknown culture name makes the CultureInfo constructor throw, and the event is then not
    /// raised.
    /// </summary>
    public static string DesignLanguage {
      get => _designCulture?.Name ?? CultureInfo.InvariantCulture.Name;
      set {
        _designCulture = new CultureInfo(value);
        Instance.NotifyLanguageChanged();
      }
    }

    private static CultureInfo _designCulture;

    private static string _designFilePath;
    private static SerializableDictionary<string, LocalizationItem> _designLocalizationItems;

    /// <summary>
    /// InitXmlMode may redirect this to the executable folder. LoadFromFile, SaveXml and Backup use
    /// it whenever they are given no path.
    /// </summary>
    public static string ResourceFilePath = string.Empty;

    private static bool _isInDesignMode;
    private static bool _isUpdateEnabled = true;
    private static CultureInfo _selectedCulture = CultureInfo.InvariantCulture;

    public static bool IsInDesignMode {
      get => _isInDesignMode;
      set {
        _isInDesignMode = value;
        Console.WriteLine($"Design mode: {_isInDesignMode}");
      }
    }

    /// <summary>
    /// When false, GetText stops recording missing keys, SetValue returns at once and SaveXml
    /// writes nothing.
    /// </summary>
    public static bool IsUpdateEnabled {
      private get => _isUpdateEnabled;
      set {
        _isUpdateEnabled = value;
        Logger.WriteInfo("Localization update " + (_isUpdateEnabled ? "enabled" : "disabled"));
      }
    }

    private void NotifyLanguageChanged() { LanguageChanged?.Invoke(this, EventArgs.Empty); }

    /// <summary>
    /// Before Initialize the value is ignored. Afterwards the thread UI cultures are set on every
    /// assignment, but LanguageChanged fires only when the value differs from the current
    /// selection.
    /// </summary>
    public static CultureInfo SelectedCulture {
      get => _selectedCulture;
      set {
        if (!_isInitialized) {
          Logger.WriteError("Localizer is not initialized - check Initialize result");
          return;
        }

        CultureInfo.DefaultThreadCurrentUICulture = value;
        Thread.CurrentThread.CurrentUICulture = value;
        if (!_selectedCulture.Equals(value)) {
          Logger.WriteInfo($"Setting '{value}' as new selected UI culture");
          _selectedCulture = value;
          Instance.NotifyLanguageChanged();
        }
      }
    }

    /// <summary>
    /// Clears the existing dictionary in place instead of replacing it, so holders of
    /// LocalizationItems keep the same instance. Design-mode state is not touched. Afterwards
    /// SelectedCulture and DefaultCulture read null.
    /// </summary>
    public static void Reset() {
      Logger.WriteVerbose("Resetting localization system");

      if (LocalizationItems != null) {
        LocalizationItems.Clear();
      } else {
        LocalizationItems = new SerializableDictionary<string, LocalizationItem>();
      }

      RegisteredCultures = null;
      DefaultCulture = null;
      _selectedCulture = null;
      _isInitialized = false;
    }

    /// <summary>
    /// On any false return _isInitialized stays false. A second call is refused until Reset, and
    /// Mode is set before Reset runs.
    /// </summary>
    public static bool Initialize(SourceMode sourceMode, string resourceFilePath, string[] cultureNames) {
      if (_isInitialized) {
        Logger.WriteWarning("Localizer was already previously initialized - call Reset() first");
        return false;
      }

      if (string.IsNullOrWhiteSpace(resourceFilePath)) {
        Logger.WriteError("Missing or empty resource file path during initialization!");
        return false;
      }

      Mode = sourceMode;

      Reset();

      // STEP: read localization dictionary

      if (sourceMode == SourceMode.XmlFile) {
        // XML mode reports no failure here; a file that cannot be read leaves an empty store and
        // initialization goes on.
        InitXmlMode(resourceFilePath);
      } else if(sourceMode == SourceMode.Resource) {
        if (!InitResourceMode(resourceFilePath)) { return false; }
      }
      
      Logger.WriteVerbose("LocalizationItems read: {0}", LocalizationItems.Count);

      // STEP: provided cultures added by caller
      if (!InitUserProvidedCultures(cultureNames)) {
        // Cultures registered before the invalid name stay in RegisteredCultures until the next
        // Reset.
        return false;
      }

      // STEP: gather cultures from CultureTexts-sources in LocalizationItems
      var localizedCultureNames = new List<string>();
      // Cultures found in stored translations are added after the caller's, so the caller's first
      // culture becomes the default. Only when the caller supplies none does the first culture met
      // in the store win.
      foreach (KeyValuePair<string, LocalizationItem> pair in LocalizationItems) {
        foreach (KeyValuePair<string, string> cultureText in pair.Value.CultureTexts) {
          // adds only if currently not in the list
          string cultureName = cultureText.Key;
          localizedCultureNames.AddUnique(cultureName);
        }
      }

      foreach (string cultureString in localizedCultureNames) {
        // An unknown culture name stored in the data throws CultureNotFoundException out of
        // Initialize, since nothing catches it here.
        var culture = new CultureInfo(cultureString);
        // Through SetValue this also writes a placeholder into DummyKey, but only in XML mode with
        // updates enabled.
        AddUniqueCulture(culture);
      }

      // these entries will not have localizations since they do not appear anywhere else in the source code
      if (!LocalizationItems.Keys.Contains(DummyKey)) {
        // Mostly reached in resource mode or with updates disabled, where AddUniqueCulture's
        // SetValue call stores nothing.
        Logger.WriteVerbose("Adding a dummy key to avoid empty lists");
        LocalizationItems.Add(DummyKey, new LocalizationItem());
      }

      // The first registered culture becomes both the default and the selected culture. Without
      // any culture the list was never made.
      var firstCulture = RegisteredCultures?.FirstOrDefault();
      if (firstCulture != null) {
        DefaultCulture = firstCulture;
        _selectedCulture = firstCulture;

        Logger.WriteVerbose($"{RegisteredCultures.Count} cultures available. Auto-selected and default culture is '{firstCulture}'");
      } else {
        Logger.WriteError("Missing culture initialization - can't continue");
        return false;
      }

      _isInitialized = true;
      return _isInitialized;
    }

    /// <summary>
    /// A null array is accepted and adds nothing, leaving the cultures to come from the store.
    /// </summary>
    private static bool InitUserProvidedCultures(string[] cultureNames) {
      // Add supported cultures directly provided by the application / user
      int count = cultureNames?.Length ?? 0;
      if (cultureNames != null) {
        Logger.WriteInfo($"Adding provided cultures: {string.Join(", ", cultureNames)}");
        for (int i = 0; i < count; i++) {
          string name = cultureNames[i];
          try {
            var culture = new CultureInfo(name);
            AddUniqueCulture(culture);
          }
          catch (CultureNotFoundException) {
            Logger.WriteError($"Aborting: The provided culture name '{name}' is invalid!");
            return false;
          }
        }
      }

      return true;
    }

    /// <summary>
    /// When the given file is missing, the store moves to a file of the same name in the entry
    /// assembly's folder. An empty store is created there if none exists, and the result is then
    /// loaded and backed up.
    /// </summary>
    private static void InitXmlMode(string resourceFilePath) {
      ResourceFilePath = resourceFilePath;

      if (!File.Exists(resourceFilePath)) {
        // create empty db in root folder
        // need to get root folder which as replaced calling assembly, which now might be in another folder (Proxy!)

        string callingAssemblyFolder = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

        if (string.IsNullOrEmpty(callingAssemblyFolder)) {
          throw new InvalidOperationException("callingAssemblyFolder invalid");
        }

        string filenameOnly = Path.GetFileName(resourceFilePath);

        if (string.IsNullOrEmpty(filenameOnly)) {
          throw new InvalidOperationException(filenameOnly + "invalid or missing");
        }

        string newFile = Path.Combine(callingAssemblyFolder, filenameOnly);

        ResourceFilePath = newFile;

        // An empty store is written only where no file is yet, so existing translations stay.
        if (!File.Exists(newFile)) {
          Logger.WriteWarning($"'{resourceFilePath}' not found.\nCreating new XML in executable folder: '{newFile}'.\nAlways using default language during this session!");

          // SaveXml throws unless initialized, so the flag is raised just for this call. With
          // updates disabled SaveXml still writes nothing, and LoadFromFile then only warns that
          // the file is missing.
          _isInitialized = true;  // hack to avoid exception from SaveXml
          SaveXml();
          _isInitialized = false; // hack
        }
      }

      LocalizationItems.Clear();

      // LoadFromFile also returns true for a missing file, so only a failed read takes this
      // branch. Clear then drops whatever that read left behind.
      if (!LoadFromFile(LocalizationItems)) {
        Logger.WriteError($"Could not load from XML file '{ResourceFilePath}'");
        Logger.WriteWarning($"ATTENTION: Starting with empty dictionary - Probably overwriting '{ResourceFilePath}' on application exit!");
        LocalizationItems.Clear();
        return;
      }

      // Runs only after a successful load, so the backup is a copy of a file that could be read.
      Backup();
    }

    /// <summary>
    /// Picks the first manifest resource whose name contains the given name as a substring, so
    /// "Texts.xml" matches "App.Resources.Texts.xml". It reads the whole stream as text and passes
    /// it to ReadXml.
    /// </summary>
    private static bool InitResourceMode(string resourceFileName) {
      // STEP: read file from embedded resource as a dictionary

      var assembly = Assembly.GetEntryAssembly();
      string resourceName = assembly.GetManifestResourceNames().FirstOrDefault(name => name.Contains(resourceFileName));
      if (resourceName == null) {
        Logger.WriteError($"Localizer cannot initialize in resource mode!\nThe XML resource '{resourceFileName}' is null!");
        return false;
      }

      Logger.WriteVerbose("Deserialization: Dictionary from resource '{0}'", resourceName);

      try {
        string content;
        using (Stream input = assembly.GetManifestResourceStream(resourceName)) {
          // A null stream returns false without logging.
          if (input == null) { return false; }
          using (StreamReader reader = new StreamReader(input)) {
            content = reader.ReadToEnd();
          }
        }
        LocalizationItems.ReadXml(content);
      }
      catch (Exception ex) {
        Logger.WriteError("Deserialization of '{0}' failed.\n{1}", resourceName, ex);
        return false;
      }

      return true;
    }

    // ReSharper disable once UnusedMember.Local
    [Conditional("DEBUG")]
    private static void DebugCleanupData() {
      // MAKE SURE TO CALL BEFORE INITIALIZING CULTURES
      // check this list if handling prefix/postfix - SHOULD BE EMPTY!!
      var wrongLocalizeItems = new List<string>();

      // needs to be fixed also
      var fixedKeyTextPairsForLocalize = new Dictionary<string, LocalizationItem>();

      // Debug-only pass; the Conditional attribute drops its calls outside DEBUG builds. Keys with
      // ignored leading or trailing characters are queued for removal, and a copy of each is kept
      // under its stripped key. A key made only of ignored characters is removed without
      // replacement.
      foreach (KeyValuePair<string, LocalizationItem> pair in LocalizationItems) {
        string key = pair.Key;

        string keyPrefix = FindPrefix(key);
        string keyPostfix = FindPostFix(key);
        int preLen = keyPrefix.Length;
        int postLen = keyPostfix.Length;

        if (preLen + postLen >= key.Length) {
          if (wrongLocalizeItems.Contains(key)) {
            Debugger.Break();
          }

          wrongLocalizeItems.Add(key); // invalid key - something is wrong
        } else if (preLen != 0 || postLen != 0) {
          wrongLocalizeItems.Add(key);

          string fixedKey = key;
          if (preLen > 0) {
            fixedKey = fixedKey.Substring(preLen, fixedKey.Length - preLen); // cut Prefix
          }

          if (postLen > 0) {
            fixedKey = fixedKey.Substring(0, fixedKey.Length - postLen); // cut Postfix
          }

          // The copy is taken now because RemoveKey below drops the original. Among several keys
          // that strip to the same text, the first one met wins.
          var item = new LocalizationItem(pair.Value);

          if (!fixedKeyTextPairsForLocalize.ContainsKey(fixedKey)) {
            fixedKeyTextPairsForLocalize.Add(fixedKey, item);
          }
        }
      }

      // Removal waits until the loop ends, because changing a dictionary while enumerating it
      // throws.
      foreach (string wrongItem in wrongLocalizeItems) {
        RemoveKey(wrongItem);
      }

      foreach (string fixedKey in fixedKeyTextPairsForLocalize.Keys) {
        LocalizationItem item = fixedKeyTextPairsForLocalize[fixedKey];

        // An existing entry under the stripped key is never overwritten; the decorated copy is
        // only reported and then dropped.
        if (LocalizationItems.Keys.Contains(fixedKey)) {
          Logger.WriteWarning($"Can't update item. Dictionary already contains key '{fixedKey}'. Need to check manually");
        } else {
          LocalizationItems.Add(fixedKey, item);
          Logger.WriteVerbose($"Cleanup - added {fixedKey}");
        }
      }
    }

    // ReSharper disable once UnusedMember.Local
    [Conditional("DEBUG")]
    private static void DebugCleanupCultureTexts() {
      // Debug-only pass that strips ignored characters from stored translations. Changes are
      // collected per item and written back after the inner loop, since assigning to CultureTexts
      // while enumerating it would break the enumerator.
      var cleaned = new Dictionary<string, string>();
      foreach (KeyValuePair<string, LocalizationItem> pair in LocalizationItems) {
        foreach (KeyValuePair<string, string> textPair in pair.Value.CultureTexts) {
          string cult = textPair.Key;
          string value = textPair.Value;

          string prefix = FindPrefix(value);
          string postfix = FindPostFix(value);

          if (postfix.Length + prefix.Length != 0) {
            if (postfix.Length > 0) {
              value = value.Substring(0, value.Length - postfix.Length); // cut Postfix
            }

            if (prefix.Length > 0) {
              value = value.Substring(prefix.Length); // cut Prefix
            }

            cleaned.Add(cult, value);
          }
        }

        if (cleaned.Count > 0) {
          foreach (KeyValuePair<string, string> cultPair in cleaned) {
            string cult = cultPair.Key;
            string value = cultPair.Value;

            pair.Value.CultureTexts[cult] = value;
          }
          cleaned.Clear();
        }
      }
    }

    /// <summary>
    /// Throws before Initialize. A null culture means SelectedCulture.
    /// </summary>
    public static bool HasValue(string key, CultureInfo culture = null) {
      if (!_isInitialized) {
        throw new InvalidOperationException("Localizer was not properly initialized!");
      }

      // A null key, as HasTranslationExtension passes for values that are no text, has no value.
      if (key == null) {
        return false;
      }

      // The key is looked up as GetText and SetValue store it: decoration trimmed, alternate
      // prefix kept.
      string alternatePrefix = FindAlternateMeaningPrefix(key);
      // Example: "#2#Save:" has alternate prefix "#2#", undecorated part "Save:" and postfix ":",
      // so the lookup key is "#2#Save". A key made only of ignored characters is looked up as it
      // stands.
      string undecoratedKey = key.Substring(alternatePrefix.Length);
      int prefixLength = FindPrefix(undecoratedKey).Length;
      int postfixLength = FindPostFix(undecoratedKey).Length;
      if (prefixLength + postfixLength < undecoratedKey.Length) {
        key = alternatePrefix + undecoratedKey.Substring(prefixLength, undecoratedKey.Length - prefixLength - postfixLength);
      }

      LocalizationItems.TryGetValue(key, out LocalizationItem item);

      if (item == null) {
        return false;
      }

      if (culture == null) {
        culture = SelectedCulture;
      }

      return item.CultureTexts.Keys.Contains(culture.Name);
    }

    /// <summary>
    /// The same as GetText with isTitle forced to true.
    /// </summary>
    public static string GetTitle(string key, CultureInfo targetCulture = null, bool ignoreTimeStamp = true,
                                  bool? hyphenate = null, string hint = null, bool keepHyphens = false) {
      return GetText(key, targetCulture, ignoreTimeStamp, hyphenate, true, hint, keepHyphens);
    }

    /// <summary>
    /// Returns the translation for targetCulture (or the selected culture) with the key's
    /// decoration put back. When no translation is found, it returns the undecorated key text
    /// itself.
    /// </summary>
    public static string GetText(string key, CultureInfo targetCulture = null, bool ignoreTimeStamp = true,
                                 bool? hyphenate = null, bool? isTitle = null, string hint = null,
                                 bool keepHyphens = false) {

      // PostProcessResult returns null or empty text unchanged.
      if (string.IsNullOrEmpty(key)) { return PostProcessResult(key, hyphenate, isTitle, keepHyphens); }

      string altPrefix = FindAlternateMeaningPrefix(key);
      int alternatePrefixLen = altPrefix.Length;
      // Example: "#menu#Open..." has prefix "#menu#", which is removed here, leaving "Open...".
      if (alternatePrefixLen > 2) {
        key = key.Substring(alternatePrefixLen);
      }

      // Example: " Save:" gives prefix " ", postfix ":" and fixedKey "Save". A translation
      // "Speichern" is returned as " Speichern:".
      string keyPrefix = FindPrefix(key);
      string keyPostfix = FindPostFix(key);
      string fixedKey = key;
      int preLen = keyPrefix.Length;
      int postLen = keyPostfix.Length;

      // Input made only of ignored characters is returned unchanged, by the same test as SetValue's.
      // For example, "..." has prefix "..." and postfix "...", and 3 + 3 >= 3.
      if (preLen + postLen >= key.Length) { // input string is too short - returning as is
        return PostProcessResult(key, hyphenate, isTitle, keepHyphens);
      }

      if (preLen > 0) {
        fixedKey = fixedKey.Substring(preLen, fixedKey.Length - preLen); // cut Prefix
      }

      if (postLen > 0) {
        fixedKey = fixedKey.Substring(0, fixedKey.Length - postLen); // cut Postfix
      }

      // Set when a non-default culture was asked for. Text that falls back to the key is in the
      // default language, so PostProcessResult applies the default culture's rules to it.
      bool fallbackMode = false;

      // The design path never touches LocalizationItems. A key missing from the design dictionary
      // falls through to the final return.
      if (IsInDesignMode) {
        if (_designCulture != null) {
          // if in design mode account for alternative key
          if (_designLocalizationItems != null) {
            // The prefix is part of the looked-up key only; a missing key is shown without it.
            string designKey = altPrefix + fixedKey;

            string designCulture = _designCulture.Name;

            if (_designLocalizationItems.TryGetValue(designKey, out LocalizationItem item)) {
              if (item.CultureTexts.ContainsKey(designCulture)) {
                key = keyPrefix + item.CultureTexts[designCulture] + keyPostfix;
                return PostProcessResult(key, hyphenate, isTitle, keepHyphens);
              }

              // The key exists but has no text for the design culture. The key text without its
              // alternate prefix is post-processed as a fallback.
              return PostProcessResult(key, hyphenate, isTitle, keepHyphens, true);
            }
          }
        }
      } else {
        // Before Initialize, the key text is returned with only post-processing applied.
        if (_isInitialized) {
          // The alternate prefix is part of the stored key only; the text shown never has it.
          string lookupKey = altPrefix + fixedKey;

          if (targetCulture == null) {
            targetCulture = _selectedCulture;
          }

          string cultureName = targetCulture.Name;
          // For the default culture there is no lookup: the key text is that culture's text.
          if (cultureName != DefaultCulture.Name) {
            fallbackMode = true;
            if (LocalizationItems.TryGetValue(lookupKey, out LocalizationItem item)) {
              if (!string.IsNullOrEmpty(hint)) {
                // Goes through the merging Hint setter, so a new hint is appended rather than
                // replacing the old one.
                item.Hint = hint; // update hint if not empty - can extend hint
              }

              if (!ignoreTimeStamp) {
                // Stores the full UTC time, while SetValue stores only the date.
                item.LastAccessed = DateTime.UtcNow;
              }

              if (item.CultureTexts.ContainsKey(cultureName)) {
                return PostProcessResult($"{keyPrefix}{item.CultureTexts[cultureName]}{keyPostfix}",
                                             hyphenate, isTitle, keepHyphens, targetCulture: targetCulture);
              }

              string loggerKey = $"[{cultureName}]: {ValidateLoggerOutputString(lookupKey)}";

              // using warning once to avoid debug output flooding
              Logger.WriteWarningOnce($"Translation missing: {loggerKey}");
            } else {
              // The missing key is stored with origin "CODE" and no translation. In resource mode,
              // or with updates off, it is only logged.
              if (Mode == SourceMode.XmlFile && IsUpdateEnabled) {
                SetValue(lookupKey, hint: hint, origin: "CODE", ignoreTimeStamp: ignoreTimeStamp);
              }

              Logger.WriteWarning($"Providing fallback for missing '{cultureName.ToUpper()}'-localization, key: '{ValidateLoggerOutputString(lookupKey)}'");
            }
          }
        }
      }
      return PostProcessResult(keyPrefix + fixedKey + keyPostfix, hyphenate, isTitle, keepHyphens, fallbackMode, targetCulture);
    }

    /// <summary>
    /// True when the text starts with a character from IgnoredFirstCharacters or ends with one from
    /// IgnoredLastCharacters.
    /// </summary>
    public static bool ContainsIgnoredCharacters(string text) {
      string prefix = FindPrefix(text);
      string postfix = FindPostFix(text);

      return (!string.IsNullOrEmpty(prefix) || !string.IsNullOrEmpty(postfix));
    }
    
    /// <summary>
    /// Example: "Total {0}" is logged as "Total [0]".
    /// </summary>
    private static string ValidateLoggerOutputString(string input)
    // can cause System exception if {} not handled correctly
    {
      return input.Replace('{', '[').Replace('}', ']');
    }

    /// <summary>
    /// Chooses the culture whose rules apply, in this order: the default culture for fallbacks, the
    /// design culture in design mode, the target culture, the selected culture, then the thread
    /// culture. It then applies title case and hyphen handling. Whitespace-only text is returned
    /// untouched.
    /// </summary>
    private static string PostProcessResult(string text, bool? hyphenate, bool? isTitle, bool keepHyphens, bool fallbackMode = false, CultureInfo targetCulture = null) {
      if (string.IsNullOrWhiteSpace(text)) { return text; }

      CultureInfo culture;

      if (fallbackMode && DefaultCulture != null) {
        culture = DefaultCulture;
      } else {
        if (IsInDesignMode && _designCulture != null) {
          culture = _designCulture;
        } else {
          // The requested culture's rules apply; without one, the selected culture's.
          if (targetCulture != null) {
            culture = targetCulture;
          } else if (_selectedCulture != null) {
            culture = _selectedCulture;
          } else {
            culture = Thread.CurrentThread.CurrentCulture;
          }
        }
      }

      if (isTitle == true) {
        text = CapitalizeLocalized(text, culture, hyphenate);
      }

      // keepHyphens returns after title casing, so title rules still apply but the hyphen rules
      // below do not.
      if (keepHyphens) {
        return text;
      }

      // true turns each "-" into "- " and false removes it, so "Auto-Save" becomes "AutoSave";
      // null leaves hyphens alone.
      if (hyphenate != null) {
        text = text.Replace("-", hyphenate == true ? "- " : "");
      }

      return text;
    }

    /// <summary>
    /// German raises only the first character. English capitalizes every word that follows
    /// whitespace or '/', and after a hyphen unless hyphenate is true. Other cultures are returned
    /// unchanged.
    /// </summary>
    private static string CapitalizeLocalized(string text, CultureInfo culture, bool? hyphenate) {
      string cultureName = culture.Name;
      bool germanCulture = cultureName.StartsWith("de", StringComparison.InvariantCultureIgnoreCase);
      bool englishCulture = cultureName.StartsWith("en", StringComparison.InvariantCultureIgnoreCase);

      if (germanCulture) {
        if (text.Length == 1) {
          return text.ToUpper(CultureInfo.InvariantCulture);
        }

        text = text.Substring(0, 1).ToUpper(CultureInfo.InvariantCulture) + text.Substring(1);
      } else if (englishCulture) {
        // Trace of "save as file": index 0 becomes 'S', and the space at 4 raises 'a' so current
        // is "A". At index 6 the 's' is appended, giving "As". The space at 7 raises 'f', and
        // because "As" is in the list, chars[7-2] is lowered back, giving "Save as File".
        char[] chars = text.ToCharArray();
        int len = chars.Length;
        if (len > 0) {
          chars[0] = char.ToUpper(chars[0]);
        }

        // The first word's first character is never added to current ("The" is tracked as "he"),
        // so a leading article keeps its capital. The last word is never checked, so a final
        // article stays capitalized too.
        string current = "";
        for (int i = 0; i < len - 1; i++)
        {
          var nextIndex = i + 1;
          if (char.IsWhiteSpace(chars[i]) || chars[i] == '/') {
            chars[nextIndex] = char.ToUpper(chars[nextIndex]);

            if (EnglishArticlesAndPrepositions.Contains(current)) {
              int start = i - current.Length;
              chars[start] = char.ToLower(chars[start]);
            }

            current = new string(chars[nextIndex], 1);
          } else {
            // Characters after a hyphen also go into current, so a compound such as "Drop-In"
            // never matches the list.
            if (chars[i] == '-' && hyphenate != true) {
              chars[nextIndex] = char.ToUpper(chars[nextIndex]);
            }

            if (!char.IsWhiteSpace(chars[nextIndex])) {
              current += chars[nextIndex];
            }
          }
        }

        text = new string(chars);
      }

      return text;
    }

    /// <summary>
    /// Records a key and, optionally, its text for one culture. Each guard returns silently: design
    /// mode, resource mode, updates disabled, and no store or cultures yet. Then the key is
    /// normalized as in GetText, and the entry is created or updated.
    /// </summary>
    public static void SetValue(string key,
                                // ReSharper disable once MethodOverloadWithOptionalParameter
                                CultureInfo localizedCulture = null, string localizedText = null,
                                string hint = null, string origin = null, bool ignoreTimeStamp = true) {
      // in design mode dictionary from file is used
      // don't need to update
      if (IsInDesignMode) { return; }

      if (Mode == SourceMode.Resource) { return; }

      if (!IsUpdateEnabled) { return; }

      // Before the store exists or has cultures (e.g. XAML parsed before Initialize, or after a
      // Reset or a failed Initialize) there is nothing to record.
      if (LocalizationItems == null || RegisteredCultures == null) { return; }

      // The lookup uses the raw key, so a decorated key never matches here. The early exit happens
      // only when every given property already matches and ignoreTimeStamp is true.
      if (LocalizationItems.TryGetValue(key, out var item)) {
        if (item.ArePropertiesEqualTo(localizedCulture, localizedText, hint, origin)) {
          if (ignoreTimeStamp) {
            // ignoring is a test mode
            return;
          }
        }
      } // else normal situation where a key is new to the localization system

      if (string.IsNullOrWhiteSpace(key)) {
        throw new ArgumentException("Key must not be empty or null (search XAML for {Text ''", key);
      }
      
      if (RegisteredCultures.Count == 0 && !IsInDesignMode) {
        throw new ApplicationException("Cultures missing - Need to Initialize Localizer first!");
      }

      string alternatePrefix = FindAlternateMeaningPrefix(key);
      if (alternatePrefix.Length >= 1) {
        key = key.Substring(alternatePrefix.Length);
      }
      string prefix = FindPrefix(key);
      string postfix = FindPostFix(key);
      string fixedKey = key;

      int preLen = prefix.Length;
      int postLen = postfix.Length;

      // A key made only of ignored characters is not stored.
      if (preLen + postLen >= key.Length) {
        return;
      }

      if (preLen > 0) {
        fixedKey = fixedKey.Substring(preLen, fixedKey.Length - preLen); // cut Prefix
        // Decoration comes off the translated text only when it carries the key's own prefix or
        // postfix. With key "Name:", a text "Nom :" is stored as "Nom ".
        if (!string.IsNullOrEmpty(localizedText) && localizedText.StartsWith(prefix)) {
          localizedText = localizedText.Substring(preLen);
        }
      }

      if (postLen > 0) {
        fixedKey = fixedKey.Substring(0, fixedKey.Length - postLen); // cut Postfix
        if (!string.IsNullOrEmpty(localizedText) && localizedText.EndsWith(postfix)) {
          localizedText = localizedText.Substring(0, localizedText.Length - postLen);
        }
      }

      if (!string.IsNullOrEmpty(alternatePrefix)) {
        fixedKey = alternatePrefix + fixedKey;
      }
      
      // The new item already gets the hint, and assigning it again below changes nothing, because
      // the Hint setter skips text it already contains.
      if (!LocalizationItems.ContainsKey(fixedKey)) {
        LocalizationItems.Add(fixedKey, new LocalizationItem { Origin = origin, Hint = hint });
        Logger.WriteVerbose($"Added new key: '{ValidateLoggerOutputString(fixedKey)}'");
      }

      if (!string.IsNullOrEmpty(hint)) {
        LocalizationItems[fixedKey].Hint = hint;
      }

      if (!string.IsNullOrEmpty(origin)) {
        LocalizationItems[fixedKey].Origin = origin;
      }

      if (!ignoreTimeStamp) {
        // Only the date is kept, so repeated calls on the same day store the same value.
        LocalizationItems[fixedKey].LastAccessed = DateTime.UtcNow.Date; // day resolution
      }

      string cultureName = localizedCulture?.Name;

      // Without a culture, or with an empty text, only metadata changes. An existing translation
      // is never removed here.
      if (localizedCulture != null) {
        if (!string.IsNullOrEmpty(localizedText)) {
          var dict = LocalizationItems[fixedKey].CultureTexts;
          if (dict.ContainsKey(cultureName)) {
            Logger.WriteVerbose($"Updating '{cultureName}'-translation for '{fixedKey}' as '{localizedText}'");
            dict[cultureName] = localizedText;
          } else {
            if(fixedKey != DummyKey) {
              Logger.WriteVerbose($"Adding '{cultureName}'-translation for key '{fixedKey}' as '{localizedText}'");
            }
            dict.Add(cultureName, localizedText);
          }
        }
      }
    }

    /// <summary>
    /// Throws before Initialize. The key is used exactly as given, without normalization, and a
    /// missing key is only logged.
    /// </summary>
    public static void RemoveKey(string key) {
      if (!_isInitialized) { throw new InvalidOperationException("Localizer was not properly initialized!"); }
      LocalizationItems.Remove(key);
      Logger.WriteVerbose("Removed key: '{0}'", key);
    }

    /// <summary>
    /// Returns how many entries had a text for the culture. The culture stays in
    /// RegisteredCultures.
    /// </summary>
    public static int RemoveLanguage(CultureInfo culture) {
      if (!_isInitialized) { throw new InvalidOperationException("Localizer was not properly initialized!"); }

      int itemsAffected = 0;
      foreach (KeyValuePair<string, LocalizationItem> item in LocalizationItems) {
        if (item.Value.ClearTranslation(culture)) { itemsAffected++; }
      }

      return itemsAffected;
    }

    /// <summary>
    /// Throws before Initialize. An unknown key is ignored.
    /// </summary>
    public static void ClearTranslation(string key, CultureInfo culture) {
      if (!_isInitialized) { throw new InvalidOperationException("Localizer was not properly initialized!"); }

      LocalizationItems.TryGetValue(key, out LocalizationItem item);

      if (item != null) {
        Logger.WriteVerbose($"Removing '{culture}' Translation for key '{key}'");
        item.ClearTranslation(culture);
      }
    }

    /// <summary>
    /// Creates the list when it does not exist yet. Duplicates are detected with
    /// CultureInfo.Equals, so adding "de-DE" twice registers it once.
    /// </summary>
    public static void AddUniqueCulture(CultureInfo culture) {
      if (RegisteredCultures == null) {
        RegisteredCultures = new List<CultureInfo>();
      }

      if (!RegisteredCultures.Contains(culture)) {
        Logger.WriteVerbose($"Adding '{culture}' culture");
        RegisteredCultures.Add(culture);

        SetValue(DummyKey, culture, "<not used>",
                 "Dummy entry for new localization so that it appears in language lists", "Localizer");
      }
    }

    /// <summary>
    /// Throws before Initialize. Example: "#2#Open" returns "Open", and a key without a prefix
    /// comes back as it is.
    /// </summary>
    public static string GetKeyWithoutAlternatingPrefix(string key) {
      if (!_isInitialized) {
        throw new InvalidOperationException("Localizer was not properly initialized!");
      }

      string alternatePrefix = FindAlternateMeaningPrefix(key);
      int prefixLength = alternatePrefix.Length;
      if (prefixLength == key.Length) {
        return string.Empty; // this is just a prefix (and not even a valid one I guess)
      }

      return prefixLength > 0 ? key.Substring(prefixLength) : key;
    }

    /// <summary>
    /// Returns everything up to and including the second '#'. The key must start with '#', be
    /// longer than 3 characters, and have a second '#' that is not its last character. "#2#Open"
    /// gives "#2#", while "#2#" and "#ab#" give an empty string.
    /// </summary>
    public static string FindAlternateMeaningPrefix(string key) {
      // don't touch user case here - someone might add a special '_|-+' or '_R_' prefix to an entry within XAML source
      string alternatePrefix = string.Empty;
      if (key.StartsWith("#") && key.Length > 3) {
        int index = key.IndexOf('#', 1);

        if (index != -1 && index != key.Length - 1) {
          alternatePrefix = key.Substring(0, index + 1);
        }
      }

      return alternatePrefix;
    }

    /// <summary>
    /// Returns the leading run of IgnoredFirstCharacters: "--Name" gives "--". It may cover the
    /// whole string.
    /// </summary>
    private static string FindPrefix(string key) {
      string current = string.Empty;

      for (int i = 0; i < key.Length; i++) {
        char c = key[i];
        if (!IgnoredFirstCharacters.Contains(c)) {
          break;
        }

        current += c;
      }

      return current;
    }

    /// <summary>
    /// Returns the trailing run of IgnoredLastCharacters in original order: "Total²:" gives "²:".
    /// </summary>
    private static string FindPostFix(string key) {
      string current = string.Empty;

      for (int i = key.Length - 1; i >= 0; i--) {
        char c = key[i];
        if (!IgnoredLastCharacters.Contains(c)) {
          break;
        }

        current = c + current;
      }

      return current;
    }

    /// <summary>
    /// Localizes each enum value's Description text, through GetTitle when asTitle is true. Every
    /// value must carry a DescriptionAttribute; otherwise the attribute is null and reading
    /// Description throws.
    /// </summary>
    public static Dictionary<T, string> GetLocalizedEnumDescriptions<T>(bool asTitle = false) where T : struct {
      var enumValues = Enum.GetValues(typeof(T));
      var result = new Dictionary<T, string>(enumValues.Length);

      foreach (var val in enumValues) {
        var attribute = GetAttributeOfType<DescriptionAttribute>(val as Enum);

        if (asTitle) {
          result.Add((T) val, GetTitle(attribute.Description));
        } else {
          result.Add((T) val, GetText(attribute.Description));
        }
      }

      return result;
    }

    /// <summary>
    /// Finds the member named by the value's ToString and returns its first attribute of type T, or
    /// null when it has none.
    /// </summary>
    private static T GetAttributeOfType<T>(Enum enumVal) where T : Attribute {
      var attributes = enumVal.GetType().GetMember(enumVal.ToString())[0].GetCustomAttributes(typeof(T), false);

      if (attributes.Length == 0) {
        return default(T);
      }

      return (T) attributes[0];
    }

    /// <summary>
    /// Reads into the given dictionary without clearing it first. Returns false only when reading
    /// throws; a missing file is logged and still counts as success.
    /// </summary>
    private static bool LoadFromFile(SerializableDictionary<string, LocalizationItem> dict, string path = null) {
      if (string.IsNullOrEmpty(path)) {
        path = ResourceFilePath;
      }

      if (File.Exists(path)) {
        Logger.WriteVerbose($"Deserialize dictionary from file '{path}'");

        var sw = Stopwatch.StartNew();
        try {
          var settings = new XmlReaderSettings {IgnoreWhitespace = true};
          using (var reader = XmlReader.Create(path, settings)) {
            dict.ReadXml(reader);
          }

          Logger.WriteVerbose($"Localization data successfully loaded ({sw.ElapsedMilliseconds}ms)");
        }
        catch (Exception ex) {
          Logger.WriteError($"Exception: '{path}' load failed - NEED TO DELETE OR CHECK\n{ex.Message}");
          return false;
        }
      } else {
        Logger.WriteWarning($"File '{path}' does not exist!");
      }

      return true;
    }

    /// <summary>
    /// Throws before Initialize and writes nothing while updates are disabled. Path and dictionary
    /// default to ResourceFilePath and LocalizationItems. The file is replaced with an XML comment
    /// followed by the dictionary, and a failure is logged rather than thrown.
    /// </summary>
    public static void SaveXml(string path = null, SerializableDictionary<string, LocalizationItem> dict = null) {
      if (!_isInitialized) { throw new InvalidOperationException("Localizer was not properly initialized!"); }

      if (!IsUpdateEnabled) {
        Logger.WriteWarning("Localizer XML serialization disabled to reduce subsequent repository code updates during development");
        return;
      }
      
      if (string.IsNullOrEmpty(path)) {
        path = ResourceFilePath;
      }

      if (dict == null) {
        dict = LocalizationItems;
      }

      if (string.IsNullOrEmpty(path)) {
        Logger.WriteError("Can't save - invalid path");
        return;
      }

      var sw = Stopwatch.StartNew();
      try {
        var settings = new XmlWriterSettings { Indent = true };
        using (var writer = XmlWriter.Create(path, settings)) {
          writer.WriteComment("Localizer Data Repository");

          dict.WriteXml(writer);
        }
        Logger.WriteInfo("{0} localization data keys successfully saved in '{1}' ({2}ms)", dict.Keys.Count, path, sw.ElapsedMilliseconds);
      }
      catch (Exception e) {
        Logger.WriteError("SaveXml({0}) failed! CHECK DATABASE AND PERHAPS USE BACKUP\n{1}", path, e.Message);
      }
    }

    /// <summary>
    /// Copies the store next to itself with the extension replaced by ".bak", so "texts.xml"
    /// becomes "texts.bak", overwriting any earlier backup. Any failure is only logged.
    /// </summary>
    private static void Backup() {
      try {
        string nameOnly = Path.GetFileNameWithoutExtension(ResourceFilePath) + ".bak";
        if (File.Exists(ResourceFilePath)) {
          string directory = Path.GetDirectoryName(ResourceFilePath);
          string targetPath = directory == null ? nameOnly : Path.Combine(directory, nameOnly);
          File.Copy(ResourceFilePath, targetPath, true);

          if (File.Exists(targetPath)) {
            Logger.WriteInfo($"Backup file '{targetPath}' was created");
          }
        }
      }
      catch {
        Logger.WriteError($"Backup '{ResourceFilePath}' to '*.bak' failed");
      }
    }
  }
}
