using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BriroNo.EditableTextBlock
{
    /// -----------------------------------------------------------------------------------------------------------------
    /// <summary>   TextBox / TextBlock combined Control to provide a text editable text block. 
    /// 
    ///             Shows a textbox that can be edited by the user when set to IsEditable </summary>
    /// -----------------------------------------------------------------------------------------------------------------
    public partial class EditableTextBlockControl
    {
        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register
        (
            MileDex.SysUtils.GetDependencyPropertyShortName(nameof(IsEditableProperty)),
            typeof(bool),
            typeof(EditableTextBlockControl),
            new PropertyMetadata((false), OnIsEditableChanged)
        );

        /// <summary>
        /// Defaults to null. The TextBox updates it on every keystroke, not only on commit.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register
        (
            MileDex.SysUtils.GetDependencyPropertyShortName(nameof(TextProperty)),
            typeof(string),
            typeof(EditableTextBlockControl),
            new PropertyMetadata()
        );

        private bool _actOnLostFocus = false;
        public string PreviousText { get; private set; }

        /// <summary>
        /// Exposes the inner TextBox so callers can reach it directly.
        /// </summary>
        public TextBox EditControl { get { return TextBoxName; } }

        /// <summary>
        /// Raised on commit only, by Enter or by losing focus during a session. Escape does not
        /// raise it.
        /// </summary>
        public event EventHandler EditEnding;

        /// ---------------------------------------------------------------------------------------------------
        /// ### <summary>
        /// Gets/Sets whether the TextBlock (and Focus) is editable 
        /// </summary>
        /// ---------------------------------------------------------------------------------------------------
        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set
            {
                SetValue(dp: IsEditableProperty, value: value);
            }
        }

        /// ---------------------------------------------------------------------------------------------------
        /// ### <summary>
        /// Change event fired when the IsEditable property of the control is set
        /// </summary>
        ///
        /// <param name="d">   The dependency object. </param>
        /// <param name="e">   The e. </param>
        /// ---------------------------------------------------------------------------------------------------
        private static void OnIsEditableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EditableTextBlockControl ebt = d as EditableTextBlockControl;
            // Recorded only on a change to true. Setting true while already true raises no change,
            // so the saved value stays the one from the start of the session.
            if (ebt != null && (bool)e.NewValue)
                ebt.PreviousText = ebt.Text;
        }

        /// ---------------------------------------------------------------------------------------------------
        /// ### <summary>
        /// Gets/Sets the current Text of the TextBox
        /// </summary>
        ///
        /// <returns>   string </returns>
        /// ---------------------------------------------------------------------------------------------------
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(dp: TextProperty, value: value); }
        }

        /// ---------------------------------------------------------------------------------------------------
        /// ### <summary>   Initializes a new instance of the EditableTextBlock.EditableTextBlockControl class. </summary>
        /// ---------------------------------------------------------------------------------------------------
        public EditableTextBlockControl()
        {
            InitializeComponent();
        }

        /// ---------------------------------------------------------------------------------------------------
        /// ### <summary>   Reverts to the previously saved Text value. </summary>
        /// ---------------------------------------------------------------------------------------------------
        public void RevertText()
        {
            // PreviousText is null until editing has started once, so calling this earlier sets
            // Text to null.
            Text = PreviousText;
        }

        /// ---------------------------------------------------------------------------------------------------
        /// ### <summary>   Event Handler for when TextBoxName IsVisible property changes. </summary>
        ///
        /// <param name="sender">  Source of the event. </param>
        /// <param name="e">       Dependency Property Changed Event Args. </param>
        /// ---------------------------------------------------------------------------------------------------
        private void OnTextBoxNameIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Every time the textbox becomes visible - it's because we want to edit again, so record this as
            // a new editing session. This avoids problems caused by the frozen DataContext of the Items in Tree View
            if ((bool)(e.NewValue)) StartEditing();
        }

        /// ---------------------------------------------------------------------------------------------------
        /// ### <summary>   Event Handler for when TextBoxName loses focus. </summary>
        ///
        /// <param name="sender">  Source of the event. </param>
        /// <param name="e">       Routed Event Args. </param>
        /// ---------------------------------------------------------------------------------------------------
        private void OnTextBoxNameLostFocus(object sender, RoutedEventArgs e)
        {
            if (_actOnLostFocus)
            {
                EndEditing(true);
                // Marked handled so the event does not bubble further up once the edit has ended.
                e.Handled = true;
            }
        }

        /// ---------------------------------------------------------------------------------------------------
        /// ### <summary>   Event Handler for the key down of the TextBoxName. </summary>
        ///
        /// <param name="sender">  Source of the event. </param>
        /// <param name="e">       Key Event Args. </param>
        /// ---------------------------------------------------------------------------------------------------
        private void OnTextBoxNameKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Marked handled so Enter and Escape do not bubble to ancestors after ending the
                // edit.
                EndEditing(true); e.Handled = true;
            }
            else
            if (e.Key == Key.Escape)
            {
                EndEditing(false); e.Handled = true;
            }
        }

        /// ---------------------------------------------------------------------------------------------------
        /// ### <summary>   Begins the editing. </summary>
        /// ---------------------------------------------------------------------------------------------------
        private void StartEditing()
        {
            TextBoxName.Focus();
            TextBoxName.SelectAll();
            // Set only after focus is given, so the box losing focus outside an editing session
            // does nothing.
            _actOnLostFocus = true;
        }

        /// ---------------------------------------------------------------------------------------------------
        /// ### <summary>   Ends the editing. </summary>
        ///
        /// <param name="commit">   true to commit any pending changes. </param>
        /// ---------------------------------------------------------------------------------------------------
        private void EndEditing(bool commit)
        {
            // Cleared before IsEditable is reset, so that a LostFocus raised while the box is
            // being hidden does not run EndEditing again and raise EditEnding a second time, or
            // raise it after an Escape.
            _actOnLostFocus = false;
            IsEditable = false;
            if (commit)
            {
                // Raised after IsEditable is false, so listeners see the control back in display
                // mode. Text holds the edited value and PreviousText the value from when editing
                // began.
                EditEnding?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                // Text has already followed every keystroke through the two-way binding, so
                // cancelling has to write the saved value back. PreviousText is not overwritten
                // here because OnIsEditableChanged records it only on a change to true.
                RevertText();
            }
        }
    }
}
