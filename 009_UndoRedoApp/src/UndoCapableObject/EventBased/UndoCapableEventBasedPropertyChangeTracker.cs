namespace UndoRedo.App.UndoCapableObject.EventBased
{
  #region Usings

  using System.ComponentModel;
  using Contracts;
  using Core.Extensions;
  using ImpromptuInterface;
  using Trackable.ObjectChangeTracker.Common;
  using Trackable.ObjectChangeTracker.EventBased;

  #endregion

  /// <summary>
  ///   Target Element will use <see cref="IUndoAffectedElement" />
  ///   to register for Property Changed Events
  ///   This is only possible if <see cref="IUndoAffectedElement" />
  ///   is INotifyPropertyChanged.
  /// </summary>
  public class UndoCapableEventBasedPropertyChangeTracker<TElemType> :
    EventBasedPropertyChangeTracker<TElemType>,
    IUndoAffectedElement
    where TElemType : class, INotifyPropertyChanged, IUndoAffectedElement
  {
    /// <summary>
    ///   Initializes a new instance of the
    ///   <see>
    ///     <cref>UndoCapableEventBasedPropertyChangeTracker{TElemType}</cref>
    ///   </see>
    ///   class.
    /// </summary>
    /// <param name="propertyChangedCapableObject"></param>
    /// <param name="undoService"></param>
    public UndoCapableEventBasedPropertyChangeTracker(TElemType propertyChangedCapableObject, IUndoService undoService) :
      base(
        propertyChangedCapableObject,
        typeof (TElemType).SelectCurrentAndBaseUndoAffectedProperties(),
        propertyTrackInfo =>
        HandlePropertyTrackInfoChanges(undoService, propertyChangedCapableObject, propertyTrackInfo)) {}

    /// <summary>
    /// Turns a tracked property change into an undoable action that has already happened, so it is
    /// pushed rather than executed. Undo and redo write the recorded value back by name through a
    /// dynamic setter on the same object.
    /// </summary>
    private static void HandlePropertyTrackInfoChanges(
      IUndoService undoService,
      TElemType propertyChangedCapableObject,
      PropertyTrackInfo trackInfo)
    {
      string propertyName = trackInfo.Name;
      object initial = trackInfo.InitialPropertyValue;
      object current = trackInfo.CurrentPropertyValue;

      // The setter lambda captures the object and the property name, so each recorded action keeps
      // pointing at this instance and property.
      undoService
        .PushUndoableAction(
          propertyName,
          propertyChangedCapableObject,
          initial,
          current,
          o => Impromptu.InvokeSet(propertyChangedCapableObject, propertyName, o));
    }
  }
}
