using System;
using System.Globalization;
using System.IO;
using Localization;

namespace Examples
{
    /// <summary>
    /// 006: a translation store with two cultures built in code, saved to a temporary XML file,
    /// reloaded, and a text looked up in each culture.
    /// </summary>
    internal static class LocalizationExample
    {
        public static void Run()
        {
            Console.WriteLine("Localization.Core: a translation store saved and reloaded");
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "Localization-" + Guid.NewGuid().ToString("N"))).FullName;
            var path = Path.Combine(folder, "texts.xml");
            File.WriteAllText(path, "<?xml version=\"1.0\"?><dictionary />");
            var german = new CultureInfo("de");

            LocalizerCore.Initialize(LocalizerCore.SourceMode.XmlFile, path, new[] { "en", "de" });
            LocalizerCore.SetValue("Open project", german, "Projekt öffnen");
            LocalizerCore.SaveXml();
            LocalizerCore.Reset();

            LocalizerCore.Initialize(LocalizerCore.SourceMode.XmlFile, path, null);
            foreach (var culture in LocalizerCore.RegisteredCultures)
                Console.WriteLine($"  {culture.Name}: {LocalizerCore.GetText("Open project...", culture)}");
            LocalizerCore.Reset();
            Directory.Delete(folder, true);
        }
    }
}
