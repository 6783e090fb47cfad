using System;
using System.IO;
using System.Linq;

namespace Examples
{
    /// <summary>
    /// One short example per library whose jobs run under Mono.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            CommonLightweightUtilsExample.Run();
            TraceExample.Run();
            UndoRedoExample.Run();
            GeometryExample.Run();
            LocalizationExample.Run();
        }

        internal static void PrintFolder(string title, string folder)
        {
            var files = Directory.Exists(folder)
                ? Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(name => name)
                : Enumerable.Empty<string>();
            Console.WriteLine($"  {title}: [{string.Join(", ", files)}]");
        }
    }
}
