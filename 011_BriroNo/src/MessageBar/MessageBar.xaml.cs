using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using VevaInterfaces.VevaTypes;
using MileDex;
using MileDex.WPF;
using MileDex.WPF.AttachableAnimations;

namespace BriroNo.MessageBar
{
    /// <summary>
    /// a MessageBar like in console
    /// </summary>
    public partial class MessageBar
    {
        /// <summary>
        /// Captured once at construction, so the bar always tracks the window that was the
        /// application's main window when it was created.
        /// </summary>
        private readonly Window _mainWindow = Application.Current.MainWindow;

        /// <summary>
        /// Holds either an ICommand or a HintOptionalButtonCallback; any other type only produces a
        /// logged error on click.
        /// </summary>
        private object _optionalButtonCallbackOrCommand;

        /// <summary>
        /// True while the main window is below the minimum size, in which case the bar stays
        /// collapsed even after Show.
        /// </summary>
        private bool _hideDueToReducedMainWindowSize;

        #region Events

        /// <summary>
        /// occurs when the message bar has been closed.
        /// </summary>
        public event EventHandler Closed;

        #endregion

        #region Dependency Properties

        /// <summary>
        /// The title property
        /// </summary>
        public static readonly DependencyProperty TitleProperty
            = DependencyProperty.Register(SysUtils.GetDependencyPropertyShortName(nameof(TitleProperty)),
                typeof(string),
                typeof(MessageBar),
                new PropertyMetadata("Title"));

        /// <summary>
        /// gets or sets the title
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// The message property
        /// </summary>
        public static readonly DependencyProperty MessageProperty
            = DependencyProperty.Register(SysUtils.GetDependencyPropertyShortName(nameof(MessageProperty)),
                typeof(string),
                typeof(MessageBar),
                new PropertyMetadata("Message"));

