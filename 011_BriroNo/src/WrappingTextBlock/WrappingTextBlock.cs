/*
 * On first load, the control removes itself from its parent and puts a Canvas in its old place.
 * The Canvas holds a new wrapping TextBlock that gets this control's text and padding, and the
 * Canvas takes over the margin and any Grid or DockPanel placement. Two bindings then tie the
 * inner block's width to the Canvas and the Canvas's height to the inner block, so the text wraps
 * at whatever width layout gives the Canvas. Parents other than Panel, ContentControl or Decorator
 * throw.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace BriroNo.WrappingTextBlock
{
    public class WrappingTextBlock : TextBlock
    {
        public WrappingTextBlock()
        {
            // The Loaded method handles the bulk of setup.
            this.Loaded += this.OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when an element re-enters the visual tree, so unsubscribing
            // makes the swap run once.
            this.Loaded -= this.OnLoaded;

            // Attached layout values are read from this control so the Canvas can take the same
            // cell, span or dock side.
            object column = null;
            object row = null;
            object columnSpan = null;
            object rowSpan = null;
            object dock = null;

            var parentPanel = this.Parent as Panel;
            var index = 0;
            ContentControl parentContentControl = null;
            Decorator parentDecorator = null;

            if (parentPanel != null)
            {
                if (parentPanel is Grid)
                {
                    column = this.GetValue(Grid.ColumnProperty);
                    row = this.GetValue(Grid.RowProperty);
                    columnSpan = this.GetValue(Grid.ColumnSpanProperty);
                    rowSpan = this.GetValue(Grid.RowSpanProperty);
                }
                else if (parentPanel is DockPanel)
                {
                    dock = this.GetValue(DockPanel.DockProperty);
                }

                // The position is kept so the Canvas goes back at the same index, keeping sibling
                // order. In a DockPanel, that order decides how space is shared out.
                index = parentPanel.Children.IndexOf(this);
                parentPanel.Children.RemoveAt(index);
            }
            else
            {
                parentContentControl = this.Parent as ContentControl;
                if (parentContentControl != null)
                {
                    // A ContentControl holds one child, so it is cleared here and given the Canvas
                    // further down.
                    parentContentControl.Content = null;
                }
                else
                {
                    parentDecorator = this.Parent as Decorator;
                    if (parentDecorator != null)
                    {
                        parentDecorator.Child = null;
                    }
                    else
                    {
                        // A null Parent also ends up here.
                        throw new InvalidOperationException("WrappingTextBlock does not handle this parent type: " + this.Parent?.GetType().Name);
                    }
                }
            }

            // WrapWithOverflow breaks lines at spaces and lets a word too long for the width run
            // past the edge instead of splitting it.
            var innerTextBlock = new TextBlock
            {
                Text = Text,
                Padding = Padding,
                TextWrapping = TextWrapping.WrapWithOverflow
            };

            var wrappingCanvas = new Canvas
            {
                Margin = Margin,
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };

            if (parentPanel is Grid)
            {
                wrappingCanvas.SetValue(Grid.ColumnProperty, column);
                wrappingCanvas.SetValue(Grid.RowProperty, row);
                wrappingCanvas.SetValue(Grid.ColumnSpanProperty, columnSpan);
                wrappingCanvas.SetValue(Grid.RowSpanProperty, rowSpan);
            }
            else if (parentPanel is DockPanel)
            {
                wrappingCanvas.SetValue(DockPanel.DockProperty, dock);
            }

            wrappingCanvas.Children.Add(innerTextBlock);

            if (parentPanel != null)
            {
                parentPanel.Children.Insert(index, wrappingCanvas);
            }
            else if (parentContentControl != null)
            {
                parentContentControl.Content = wrappingCanvas;
            }
            else
            {
                parentDecorator.Child = wrappingCanvas;
            }

            // A Canvas gives its children no width limit, so the inner block gets the Canvas's
            // laid-out width to wrap against.
            var widthBinding = new Binding("ActualWidth")
            {
                Source = wrappingCanvas
            };
            innerTextBlock.SetBinding(WidthProperty, widthBinding);

            // A Canvas takes no size from its children, so its height follows the wrapped text's
            // height. This lets the parent make room for every line.
            var heightBinding = new Binding("ActualHeight")
            {
                Source = innerTextBlock
            };
            wrappingCanvas.SetBinding(HeightProperty, heightBinding);
        }
    }
}
