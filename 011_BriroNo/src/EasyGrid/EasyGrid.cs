using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BriroNo.EasyGrid
{
    /// <summary>
    /// a grid whose rows and columns can be defined as <see cref="GridLengthCollection"/>s
    /// </summary>
    public class EasyGrid : Grid
    {
        private Window _parentWindow;

        protected override void OnInitialized(EventArgs e)
        {
            // Done in OnInitialized, where the grid may not yet be in a window; a null result
            // means no cleanup handler gets attached.
            _parentWindow = Window.GetWindow(this);
            if (_parentWindow != null)
            {
                // The main window is excluded, so grids in it are never torn down on close.
                if (Application.Current.MainWindow == _parentWindow)
                    _parentWindow = null;
                else
                    _parentWindow.Closed += OnParentWindowClosed;
            }
            base.OnInitialized(e);
        }

        private void OnParentWindowClosed(object sender, EventArgs e)
        {
            if (_parentWindow != null)
            {
                _parentWindow.Closed -= OnParentWindowClosed;

                // Clears definitions and bindings on close so the grid holds nothing from the
                // closed window.
                RowDefinitions.Clear();
                ColumnDefinitions.Clear();

                Rows = null;
                Columns = null;

                _parentWindow = null;

                BindingOperations.ClearAllBindings(this);
            }
        }

        /// <summary>
        /// gets or sets the Rows of the <see cref="EasyGrid"/> as a collection of <see cref="GridLength"/>s
        /// </summary>
        public GridLengthCollection Rows
        {
            // Write-only in practice: the getter always returns null, and the definitions are the
            // real state.
            get { return null; }
            set
            {
                // Null leaves the existing definitions unchanged, which is why the close handler's
                // null assignments clear nothing.
                if (value != null)
                {
                    RowDefinitions.Clear();
                    foreach (GridLength height in value)
                    {
                        RowDefinitions.Add(new RowDefinition { Height = height });
                    }
                }

            }
        }

        /// <summary>
        /// gets or sets the columns of the <see cref="EasyGrid"/> as a collection of <see cref="GridLength"/>s
        /// </summary>
        public GridLengthCollection Columns
        {
            get { return null; }
            set
            {
                if (value != null)
                {
                    ColumnDefinitions.Clear();
                    foreach (GridLength width in value)
                    {
                        ColumnDefinitions.Add(new ColumnDefinition { Width = width });
                    }
                }
            }
        }
    }
}