        /// <summary>
        /// gets or sets the message
        /// </summary>
        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        /// <summary>
        /// gets or sets the image
        /// </summary>
        public HintImage Image
        {
            // The getter never reports the value last set: it returns Info in the designer and
            // None otherwise, so reading Image cannot restore a previous icon.
            get
            {
                if (WpfUtils.IsInDesignMode)
                    return HintImage.Info;

                return HintImage.None;
            }
            set
            {
                // None only collapses the image element and leaves the old Source in place; any
                // other value makes it visible again through SetImage.
                if (value == HintImage.None)
                {
                    _hintImage.Visibility = Visibility.Collapsed;
                    return;
                }

                // A HintImage without a case here keeps the empty name and builds a pack URI
                // ending in "/Images/.png".
                string imageName = string.Empty;
                switch (value)
                {
                    case HintImage.Help:
                        imageName = "help48";
                        break;
                    case HintImage.Info:
                        imageName = "info48";
                        break;
                    case HintImage.Search:
                        imageName = "search48";
                        break;
                    case HintImage.Shield:
                        imageName = "shield48";
                        break;
                    case HintImage.Warning:
                        imageName = "warning48";
                        break;
                    case HintImage.Stop:
                        imageName = "stop48";
                        break;
                }

                var image = WpfUtils.CreateFrozenBitmapImage(new Uri("pack://application:,,,/BriroNo;component/" +
                                                                          nameof(MessageBar) + "/Images/" + imageName + ".png"));
                SetImage(image);
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBar" /> class.
        /// </summary>
        public MessageBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// handles Loaded event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// sets hint image
        /// </summary>
        /// <param name="image"></param>
        public void SetImage(BitmapImage image)
        {
            _hintImage.Visibility = Visibility.Visible;
            _hintImage.Source = image;
        }

        /// <summary>
        /// shows the message box
        /// </summary>
        public bool Show(string title, string message,
            HintImage image = HintImage.None, 
            string buttonText = null, object buttonCallbackOrCommand = null, string buttonTooltipDescription = null)
        {
            // Image, Title and Message are all overwritten on every call, so a repeated Show
            // replaces the previous content entirely.
            Image = image;
            Title = title;
            Message = message;

            if (string.IsNullOrEmpty(buttonText))
            {
                _optionalButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                _optionalButton.Content = buttonText;
                // Only updated when a button text is given; with no text the previous callback
                // stays stored but the button is collapsed and cannot be clicked.
                _optionalButtonCallbackOrCommand = buttonCallbackOrCommand;

                if (string.IsNullOrEmpty(buttonTooltipDescription))
                {
                    _optionalButton.ToolTip = null;
                }
                else
                {
                    // Reuses an existing ScreenTip so repeated Show calls update its header and
                    // description instead of allocating a new one.
                    var screenTip = _optionalButton.ToolTip as ActiproSoftware.Windows.Controls.Ribbon.Controls.ScreenTip;
                    if (screenTip is null)
                    {
                        screenTip = new ActiproSoftware.Windows.Controls.Ribbon.Controls.ScreenTip();
                        _optionalButton.ToolTip = screenTip;
                    }

                    screenTip.Header = title;
                    screenTip.Description = buttonTooltipDescription;
                }

                _optionalButton.Visibility = Visibility.Visible;
            }

            // Removed first, so a repeated Show without Hide still leaves one handler, which Hide
            // removes.
            _mainWindow.SizeChanged -= OnMainWindowSizeChanged;
            _mainWindow.SizeChanged += OnMainWindowSizeChanged;

            // for the width depending on the button width
            double minimumMainWindowWidth = (_optionalButton.Visibility == Visibility.Visible ? 500 : 400);

            // for the height of about 6 lines with buttons and valid messages like [Treffer hervorheben] = 280 px
            // (only check if the main window is validly loaded)
            if (_mainWindow.ActualWidth.IsNotEqual(0d) &&
                _mainWindow.ActualHeight.IsNotEqual(0d))
            {
                // Skipped while the window has zero width or height (not laid out yet), so the bar
                // is shown then. Example: with the button a 480 px wide window is too narrow
                // (limit 500); without it 400 px suffices; height must reach 280 px.
                _hideDueToReducedMainWindowSize = _mainWindow.ActualWidth < minimumMainWindowWidth || _mainWindow.ActualHeight < 280;
                // Returns false without making the bar visible; the size handler still shows it
                // later once the window grows past the limits.
                if (_hideDueToReducedMainWindowSize)
                    return false;
            }

            Visibility = Visibility.Visible;

            // Direction must be set before the animation type so the slide-in uses it.
            AnimationBehavior.SetDirection(this, AnimationDirection.Right);
            AnimationBehavior.SetAttachAnimation(this, AnimationType.SlideSmooth);

            return true;
        }

        private void OnMainWindowSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var newWindowWidth = e.NewSize.Width;
            var newWindowHeight = e.NewSize.Height;

            // for the width depending on the button width
            double minimumMainWindowWidth = (_optionalButton.Visibility == Visibility.Visible ? 500 : 400);
            // Same limits as in Show: 500 px wide with the optional button, 400 px without, and
            // 280 px high in every case.
            _hideDueToReducedMainWindowSize = newWindowWidth < minimumMainWindowWidth || newWindowHeight < 280;

            // if message is visible keep it show
            if (Visibility == Visibility.Visible)
            {
                if (_hideDueToReducedMainWindowSize)
                {
                    // Collapses immediately, without the slide-out animation that Hide uses.
                    Visibility = Visibility.Collapsed;
                }
                return;
            }

            // if message is hidden keep it hide
            if (Visibility == Visibility.Collapsed)
            {
                // A collapsed bar reappears whenever the window is large enough again; this runs
                // only while the handler is subscribed, between Show and Hide.
                if (!_hideDueToReducedMainWindowSize)
                {
                    Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// hides the message box
        /// </summary>
        public void Hide()
        {
            AnimationBehavior.SetDirection(this, AnimationDirection.Left);
            AnimationBehavior.SetAttachAnimation(this, AnimationType.SlideSmoothOut);

            // Unsubscribing here stops the size handler from making a closed bar visible again.
            _mainWindow.SizeChanged -= OnMainWindowSizeChanged;
            _hideDueToReducedMainWindowSize = false;
        }

        /// <summary>
        /// handles <see cref="_optionalButton"/> click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOptionalButtonClick(object sender, RoutedEventArgs e)
        {
            // An ICommand takes precedence, and it receives the clicked button as its parameter.
            var command = _optionalButtonCallbackOrCommand as ICommand;
            if (command != null)
            {
                command.Execute(sender);
                return;
            }

            var hintOptionalButtonCallback = _optionalButtonCallbackOrCommand as HintOptionalButtonCallback;
            if (hintOptionalButtonCallback != null)
            {
                hintOptionalButtonCallback(sender);
                return;
            }

            Logger.WriteError("Illegal parameter type with MessageBarText. Only HintOptionalButtonCallback or ICommand are allowed!\n" + Message);
        }

        /// <summary>
        /// handles close button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            Hide();
            // Raised after Hide, so subscribers see the bar already unsubscribed from size
            // changes.
            Closed?.Invoke(this, e);
        }
    }
}
