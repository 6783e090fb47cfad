using System.Collections.Generic;
using System.Linq;
using MileDex;
using VevaInterfaces;

namespace VevaViewModels.Base
{
    /// <summary>
    /// Base of the map elements that can be selected.
    /// </summary>
    public abstract class SelectableViewModel : BindableBase, ISelectable
    {
        private bool _isSelected;

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public virtual string SelectableTypeNameSingular => GetType().Name.Replace("ViewModel", string.Empty);

        public virtual string SelectableTypeNamePlural => SelectableTypeNameSingular + "s";

        public virtual IEnumerable<IMenuItem> GetContextMenuItems() => Enumerable.Empty<IMenuItem>();
    }
}
