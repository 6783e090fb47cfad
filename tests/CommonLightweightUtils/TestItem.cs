using System.Collections.ObjectModel;
using System.ComponentModel;
using CommonLightweightUtils.Extensions;
using CommonLightweightUtils.PropertyAccessor;

namespace Tests.CommonLightweightUtils
{
    /// <summary>
    /// An item whose Value raises value-carrying notifications and whose Name raises plain ones.
    /// </summary>
    public class TestItem : INotifyPropertyChanged
    {
        private int _value;
        private string _name;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Value
        {
            get => _value;
            set => PropertyChanged.RaiseIfPropertyChanged(this, new PropertyAccessor<int>(() => _value, v => _value = v), value);
        }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name)));
            }
        }

        public ObservableCollection<TestItem> Children { get; } = new ObservableCollection<TestItem>();
    }
}
