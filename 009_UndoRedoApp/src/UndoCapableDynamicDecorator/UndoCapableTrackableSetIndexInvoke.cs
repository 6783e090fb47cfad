/*
 * Records one index assignment on a collection as an undoable action that holds the index, the
 * value before and the value after. Do writes the new value and Undo writes the old one, each
 * through its own delegate. Result keeps the success flag of whichever of the two ran last.
 */
namespace UndoRedo.App.UndoCapableDynamicDecorator
{
  #region Usings

  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using UndoRedo.Contracts;

  #endregion

  /// <summary>
  ///   Invokes set index on a target <see cref="IUndoAffectedElement" />
  ///   and records the action, so it can be undone.
  /// </summary>
  public class UndoCapableTrackableSetIndexInvoke<T> : IUndoableAction where T : class
  {
    public UndoCapableTrackableSetIndexInvoke(
      IUndoAffectedElement undoAffectedElement,
      int index,
      object oldValue,
      object newValue,
      Func<int, object, bool> invocationFunc,
      Func<int, object, bool> undoInvocationFunc)
    {
      _undoAffectedElement = undoAffectedElement;
      _index = index;
      _oldValue = oldValue;
      _newValue = newValue;
      _invocationFunc = invocationFunc;
      _undoInvocationFunc = undoInvocationFunc;
      // Each instance gets a fresh GUID string as its Uid.
      Uid = Guid.NewGuid().ToString();
    }

    #region IUndoableAction Members

    public string Uid { private set; get; }
    public string Description { get { return "Called SetIndex"; } }

    public IEnumerable<IUndoAffectedElement> AffectedElements
    {
      get
      {
        // A new single-element collection is built on every read.
        return new Collection<IUndoAffectedElement> { _undoAffectedElement };
      }
    }

    public bool Result { get; private set; }

    public void Do()
    {
      // The index is fixed at construction, so redo and undo always target the same position even
      // if other changes have shifted items since.
      Result = _invocationFunc(_index, _newValue);
    }

    public void Undo()
    {
      Result = _undoInvocationFunc(_index, _oldValue);
    }

    #endregion

    public void Dispose() { }

    private readonly IUndoAffectedElement _undoAffectedElement;
    private readonly int _index;
    private readonly object _oldValue;
    private readonly object _newValue;
    private readonly Func<int, object, bool> _invocationFunc;
    private readonly Func<int, object, bool> _undoInvocationFunc;
  }
}
