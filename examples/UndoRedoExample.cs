using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using UndoRedo.App.UndoCapableCollections;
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

        private sealed class Layer : IUndoAffectedElement, INotifyPropertyChanged
        {
            public Layer(string name) => Name = name;

            public string Name { get; }

            public event PropertyChangedEventHandler PropertyChanged;

            public override string ToString() => Name;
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

            Console.WriteLine("UndoRedo.App: an undo-capable tracker over an observable collection");
            var layers = new ObservableCollection<Layer>();
            using (var tracker = new UndoCapableEventBasedObservableCollectionTracker<Layer>(layers, service))
            {
                foreach (var name in new[] { "Roads", "Rivers" })
                {
                    using (var transaction = service.StartAutoTransaction("Add " + name, tracker))
                    {
                        layers.Add(new Layer(name));
                        transaction.SuggestAutoCommit();
                    }
                    Console.WriteLine($"  added:   [{string.Join(", ", layers)}]");
                }
            }
            Console.WriteLine($"  undo '{service.Undo()}': [{string.Join(", ", layers)}]");
            Console.WriteLine($"  redo '{service.Redo()}': [{string.Join(", ", layers)}]");

            var key = typeof(MapMode).GetField(nameof(MapMode.GeoAdminTopoMap)).GetCustomAttribute<DescriptionAttribute>().Description;
            Console.WriteLine($"VevaInterfaces: {nameof(MapMode)}.{nameof(MapMode.GeoAdminTopoMap)} is shown as '{VevaInterfaces.Properties.Resources.ResourceManager.GetString(key)}'");
        }
    }
}
