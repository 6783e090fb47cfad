using System.Windows;
using VevaInterfaces;

namespace BriroNo.Adorners
{
    /// <summary>
    /// An extension that shows its adorners in a presenter on the map while it is applied.
    /// </summary>
    public abstract class ExtensionBase : IExtension
    {
        protected ExtensionBase(IExtensible extendedItem) : this(extendedItem, new AdornerPresenter(extendedItem))
        {
        }

        protected ExtensionBase(IExtensible extendedItem, IAdornerPresenter presenter)
        {
            ExtendedItem = extendedItem;
            Presenter = presenter;
            ExtendedItem.MapService.Adorners?.Add(Presenter);
            UpdatePresenterVisibility();
        }

        public IExtensible ExtendedItem { get; }

        public IAdornerPresenter Presenter { get; }

        internal void UpdatePresenterVisibility()
        {
            Presenter.Visibility = CalculateVisibility();
        }

        internal virtual Visibility CalculateVisibility()
        {
            return ExtendedItem.IsVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        public virtual void OnRemove()
        {
            ExtendedItem.MapService.Adorners?.Remove(Presenter);
            Presenter.OnRemoved();
        }
    }

    /// <summary>
    /// An extension whose edits are recorded by the undo service.
    /// </summary>
    public interface IUndoCapableExtension : IExtension
    {
    }
}
