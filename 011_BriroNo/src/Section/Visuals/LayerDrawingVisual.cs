/*
 * A WPF DrawingVisual base for a drawable layer whose subclasses paint in OnDrawCore, which Draw
 * runs only while IsVisible is true and IsUpdating is false. The property-changed callbacks of
 * those two flags call Draw when one of them moves into the drawing state, and then raise
 * PropertyChanged for the flag. Mouse presses and releases go to virtual overrides, while a
 * double-click runs a bindable command with the click point.
 */
namespace BriroNo.Section.Visuals
{
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.ComponentModel;
    using VevaCore;

    public class LayerDrawingVisual : DrawingVisual, INotifyPropertyChanged
    {
        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.Register("IsVisible", typeof(bool), typeof(LayerDrawingVisual)
            , new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsVisibleChanged));
        /// <summary>
        /// IsUpdating starts true, so a new layer draws nothing until it is set false, and changes
        /// made while it is true end in one draw when it turns false.
        /// </summary>
        public static readonly DependencyProperty IsUpdatingProperty = DependencyProperty.Register("IsUpdating", typeof(bool), typeof(LayerDrawingVisual)
            , new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsUpdatingChanged));
        public event PropertyChangedEventHandler PropertyChanged;

        public static readonly DependencyProperty MouseDoubleClickCommandProperty = DependencyProperty.Register("MouseDoubleClickCommand", typeof(ICommand),
            typeof(LayerDrawingVisual));

        /// <summary>
        /// Calls OnDrawCore directly, without the IsVisible and IsUpdating checks that Draw
        /// applies.
        /// </summary>
        protected static void OnUpdate(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((LayerDrawingVisual)d).OnDrawCore();
        }

        protected LayerDrawingVisual()
        { }

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        static void OnIsVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LayerDrawingVisual l = (LayerDrawingVisual)d;
            // Showing a layer redraws it only if no update is in progress; with IsUpdating true,
            // the draw waits until IsUpdating turns false.
            if ((bool)e.NewValue && !l.IsUpdating)
            {
                l.Draw();
            }

            l.RaisePropertyChanged("IsVisible");
        }

        public bool IsUpdating
        {
            get { return (bool)GetValue(IsUpdatingProperty); }
            set { SetValue(IsUpdatingProperty, value); }
        }

        static void OnIsUpdatingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LayerDrawingVisual l = (LayerDrawingVisual)d;
            // Ending an update on a visible layer redraws it, and ending one on a hidden layer
            // draws nothing until IsVisible turns true.
            if (!(bool)e.NewValue && l.IsVisible)
            {
                l.Draw();
            }

            l.RaisePropertyChanged("IsUpdating");
        }
        public ICommand MouseDoubleClickCommand
        {
            get { return (ICommand)GetValue(MouseDoubleClickCommandProperty); }
            set { SetValue(MouseDoubleClickCommandProperty, value); }
        }

        public void Draw()
        {
            // Both flags must allow drawing; for example, IsVisible true with IsUpdating true
            // skips OnDrawCore.
            if (IsVisible && !IsUpdating)
            {
                this.OnDrawCore();
            }
        }

        /// <summary>
        /// Subclasses put their rendering here, and the base does nothing.
        /// </summary>
        protected virtual void OnDrawCore()
        { }

        public void MouseLeftButtonDown(Point point)
        {
            this.MouseLeftButtonDownOverride(point);
        }
        protected virtual void MouseLeftButtonDownOverride(Point point)
        { }
        public void MouseLeftButtonUp(Point point, Bounds? itemSurfaceSelection)
        {
            this.MouseLeftButtonUpOverride(point, itemSurfaceSelection);
        }
        protected virtual void MouseLeftButtonUpOverride(Point point, Bounds? itemSurfaceSelection)
        { }
        public void MouseLeftButtonDoubleClick(Point point, IInputElement target)
        {
            ICommand cmd = this.MouseDoubleClickCommand;
            if (cmd != null)
            {
                // The click point is the argument for both CanExecute and Execute, and with no
                // command bound the double-click is ignored.
                if (cmd.CanExecute(point))
                {
                    cmd.Execute(point);
                }
            }
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
