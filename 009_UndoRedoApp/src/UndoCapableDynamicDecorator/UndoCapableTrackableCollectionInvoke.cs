namespace UndoRedo.App.UndoCapableDynamicDecorator
{
  #region Usings

  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using UndoRedo.Contracts;

  #endregion

  /// <summary>
  ///   Invokes a method on a target <see cref="IUndoAffectedElement" />
  ///   and records the action, so it can be undone.
  /// </summary>
  public class UndoCapableTrackableCollectionInvoke<T> : IUndoableAction where T : class
  {
    /// <summary>
    /// The opposite call is computed once here, from the original arguments, so undo does not
    /// depend on the collection's later state.
    /// </summary>
    public UndoCapableTrackableCollectionInvoke(
      IUndoAffectedElement undoAffectedElement,
      string methodName,
      object[] args,
      Func<string, object[], Tuple<bool, object>> invocationFunc,
      Func<string, object[], Tuple<bool, object>> undoInvocationFunc)
    {
      _undoAffectedElement = undoAffectedElement;
      _methodName = methodName;
      _args = args;
      _invocationFunc = invocationFunc;
      _undoInvocationFunc = undoInvocationFunc;
      _oppositeMethodCallInfo = GiveOppositeByMethodName(methodName, args);
      Uid = Guid.NewGuid().ToString();
    }

    #region IUndoableAction Members

    public string Uid { private set; get; }
    public string Description { get { return "Called " + _methodName; } }

    public IEnumerable<IUndoAffectedElement> AffectedElements
    {
      get
      {
        return new Collection<IUndoAffectedElement> { _undoAffectedElement };
      }
    }

    public object Result { get; private set; }

    public void Do()
    {
      Tuple<bool, object> result = _invocationFunc(_methodName, _args);
      CallSuccessful = result.Item1;
      Result = result.Item2;
    }

    /// <summary>
    /// Runs the precomputed opposite method, for example RemoveAt(2) for Insert(2, x). Result and
    /// CallSuccessful then describe the undo call, not the original one.
    /// </summary>
    public void Undo()
    {
      Tuple<bool, object> result = _undoInvocationFunc(_oppositeMethodCallInfo.Key, _oppositeMethodCallInfo.Value);
      CallSuccessful = result.Item1;
      Result = result.Item2;
    }

    #endregion

    public void Dispose() { }

    public bool CallSuccessful { get; private set; }

    #region Helpers

    /// <summary>
    /// Maps each mutator to the call that reverses it. Move swaps its two index pairs, so (a, b, c,
    /// d) is undone by (c, d, a, b). An unknown name throws, so the constructor fails for it.
    /// </summary>
    private static KeyValuePair<string, object[]> GiveOppositeByMethodName(string method, object[] args)
    {
      switch (method)
      {
        case "Add":
          return new KeyValuePair<string, object[]>("Remove", args);
        case "Remove":
          return new KeyValuePair<string, object[]>("Add", args);
        case "Insert":
          return new KeyValuePair<string, object[]>("RemoveAt", new[] { args.First() });
        case "RemoveAt":
          int index = (int)args.First();
          return new KeyValuePair<string, object[]>("Insert", new object[] { index, args[index] });
        case "Clear":
          return new KeyValuePair<string, object[]>("AddRange", args);
        case "AddRange":
          return new KeyValuePair<string, object[]>("Clear", args);
        case "Move":
          return new KeyValuePair<string, object[]>("Move", new object[] { args[2], args[3], args[0], args[1] });
        default:
          throw new IndexOutOfRangeException("No opposite mehtod defined for '" + method + "'");
      }
    }

    #endregion

    private readonly IUndoAffectedElement _undoAffectedElement;
    private readonly string _methodName;
    private readonly object[] _args;
    private readonly Func<string, object[], Tuple<bool, object>> _invocationFunc;
    private readonly Func<string, object[], Tuple<bool, object>> _undoInvocationFunc;
    private readonly KeyValuePair<string, object[]> _oppositeMethodCallInfo;
  }
}
