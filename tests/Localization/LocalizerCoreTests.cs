using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using Localization;
using Xunit;

namespace Tests.Localization
{
    /// <summary>
    /// LocalizerCore is static, so these tests run one after another in this class and each starts
    /// from a fresh store in its own temporary file.
    /// </summary>
    public sealed class LocalizerCoreTests : IDisposable
    {
        private static readonly CultureInfo English = new CultureInfo("en");
        private static readonly CultureInfo German = new CultureInfo("de");
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "localizer-" + Guid.NewGuid().ToString("N"))).FullName;

        private enum Tool
        {
            [Description("Pointer")]
            Pointer,
            [Description("Hand tool")]
            Hand
        }

        public void Dispose()
        {
            LocalizerCore.Reset();
            Directory.Delete(_folder, true);
        }

        private string Start(params string[] cultures)
        {
            var path = Path.Combine(_folder, "texts.xml");
            LocalizerCore.Reset();
            File.WriteAllText(path, "<?xml version=\"1.0\"?><dictionary />");
            Assert.True(LocalizerCore.Initialize(LocalizerCore.SourceMode.XmlFile, path, cultures));
            return path;
        }

        [Fact]
        public void Store_is_saved_with_a_backup_and_read_back()
        {
            var path = Start("en", "de");
            LocalizerCore.SetValue("Open file", German, "Datei öffnen", "menu entry");
            LocalizerCore.SetValue("#2#Open", German, "Öffnen");
            LocalizerCore.SaveXml();

            LocalizerCore.Reset();
            Assert.True(LocalizerCore.Initialize(LocalizerCore.SourceMode.XmlFile, path, null));

            Assert.Equal(new[] { "en", "de" }, LocalizerCore.RegisteredCultures.Select(c => c.Name).OrderByDescending(n => n));
            Assert.Equal("Datei öffnen", LocalizerCore.GetText("Open file", German));
            Assert.Equal("menu entry", LocalizerCore.LocalizationItems["Open file"].Hint);
            Assert.Equal("Öffnen", LocalizerCore.GetText("#2#Open", German));
            Assert.True(File.Exists(Path.Combine(_folder, "texts.bak")));
        }

        [Fact]
        public void Texts_and_titles_keep_decoration_and_follow_casing_rules()
        {
            Start("en", "de");
            LocalizerCore.SetValue("Save as:", German, "Speichern unter:");
            LocalizerCore.SetValue("end of the line", German, "ende der zeile");

            Assert.Equal("Save as:", LocalizerCore.GetText("Save as:"));
            Assert.Equal("Speichern unter...", LocalizerCore.GetText("Save as...", German));
            Assert.Equal("The End of the Line", LocalizerCore.GetTitle("the end of the line"));
            Assert.Equal("Ende der zeile", LocalizerCore.GetTitle("end of the line", German));
            Assert.Equal("Unknown", LocalizerCore.GetText("Unknown", German));
            Assert.True(LocalizerCore.LocalizationItems.ContainsKey("Unknown"));
            Assert.True(LocalizerCore.ContainsIgnoredCharacters("[x]"));
        }

        [Fact]
        public void Translations_hints_keys_and_languages_are_changed_and_removed()
        {
            Start("en", "de");
            LocalizerCore.SetValue("Close", German, "Schließen", "button");
            LocalizerCore.SetValue("Close", German, "Zumachen", "window");
            LocalizerCore.SetValue("Quit", German, "Beenden");

            Assert.Equal("Zumachen", LocalizerCore.GetText("Close", German));
            Assert.Equal("button" + Environment.NewLine + "window", LocalizerCore.LocalizationItems["Close"].Hint);
            LocalizerCore.ClearTranslation("Close", German);
            Assert.False(LocalizerCore.HasValue("Close", German));
            LocalizerCore.RemoveKey("Close");
            Assert.False(LocalizerCore.LocalizationItems.ContainsKey("Close"));
            Assert.True(LocalizerCore.RemoveLanguage(German) >= 1);
            Assert.Equal("Quit", LocalizerCore.GetText("Quit", German));
        }

        [Fact]
        public void Selecting_a_culture_raises_LanguageChanged_once_per_change()
        {
            Start("en", "de");
            var changes = 0;
            EventHandler handler = (s, e) => changes++;
            LocalizerCore.Instance.LanguageChanged += handler;
            try
            {
                LocalizerCore.SelectedCulture = German;
                LocalizerCore.SelectedCulture = German;
                LocalizerCore.AddUniqueCulture(new CultureInfo("fr"));

                Assert.Equal(1, changes);
                Assert.Equal(German, LocalizerCore.SelectedCulture);
                Assert.Equal(English, LocalizerCore.DefaultCulture);
                Assert.Contains(LocalizerCore.RegisteredCultures, c => c.Name == "fr");
            }
            finally
            {
                LocalizerCore.Instance.LanguageChanged -= handler;
                LocalizerCore.SelectedCulture = English;
            }
        }

        [Fact]
        public void Enum_descriptions_are_looked_up_as_keys()
        {
            Start("en", "de");
            LocalizerCore.SetValue("Hand tool", German, "Handwerkzeug");
            LocalizerCore.SelectedCulture = German;
            try
            {
                var descriptions = LocalizerCore.GetLocalizedEnumDescriptions<Tool>();

                Assert.Equal("Handwerkzeug", descriptions[Tool.Hand]);
                Assert.Equal("Pointer", descriptions[Tool.Pointer]);
            }
            finally
            {
                LocalizerCore.SelectedCulture = English;
            }
        }

        [Fact]
        public void Initialize_without_any_culture_reports_failure()
        {
            var path = Path.Combine(_folder, "empty.xml");
            File.WriteAllText(path, "<?xml version=\"1.0\"?><dictionary />");
            LocalizerCore.Reset();

            Assert.False(LocalizerCore.Initialize(LocalizerCore.SourceMode.XmlFile, path, null));
        }

        [Fact]
        public void Alternate_meaning_prefixes_never_reach_the_text()
        {
            Start("en", "de");

            Assert.Equal("Open file:", LocalizerCore.GetText("#2#Open file:"));
            Assert.Equal("Close:", LocalizerCore.GetText("#3#Close:", German));
        }

        [Fact]
        public void Title_casing_follows_the_requested_culture()
        {
            Start("en", "de");
            LocalizerCore.SelectedCulture = German;
            try
            {
                Assert.Equal("The End of the Line", LocalizerCore.GetTitle("the end of the line", English));
            }
            finally
            {
                LocalizerCore.SelectedCulture = English;
            }
        }

        [Fact]
        public void HasValue_trims_decoration_like_GetText()
        {
            Start("en", "de");
            LocalizerCore.SetValue("Save", German, "Speichern");

            Assert.True(LocalizerCore.HasValue("Save:", German));
        }

        [Fact]
        public void Lookups_with_nothing_to_find_return_quietly()
        {
            LocalizerCore.Reset();
            LocalizerCore.SetValue("After reset", German, "Nach dem Zurücksetzen");
            Assert.Empty(LocalizerCore.LocalizationItems);
            typeof(LocalizerCore).GetProperty(nameof(LocalizerCore.LocalizationItems)).SetValue(null, null);
            LocalizerCore.SetValue("Early", German, "Früh");
            Assert.Null(LocalizerCore.LocalizationItems);

            Start("en", "de");
            Assert.Equal("_", LocalizerCore.GetText("_", German));
            Assert.False(LocalizerCore.HasValue(null));

            var design = Path.Combine(_folder, "design.xml");
            File.WriteAllText(design, "<?xml version=\"1.0\"?><dictionary />");
            LocalizerCore.DesignPath = design;
            LocalizerCore.DesignLanguage = "de";
            LocalizerCore.IsInDesignMode = true;
            try
            {
                Assert.Equal("Foo", LocalizerCore.GetText("#4#Foo"));
            }
            finally
            {
                LocalizerCore.IsInDesignMode = false;
            }
        }
    }
}
