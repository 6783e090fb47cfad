using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BriroNo.Adorners
{
    /// <summary>A square handle that drags a point or an edge of an element.</summary>
    public class ResizeThumb : Border
    {
        public ResizeThumb()
        {
            Width = Height = 8;
            Background = Brushes.White;
            BorderBrush = Brushes.Black;
            BorderThickness = new Thickness(1);
        }

        public PlacementAlignment Alignment { get; set; }
    }

    /// <summary>A round handle that turns an element.</summary>
    public class RotateThumb : Border
    {
        public RotateThumb()
        {
            Width = Height = 10;
            CornerRadius = new CornerRadius(5);
            Background = Brushes.LightGreen;
            BorderBrush = Brushes.Black;
            BorderThickness = new Thickness(1);
        }
    }

    /// <summary>A transparent area over an element's label that opens its editor when clicked.</summary>
    public class ContainerEditThumb : Border
    {
        public ContainerEditThumb()
        {
            MinWidth = MinHeight = 16;
            Background = Brushes.Transparent;
            Cursor = System.Windows.Input.Cursors.IBeam;
        }
    }

    /// <summary>A button that adds a point.</summary>
    public class PlusButton : Button
    {
        public PlusButton()
        {
            Content = "+";
            Padding = new Thickness(0);
            FontSize = 10;
        }
    }

    /// <summary>A button that removes a point.</summary>
    public class MinusButton : Button
    {
        public MinusButton()
        {
            Content = "\u2212";
            Padding = new Thickness(0);
            FontSize = 10;
        }
    }

    /// <summary>A half-transparent preview of the image file that is dragged over the map.</summary>
    public class ImagePreviewAdorner : Image
    {
        public ImagePreviewAdorner(FileInfo file)
        {
            Opacity = 0.6;
            Stretch = Stretch.Uniform;
            IsHitTestVisible = false;
            try
            {
                Source = new BitmapImage(new Uri(file.FullName));
            }
            catch (Exception e) when (e is NotSupportedException || e is IOException)
            {
                // A file that is not an image shows no preview.
            }
        }
    }

    /// <summary>The rubber-band frame of a range selection.</summary>
    public class SelectionVisualization : Border
    {
        public SelectionVisualization()
        {
            IsHitTestVisible = false;
            BorderBrush = SystemColors.HighlightBrush;
            BorderThickness = new Thickness(1);
            Background = new SolidColorBrush(Color.FromArgb(0x30, SystemColors.HighlightColor.R, SystemColors.HighlightColor.G, SystemColors.HighlightColor.B));
        }
    }
}
