/*
 * Turns changes to an observed ObservableCollection, and to the tracked properties of its items,
 * into undoable actions pushed onto an IUndoService. Changes to which items the collection holds
 * go through an UndoableListActionProvider that watches the same collection. Item property changes
 * become actions whose setter writes a value back by property name through ImpromptuInterface. In
 * both paths the base tracker handles the change first, and no property action is pushed when the
 * base rejects the change.
 */
namespace UndoRedo.App.UndoCapableCollections
{
  #region Usings

  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using Contracts;
  using CommonLightweightUtils.Collections.CollectionChanges;
  using Core.Actions;
  using Core.Additional;
  using Core.Extensions;
  using ImpromptuInterface;
  using Trackable.CollectionChangeTracker.EventBased;

  #endregion

  /// <summary>
  ///   Adds undo functionality to an <see cref="EventBasedObservableCollectionTracker{TElemType}" />.
  ///   Creates <see cref="IUndoableAction" /> for applied changes,
  ///   and pushes them onto <see cref="IUndoService" />.
  /// </summary>
  /// <typeparam name="TElemType"></typeparam>
  public class UndoCapableEventBasedObservableCollectionTracker<TElemType> :
    EventBasedObservableCollectionTracker<TElemType>,
    IUndoAffectedElement
    where TElemType : class, INotifyPropertyChanged, IUndoAffectedElement
  {
    #region Constructors

    /// <summary>
    ///   Initializes a new instance of the
    ///   <see>
    ///     <cref>UndoCapableEventBasedObservableCollectionTracker{TElemType}</cref>
    ///   </see>
    ///   class.
    /// </summary>
    /// <param name="targetObservableCollection"></param>
    /// <param name="undoService"></param>
    public UndoCapableEventBasedObservableCollectionTracker(
      ObservableCollection<TElemType> targetObservableCollection,
      IUndoService undoService)
      : base(targetObservableCollection, typeof (TElemType).SelectCurrentAndBaseUndoAffectedProperties())
    {
      // The provider is built over the same collection so it can describe each change the base
      // tracker reports; it holds a synchronizer and is disposed together with this tracker.
      _undoableListActionProvider = new UndoableListActionProvider<TElemType>(targetObservableCollection);
      UndoService = undoService;
    }

    #endregion

    public override void Dispose()
    {
      // Releases the provider's synchronizer and copy, then the base tracker's own resources.
      _undoableListActionProvider.Dispose();
      base.Dispose();
    }

    #region Properties & Overrides

    public IUndoService UndoService { get; private set; }

    protected override void HandleCollectionChanged(CollectionChangedInfo<TElemType> collectionChangedInfo)
    {
      // The base tracker sees the change before the matching action is pushed; a change kind the
      // provider does not handle throws from the provider after the base has already handled it.
      base.HandleCollectionChanged(collectionChangedInfo);
      UndoService
        .Push(_undoableListActionProvider.ProvideAccordingAction(collectionChangedInfo.CollectionChangedEventArgs));
    }

    protected override bool HandleCollectionItemPropertyValueChanged(
      CommonLightweightUtils.Collections.CollectionItemPropertyValueChanges.CollectionItemPropertyValueChangedInfo<TElemType>
        valueChangedInfo)
    {
      if (!base.HandleCollectionItemPropertyValueChanged(valueChangedInfo))
      {
        return false;
      }

      CommonLightweightUtils.PropertyChanged.PropertyValueChangedEventArgs<object> propertyArgs =
        valueChangedInfo.PropertyValueChangedEventArgs;

      // Undo and redo set the named property on the item dynamically to OldValue or NewValue, so
      // any property the base tracks can be restored without a typed setter.
      UndoService
        .PushUndoableAction(
          propertyArgs.PropertyName,
          valueChangedInfo.OwnerCollectionItem,
          propertyArgs.OldValue,
          propertyArgs.NewValue,
          o => Impromptu.InvokeSet(valueChangedInfo.OwnerCollectionItem, propertyArgs.PropertyName, o));

      return true;
    }

    #endregion

    #region Fields

    private readonly UndoableListActionProvider<TElemType> _undoableListActionProvider;

    #endregion
  }
}
