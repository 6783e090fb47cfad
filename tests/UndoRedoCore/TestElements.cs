using System;
using System.Collections.Generic;
using UndoRedo.Contracts;

namespace Tests.UndoRedoCore
{
    public sealed class Element : IUndoAffectedElement
    {
        public int Value { get; set; }
    }

    public sealed class DisposableItem : IDisposable
    {
        public bool Disposed { get; private set; }

        public void Dispose() => Disposed = true;
    }

    /// <summary>
    /// Records Do and Undo calls under its name into a shared log.
    /// </summary>
    public sealed class LoggingAction : IUndoableAction
    {
        private readonly string _name;
        private readonly List<string> _log;

        public LoggingAction(string name, List<string> log)
        {
            _name = name;
            _log = log;
        }

        public string Description => _name;

        public IEnumerable<IUndoAffectedElement> AffectedElements { get; } = new[] { new Element() };

        public void Do() => _log.Add("do " + _name);

        public void Undo() => _log.Add("undo " + _name);

        public void Dispose() => _log.Add("dispose " + _name);
    }
}
