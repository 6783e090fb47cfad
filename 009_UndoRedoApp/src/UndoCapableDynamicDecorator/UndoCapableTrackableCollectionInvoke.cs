namespace UndoRedo.App.UndoCapableDynamicDecorator
{
  #region Usings

  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using CommonLightweightUtils.Extensions;
  using CommonLightweightUtils.Payload;
  using UndoRedo.Contracts;

  #endregion

  /// <summary>
  ///   Invokes a method on a target <see cref="IUndoAffectedElement" />
  ///   and records the action, so it can be undone.
  /// </summary>
  public class UndoCapableTrackableCollectionInvoke<T> : IUndoableAction where T : class
  {
    /// <summary>
    /// The opposite calls are computed once here, from the original arguments and the items the
    /// collection holds before the call, so undo does not depend on the collection's later state.
    /// </summary>
    public UndoCapableTrackableCollectionInvoke(
      IUndoAffectedElement undoAffectedElement,
      string methodName,
      object[] args,
      Func<string, object[], Tuple<bool, object>> invocationFunc,
      Func<string, object[], Tuple<bool, object>> undoInvocationFunc,
      IList itemsBeforeCall)
    {
      _undoAffectedElement = undoAffectedElement;
      _methodName = methodName;
      _args = args;
      _invocationFunc = invocationFunc;
      _undoInvocationFunc = undoInvocationFunc;
      _oppositeMethodCalls = GiveOppositeByMethodName(methodName, args, itemsBeforeCall);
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
    /// Runs the precomputed opposite methods, for example RemoveAt(2) for Insert(2, x). Result and
    /// CallSuccessful then describe the last undo call, not the original one.
    /// </summary>
    public void Undo()
    {
      foreach (KeyValuePair<string, object[]> oppositeMethodCall in _oppositeMethodCalls)
      {
        Tuple<bool, object> result = _undoInvocationFunc(oppositeMethodCall.Key, oppositeMethodCall.Value);
        CallSuccessful = result.Item1;
        Result = result.Item2;
      }
    }

    #endregion

    public void Dispose() { }

    public bool CallSuccessful { get; private set; }

    #region Helpers

    /// <summary>
    /// Maps each mutator to the calls that reverse it: RemoveAt(i) and Remove(x) are undone by
    /// inserting the item at its former index, Clear by adding back every item, and Move(a, b) by
    /// Move(b, a). An unknown name throws, so the constructor fails for it.
    /// </summary>
    private static IList<KeyValuePair<string, object[]>> GiveOppositeByMethodName(string method, object[] args, IList itemsBeforeCall)
    {
      switch (method)
      {
        case "Add":
          return new[] { new KeyValuePair<string, object[]>("Remove", args) };
        case "Remove":
          // The item goes back where it stood; the list holds proxies, the argument may be either.
          int removedAt = itemsBeforeCall.Cast<object>().Select(Unwrap).ToList().IndexOf(Unwrap(args.First()));
          return removedAt < 0
            ? new KeyValuePair<string, object[]>[0]
            : new[] { new KeyValuePair<string, object[]>("Insert", new object[] { removedAt, args.First() }) };
        case "Insert":
          return new[] { new KeyValuePair<string, object[]>("RemoveAt", new[] { args.First() }) };
        case "RemoveAt":
          int index = (int)args.First();
          return new[] { new KeyValuePair<string, object[]>("Insert", new object[] { index, itemsBeforeCall[index] }) };
        case "Clear":
          return itemsBeforeCall.Cast<object>().Select(item => new KeyValuePair<string, object[]>("Add", new[] { item })).ToList();
        case "Move":
          return new[] { new KeyValuePair<string, object[]>("Move", new object[] { args[1], args[0] }) };
        default:
          throw new IndexOutOfRangeException("No opposite mehtod defined for '" + method + "'");
      }
    }

    private static object Unwrap(object item)
      => item.InferUnderlyingInstance<object, IHavePayload<object>>()?.Payload ?? item;

    #endregion

    private readonly IUndoAffectedElement _undoAffectedElement;
    private readonly string _methodName;
    private readonly object[] _args;
    private readonly Func<string, object[], Tuple<bool, object>> _invocationFunc;
    private readonly Func<string, object[], Tuple<bool, object>> _undoInvocationFunc;
    private readonly IList<KeyValuePair<string, object[]>> _oppositeMethodCalls;
  }
}
