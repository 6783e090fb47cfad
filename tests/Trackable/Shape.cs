using System.ComponentModel;
using CommonLightweightUtils.Extensions;
using CommonLightweightUtils.PropertyAccessor;
using UndoRedo.Contracts;
using UndoRedo.Contracts.Configuration;

namespace Tests.Trackable
{
    [UndoAffected]
    public interface IShape : IUndoAffectedElement, INotifyPropertyChanged
    {
        int Width { get; set; }

        [UndoExcluded]
        string Label { get; set; }

        int Area();
    }

    [UndoAffected(false)]
    public interface INamed
    {
        [UndoIncluded]
        string Name { get; set; }

        string Note { get; set; }
    }

    /// <summary>
    /// Width raises value-carrying notifications, the other properties none.
    /// </summary>
    public class Shape : IShape, INamed
    {
        private int _width;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Width
        {
            get => _width;
            set => PropertyChanged.RaiseIfPropertyChanged(this, new PropertyAccessor<int>(() => _width, v => _width = v), value);
        }

        public string Label { get; set; }

        public string Name { get; set; }

        public string Note { get; set; }

        public int Area() => Width * Width;

        public void RaiseAllChanged() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
    }
}
