/*
 * A WPF user control that scrolls its text upward through a canvas in an endless loop. The Text
 * dependency property copies each new value into the inner text block. When the control loads, it
 * centers the block horizontally and animates its Canvas.Bottom, with a cycle time that grows with
 * text length and shrinks with Speed.
 */
namespace BriroNo.MarqueeTextControl
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    public partial class MarqueeText : UserControl
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(MileDex.SysUtils.GetDependencyPropertyShortName(nameof(TextProperty)), typeof (string),
                typeof (MarqueeText),
                new PropertyMetadata(null, TextChanged));

        private static void TextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var marqueeTextControl = d as MarqueeText;
            if (marqueeTextControl != null)
            {
                // A null or non-string value clears the displayed text.
                marqueeTextControl.TextBlockMarquee.Text = e.NewValue as string;
            }
        }

        public string Text
        {
            get { return (string) GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Read only when the control loads, so a later change does not alter a running animation.
        /// </summary>
        public double Speed { private get; set; }

        public MarqueeText()
        {
            Speed = 7.0;
            InitializeComponent();
        }

        private void OnMarqueeTextLoaded(object sender, RoutedEventArgs e)
        {
            // For example, 35 characters at the default speed of 7 give a 5-second cycle.
            double timeBuildup = TextBlockMarquee.Text.Length/Speed;

            //Center the text
            double centerDelta = CanvasMain.ActualWidth - TextBlockMarquee.ActualWidth;
            // For example, a 300-wide canvas and a 200-wide text block give a left margin of 50.
            TextBlockMarquee.Margin = new Thickness(centerDelta/2, 0, 0, 0);

            // Starting at minus the block's height hides it below the canvas, and ending at the
            // canvas height pushes it past the top.
            var doubleAnimation = new DoubleAnimation
            {
                From = -TextBlockMarquee.ActualHeight,
                To = CanvasMain.ActualHeight,
                RepeatBehavior = RepeatBehavior.Forever,
                Duration = new Duration(System.TimeSpan.FromSeconds(timeBuildup))
            };
            TextBlockMarquee.BeginAnimation(Canvas.BottomProperty, doubleAnimation);
        }
    }
}
