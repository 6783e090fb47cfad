using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace BriroNo.Adorners.PlacemarkEdit
{
    /// <summary>
    /// Interaction logic for PlacemarkTextEditControl.xaml
    /// </summary>
    public partial class PlacemarkTextEditControl : UserControl
    {
        public PlacemarkTextEditControl()
        {
            InitializeComponent();
            //focus on the control once the control is visible
            this.IsVisibleChanged += (sender, args) =>
            {
                if ((bool)args.NewValue)
                {
                    //wait for the dispatcher to be ready
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Input,
                        new Action(() =>
                        {
                            PlacementTextBox.Focus();
                            Keyboard.Focus(PlacementTextBox);
                            // Selects all the text so typing replaces the current label.
                            PlacementTextBox.SelectAll();
                        }));
                }
            };
        }
    }
}
