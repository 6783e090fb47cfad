/*
 * Pushes an undoable action for each change to which items the collection holds, as the
 * non-buffered tracker does, but does not push item property edits as they happen. The base
 * tracker buffers those edits in ProperyChanges. FlushBufferedChanges turns each buffered entry
 * into one action that sets all of that object's changed properties together. A caller must invoke
 * FlushBufferedChanges for property edits to become undoable.
 */
namespace UndoRedo.App.UndoCapableCollections
{
  #region Usings

  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using CommonLightweightUtils.Collections.CollectionChanges;
  using Contracts;
  using Core.Actions;
  using Core.Additional;
  using Core.Extensions;
  using Trackable.CollectionChangeTracker.EventBased;
  using Trackable.ObjectChangeTracker.Common;

  #endregion

  /// <summary>
  ///   Adds undo functionality to an <see cref="EventBasedObservableCollectionTracker{TElemType}" />.
  ///   Creates <see cref="IUndoableAction" /> for applied changes,
  ///   and puts them into an undo stack.
  /// </summary>
  /// <typeparam name="TElemType"></typeparam>
  public class UndoCapableEventBasedOptimizedObservableCollectionTracker<TElemType> :
    EventBasedObservableCollectionTracker<TElemType>,
    IUndoAffectedElement
    where TElemType : class, INotifyPropertyChanged, IUndoAffectedElement
  {
    public UndoCapableEventBasedOptimizedObservableCollectionTracker(
      ObservableCollection<TElemType> targetObservableCollection, 
      IUndoService undoService) : 
        base(targetObservableCollection, typeof(TElemType).SelectCurrentAndBaseUndoAffectedProperties())
    {
      // Watches the same collection as the base so each reported change can be turned into an undo
      // action; it is disposed together with this tracker.
      _undoableListActionProvider = 
        new UndoableListActionProvider<TElemType>(targetObservableCollection);

      UndoService = undoService;
    }

    public override void Dispose()
    {
      _undoableListActionProvider.Dispose();
      base.Dispose();
    }

    public IUndoService UndoService { get; private set; }

    protected override void HandleCollectionChanged(CollectionChangedInfo<TElemType> collectionChangedInfo)
    {
      base.HandleCollectionChanged(collectionChangedInfo);
      // Pushed after the base has handled the change; a change kind the provider does not handle
      // throws here.
      UndoService
        .Push(_undoableListActionProvider.ProvideAccordingAction(collectionChangedInfo.CollectionChangedEventArgs));
    }

    /// <summary>
    /// Pushes one action per buffered object entry, in the order ProperyChanges yields them.
    /// Nothing here empties the buffer, so what a second call pushes depends on the base class.
    /// </summary>
    public void FlushBufferedChanges()
    {
      foreach (ObjectPropertyChangeInfo valueChangedInfo in ProperyChanges)
      {
        UndoableUnitAction<
          UndoAffectedElementDecorator<ObjectPropertyChangeInfo>> action =
            ConstructUndoableAction(valueChangedInfo);

        UndoService.Push(action);
      }
    }

    /// <summary>
    /// Redo writes each property's CurrentPropertyValue and undo writes its InitialPropertyValue,
    /// by name through ImpromptuInterface. For example, an entry where Name went from "a" to "b"
    /// and Age from 1 to 2 is undone in one step, back to "a" and 1.
    /// </summary>
    private UndoableUnitAction<UndoAffectedElementDecorator<ObjectPropertyChangeInfo>> ConstructUndoableAction(
        ObjectPropertyChangeInfo valueChangedInfo)
    {
      return new UndoableUnitAction<UndoAffectedElementDecorator<ObjectPropertyChangeInfo>>(
        "Changing Property of object",
        new UndoAffectedElementDecorator<ObjectPropertyChangeInfo>(valueChangedInfo),
        do_ =>
        {
          foreach (PropertyChangeInfo propertyChange in do_.Payload.PropertyChangeInfos)
          {
            ImpromptuInterface.Impromptu.InvokeSet(
              valueChangedInfo.Instance, propertyChange.PropertyName, propertyChange.CurrentPropertyValue);
          }
        },
        undo =>
        {
          foreach (PropertyChangeInfo propertyChange in undo.Payload.PropertyChangeInfos)
          {
            ImpromptuInterface.Impromptu.InvokeSet(
              valueChangedInfo.Instance, propertyChange.PropertyName, propertyChange.InitialPropertyValue);
          }
        },
        null);
    }

    private readonly UndoableListActionProvider<TElemType> _undoableListActionProvider;
  }
}
