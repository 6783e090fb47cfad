namespace UndoRedo.App.UndoCapableDynamicDecorator
{
  #region Usings

  using System.Collections.Generic;
  using System.Reflection;
  using Contracts;
  using UndoRedo.Contracts;
  using Core.Extensions;
  using Trackable.ObjectChangeTracker.DynamicBased;

  #endregion

  /// <summary>
  /// Wraps an object behind its interface so that every set of a tracked property goes through the
  /// undo service as an executed action, not one recorded after the fact.
  /// </summary>
  public class UndoCapableDynamicBasedPropertyChangeTracker<TInterface> :
    DynamicBasedPropertyChangeTracker<TInterface>,
    IUndoCapableDynamicDecorator<TInterface>,
    IUndoAffectedElement
    where TInterface : class, IUndoAffectedElement
  {
    public UndoCapableDynamicBasedPropertyChangeTracker(
      TInterface interfaceToWrap,
      IUndoService undoService) :
        base(interfaceToWrap, typeof (TInterface).SelectCurrentAndBaseUndoAffectedProperties())
    {
      _undoService = undoService;
    }

    public UndoCapableDynamicBasedPropertyChangeTracker(
      TInterface interfaceToWrap, 
      IUndoService undoService,
      IEnumerable<PropertyInfo> trackableProperties) :
        base(interfaceToWrap, trackableProperties)
    {
      _undoService = undoService;
    }

    /// <summary>
    /// The value is not written here. The undo service runs the action, and its setter writes
    /// through the base class and records the value as the tracked current one, so a change after
    /// an undo or redo starts from the value the object holds. Returning true reports the set as
    /// handled even when the service defers or rejects it.
    /// </summary>
    protected override bool SetTrackedPropertyOfDecoratedObject(
      string propertyName,
      object currentPropertyValue,
      object newPropertyValue)
    {
      _undoService
        .ExecuteUndoableAction(
          propertyName, 
          this, 
          currentPropertyValue, 
          newPropertyValue, 
          x =>
          {
            PropertyChangeTracker.GetPropertyTrackInfo(propertyName).CurrentPropertyValue = x;
            base.SetPropertyOfDecoratedObject(propertyName, x);
          });

      return true;
    }

    private readonly IUndoService _undoService;

    public IUndoService UndoService { get { return _undoService; } }

    /// <summary>
    /// Explicit implementation so the interface hands out the base proxy typed as the decorated
    /// interface.
    /// </summary>
    TInterface IUndoCapableDynamicDecorator<TInterface>.ActLikeDecoratedType
    {
      get
      {
        return base.ActLikeDecoratedType;
      }
    }
  }
}
