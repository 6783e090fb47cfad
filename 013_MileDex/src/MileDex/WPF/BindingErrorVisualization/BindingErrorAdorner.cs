/*
 * Adorns an element with a 16x16 error or warning icon whose tooltip shows a data-binding message.
 * Setting ErrorText, or passing a non-empty text to a constructor, builds the icon through
 * CreateChild. An empty or null text removes it through RemoveChild. The single Image is held in
 * _child and exposed to WPF as the only visual child, and the measure and arrange overrides size
 * it to the icon and center it on the adorned element's top-left corner. IsWarning must be set
 * before the text, since only CreateChild reads it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using MileDex.WPF.MarkupExtensions;

namespace MileDex.WPF.BindingErrorVisualization
{
    /// <summary>
    /// A Simple raw adorner to show that one of properties wrapped by the control has binding error
    /// </summary>
    public class BindingErrorAdorner : Adorner
    {
        private string _errorText;
        private FrameworkElement _child;

        public string ErrorText
        {
            get { return _errorText; }
            set
            {
                _errorText = value;

                // Any non-empty value rebuilds the icon, so assigning the same text again still
                // replaces the child; null and empty both remove it.
                if (!string.IsNullOrEmpty(_errorText))
                    CreateChild();
                else
                    RemoveChild();
            }
        }

        public bool IsWarning { get; set; }

        public BindingErrorAdorner(UIElement adornedElement) : base(adornedElement)
        {
            // Focusable is false so the adorner never takes keyboard focus away from the element
            // it decorates.
            Focusable = false;
            if (!string.IsNullOrEmpty(_errorText))
            {
                CreateChild();
            }
        }

        public BindingErrorAdorner(UIElement adornedElement, string errorText) : base(adornedElement)
        {
            Focusable = false;
            _errorText = errorText;
            if (!string.IsNullOrEmpty(_errorText))
            {
                CreateChild();
            }
        }

        public BindingErrorAdorner(UIElement adornedElement, string errorText, bool isWarning) : base(adornedElement)
        {
            Focusable = false;
            IsWarning = isWarning;
            _errorText = errorText;
            if (!string.IsNullOrEmpty(_errorText))
            {
                CreateChild();
            }
        }

        private void CreateChild()
        {
            // Clearing first keeps at most one visual child, which VisualChildrenCount and
            // GetVisualChild rely on.
            RemoveChild();

            var resourceName = IsWarning ? "IconWarning" : "IconError";

            var canvas = (Canvas)Application.Current.Resources[resourceName];
            // A missing key makes the indexer return null, so the vector image dictionary is
            // merged into the application resources and the lookup is retried once; a second miss
            // throws. After one merge, later icons find the key directly.
            if (canvas == null)
            {
                Logger.WriteInfo($"Canvas with Key '{resourceName}' not found in Application Resources. Merging '/Resources/VectorImages.xaml' into Application Resources.");
                {
                    var m = new ResourceDictionary();
                    Uri resourceLocator = new Uri("/MileDex;component/Resources/VectorImages.xaml", UriKind.Relative);
                    m.Source = resourceLocator;
                    Application.Current.Resources.MergedDictionaries.Add(m);
                }
                canvas = (Canvas)Application.Current.Resources[resourceName];
                if (canvas == null)
                {
                    throw new InvalidOperationException("Wrong resource setup - need Canvas with specified keys (resourceName)");
                }
            }
            var img = canvas.GetBitmap(16);

            var image = new Image
            {
                Width = 16,
                Height = 16,
                Source = img,
                Stretch = Stretch.Uniform
            };

            var tooltip = new StackPanel
            {
                Background = SystemColors.InfoBrush,
                Margin = new System.Windows.Thickness(-6, -4, -6, -4)
            };

            var titleTextBlock = new TextBlock
            {
                FontWeight = FontWeights.Bold,
                Text = IsWarning ? "Data Binding Warning" : "Data Binding Error",
                Padding = new Thickness(5)
            };

            // Puts one clause of the binding message on each line: "a; b.
            // BindingExpression:Path=X" becomes "a", "b." and "Path=X" on three lines.
            var errorTextBlock = new TextBlock
            {
                Text = ErrorText.Replace("; ", "\n").Replace(". BindingExpression:Path", ".\nPath"),
                TextWrapping = TextWrapping.Wrap,
                Padding = new Thickness(5, 0, 5, 5),
                MinWidth = 200
            };

            tooltip.Children.Add(titleTextBlock);
            tooltip.Children.Add(errorTextBlock);
            image.ToolTip = tooltip;

            _child = image;

            // AddVisualChild links the image into the visual tree, and the overrides below report
            // it so WPF measures, arranges and renders it.
            AddVisualChild(_child);

            InvalidateMeasure();
        }

        private void RemoveChild()
        {
            if (_child == null)
                return;

            RemoveVisualChild(_child);
            InvalidateMeasure();
            _child = null;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            if (_child == null)
                return base.MeasureOverride(constraint);

            // The 100x100 limit is ample for the 16x16 image, so the adorner's desired size is the
            // icon's own size.
            _child.Measure(new Size(100, 100));
            return _child.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (_child == null)
                return finalSize;

            // Shifts the icon back by half its size in each direction: a 16x16 icon is arranged at
            // (-8, -8), centering it on the adorned element's top-left corner.
            var position = new Point { X = 0 };
            position.X -= _child.DesiredSize.Width / 2;
            position.Y = _child.DesiredSize.Height / 2 * -1;

            _child.Arrange(new Rect(position, _child.DesiredSize));

            return base.ArrangeOverride(finalSize);
        }

        protected override int VisualChildrenCount
        {
            get
            {
                if (_child != null)
                    return 1;

                return 0;
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            if (index == 0 && _child != null)
                return _child;

            return base.GetVisualChild(index);
        }
    }
}
