using System;
using System.ComponentModel;
using System.Reflection;
using UndoRedo.Contracts;
using UndoRedo.Core.Engine;
using UndoRedo.Core.Extensions;
using VevaInterfaces.VevaTypes;

namespace Examples
{
    /// <summary>
    /// 010: a document changed in two transactions, undone and redone; 001: an enum's display text.
    /// </summary>
    internal static class UndoRedoExample
    {
        private sealed class Document : IUndoAffectedElement
        {
            public string Title { get; set; } = "Draft";
        }

        public static void Run()
        {
            Console.WriteLine("UndoRedo.Core: two transactions, undone and redone");
            var service = new UndoService();
            var document = new Document();
            Console.WriteLine($"  start:   {document.Title}");
            foreach (var title in new[] { "Survey 2026", "Survey 2026 (final)" })
            {
                using (var transaction = service.StartAutoTransaction("Rename to " + title, document))
                {
                    service.ExecuteUndoableAction("Title", document, document.Title, title, t => document.Title = t);
                    transaction.SuggestAutoCommit();
                }
                Console.WriteLine($"  renamed: {document.Title}");
            }
            Console.WriteLine($"  undo '{service.Undo()}': {document.Title}");
            Console.WriteLine($"  undo '{service.Undo()}': {document.Title}");
            Console.WriteLine($"  redo '{service.Redo()}': {document.Title}");

            var key = typeof(MapMode).GetField(nameof(MapMode.GeoAdminTopoMap)).GetCustomAttribute<DescriptionAttribute>().Description;
            Console.WriteLine($"VevaInterfaces: {nameof(MapMode)}.{nameof(MapMode.GeoAdminTopoMap)} is shown as '{VevaInterfaces.Properties.Resources.ResourceManager.GetString(key)}'");
        }
    }
}
