/*
 * Decorates an IList so that its mutating calls run through an IUndoService as undoable actions.
 * Calls named Add, Remove, RemoveAt, Insert, Clear or Move are wrapped in an
 * UndoCapableTrackableCollectionInvoke, and index sets in an UndoCapableTrackableSetIndexInvoke.
 * The service executes the action, and the call's outcome is then read back from that action. Each
 * element is wrapped in an undo-capable property tracker that shares the same service, so edits to
 * element properties are recorded there as well.
 */
namespace UndoRedo.App.UndoCapableDynamicDecorator
{
  #region Usings

  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Reflection;
  using UndoRedo.Contracts;
  using Core.Extensions;
  using Trackable.CollectionChangeTracker.DynamicBased;

  #endregion

  /// <summary>
  ///   Adds <see cref="IUndoAffectedElement" /> to
  ///   <see cref="DynamicBasedTrackableCollection{TElemType}" />
  ///   Adds undo functionality to underlying <see cref="IList{TElemType}" />
  ///   Every call to "Add", "Insert", "Remove", "RemoveAt", "Move", "Clear" and "this[]" adds an UndoableAction to
  ///   internal Undo service.
  /// </summary>
  public class UndoCapableDynamicBasedTrackableCollection<TElemType> :
    DynamicBasedTrackableCollection<TElemType>,
    IUndoAffectedElement
    where TElemType : class, IUndoAffectedElement
  {
    #region Constructors

    /// <summary>
    ///   Initializes a new instance of the
    ///   <see>
    ///     <cref>UndoCapableDynamicBasedTrackableCollection{TElemType}</cref>
    ///   </see>
    ///   class.
    /// </summary>
    /// <param name="decoratedCollection"></param>
    /// <param name="undoService"></param>
    public UndoCapableDynamicBasedTrackableCollection(IList<TElemType> decoratedCollection, IUndoService undoService)
      : base(decoratedCollection, typeof (TElemType).SelectCurrentAndBaseUndoAffectedProperties())
    {
      UndoService = undoService;
      // UndoService is assigned first because the element proxies built by
      // GenerateDynamicDecoratedProxyObject read it.
      Initialize();
    }

    #endregion

    #region Properties

    public IUndoService UndoService { get; private set; }

    #endregion

    #region Construction

    public static ICollection<TElemType> CreateFor(IList<TElemType> decoratedCollection, IUndoService undoService)
    {
      // Callers get the dynamic proxy that acts as the collection, not this tracker itself.
      return new UndoCapableDynamicBasedTrackableCollection<TElemType>(decoratedCollection, undoService).ActLikeDecoratedType();
    }

    #endregion

    #region Overrides of ProxyedCollectionDynamicMember

    protected override bool TryInvokeMemberCustomized(string methodName, object[] args, out object result)
    {
      // Any other member, including reads such as Contains, runs directly and is not recorded.
      if ("Add" != methodName && 
        "Remove" != methodName &&
        "RemoveAt" != methodName &&
        "Insert" != methodName &&
        "Clear" != methodName &&
        "Move" != methodName)
      {
        return InternalTryInvoke(methodName, args, out result);
      }

      // The current items are copied before the service runs the call, because the action computes
      // its opposite calls from them in its constructor; for example, RemoveAt(1) is undone by
      // inserting the item that was at index 1.
      var undoableAction = new UndoCapableTrackableCollectionInvoke<DynamicBasedTrackableCollection<TElemType>>(
        this, methodName, args, DoTryInvokeMethod, UndoTryInvokeMethod, ProxyObjectCollection.ToList());

      UndoService.Execute(undoableAction);

      // Result and the success flag come from the action's most recent run.
      result = undoableAction.Result;
      return undoableAction.CallSuccessful;
    }

    /// <summary>
    /// Both delegates invoke the named member through InternalTryInvoke and pack the success flag
    /// and result into a tuple; undo differs only in the method name and arguments it is given.
    /// </summary>
    private Tuple<bool, object> DoTryInvokeMethod(string methodName, object[] args)
    {
      object result;

      return new Tuple<bool, object>(
        InternalTryInvoke(methodName, args, out result),
        result);
    }

    private Tuple<bool, object> UndoTryInvokeMethod(string methodName, object[] args)
    {
      object result;

      return new Tuple<bool, object>(
        InternalTryInvoke(methodName, args, out result),
        result);
    }

    protected override bool TrySetIndexCustomized(int index, object newValue)
    {
      // The old value is read before the set so undo can write it back at the same index; redo
      // goes through TrySetIndexInternal and undo through TrySetIndexMainPort.
      TElemType oldValue = ProxyObjectCollection[index];

      var undoableAction = new UndoCapableTrackableSetIndexInvoke<DynamicBasedTrackableCollection<TElemType>>(
        this, index, oldValue, newValue, TrySetIndexInternal, TrySetIndexMainPort);

      UndoService.Execute(undoableAction);

      return undoableAction.Result;
    }

    protected override TElemType GenerateDynamicDecoratedProxyObject(
      TElemType objectToDecorate,
      ICollection<PropertyInfo> propertiesToTrack)
    {
      // The element proxies get the given tracked properties and this collection's UndoService.
      return new UndoCapableDynamicBasedPropertyChangeTracker<TElemType>(
        objectToDecorate, UndoService, propertiesToTrack).ActLikeDecoratedType;
    }

    #endregion
  }
}
