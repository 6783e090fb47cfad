namespace MileDex.WPF
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;

    /// <summary>
    /// Static helpers for WPF code; the extension methods here need this class to stay static and
    /// non-generic.
    /// </summary>
    public static class WpfUtils
    {
        /* This ScaleTransform can be used to swap the Y direction between screen and calculation coordinates */
        public static readonly ScaleTransform InvertedScreenTransform;

        private static Nullable<Boolean> _isInDesignMode;

        /// <summary>
        /// The transform is frozen once here so the shared instance cannot be changed and can be
        /// read from any thread.
        /// </summary>
        static WpfUtils()
        {
            InvertedScreenTransform = new ScaleTransform(1.0, -1.0);
            InvertedScreenTransform.Freeze();
        }

        /// <summary>
        /// The window that hosts the element, or null.
        /// </summary>
        public static Window GetWindow(this DependencyObject dependencyObject) => Window.GetWindow(dependencyObject);

        public static Boolean IsInDesignMode
        {
            get
            {
                // The answer is computed once and cached for the lifetime of the process.
                if (!_isInDesignMode.HasValue)
                {
                    // The default value of the IsInDesignMode metadata is true when the WPF
                    // designer hosts the control.
                    DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(DesignerProperties.IsInDesignModeProperty, typeof(FrameworkElement));
                    _isInDesignMode = (Boolean)descriptor.Metadata.DefaultValue;

                    // If the metadata says no design mode, a host process named devenv is still
                    // treated as design mode.
                    if (!_isInDesignMode.Value)
                    {
                        using (Process process = Process.GetCurrentProcess())
                        {
                            if (process.ProcessName.StartsWith("devenv", StringComparison.Ordinal))
                            {
                                _isInDesignMode = true;
                            }
                        }
                    }
                }
                return _isInDesignMode.Value;
            }
        }

        /// <summary>
        /// A point is 1/72 inch and a WPF pixel is 1/96 inch, so 12 points become 16 pixels.
        /// </summary>
        public static Double PointsToPixels(Double points, Boolean useFullPixels = true)
        {
            Double pixels = points * 96.0 / 72.0;
            if (useFullPixels)
            {
                // Adding 0.5 before truncating rounds positive values to the nearest whole number:
                // 10.6 gives 11. Negative values are not rounded symmetrically.
                pixels = (Int32)(pixels + 0.5);
            }
            return pixels;
        }

        public static Double PixelsToPoints(Double pixels, Boolean useFullPoints = true)
        {
            // 16 pixels become 12 points. Rounding works the same way as in PointsToPixels.
            Double points = pixels * 72f / 96f;
            if (useFullPoints)
            {
                points = (Int32)(points + 0.5);
            }
            return points;
        }

        /// <summary>
        /// Polls every Key value, so the cost grows with the size of the enum; the first key found
        /// down ends the loop.
        /// </summary>
        public static Boolean IsAnyKeyDown()
        {
            foreach (Key key in Enum.GetValues(typeof(Key)))
            {
                if (key != Key.None && Keyboard.IsKeyDown(key))
                {
                    return true;
                }
            }
            return false;
        }

        // https://stackoverflow.com/questions/1431030/wpf-textbox-selectall
        // GotFocus="OnGotFocusSelectAll"
        public static void OnGotFocusSelectAll(object sender, RoutedEventArgs e)
        {
            // SelectAll is posted at Input priority so it runs after the mouse click that gave
            // focus. Otherwise that click would place the caret and undo the selection.
            if (sender is TextBox)
            {
                TextBox textBox = sender as TextBox;
                textBox.Dispatcher.BeginInvoke(new Action(textBox.SelectAll), DispatcherPriority.Input, null);
                return;
            }
            if (sender is PasswordBox)
            {
                PasswordBox passwordBox = sender as PasswordBox;
                passwordBox.Dispatcher.BeginInvoke(new Action(passwordBox.SelectAll), DispatcherPriority.Input, null);
                return;
            }
            if (sender is ComboBox)
            {
                ComboBox comboBox = sender as ComboBox;
                // Only an editable, focusable ComboBox has a text part to select.
                if (comboBox.IsEditable && comboBox.Focusable)
                {
                    TextBox combotextbox = comboBox.GetTextBox();
                    // GetTextBox may return null, so the null-conditional operator skips the call
                    // in that case.
                    combotextbox?.Dispatcher.BeginInvoke(new Action(combotextbox.SelectAll), DispatcherPriority.Input, null);
                }
            }
        }

        /// <summary>
        /// Depth-first search: a child is tested before its own subtree, and the first match at any
        /// depth is returned. A null start gives null.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject obj)
            where T : DependencyObject
        {
            if (obj != null)
            {
                for (Int32 intr = 0; intr < VisualTreeHelper.GetChildrenCount(obj); intr++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(obj, intr);
                    if (child is T)
                    {
                        return (T)child;
                    }
                    T childItem = FindVisualChild<T>(child);
                    if (childItem != null)
                    {
                        return childItem;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Walks up the visual tree only and never includes the child itself. It returns null at
        /// the root.
        /// </summary>
        public static T FindParent<T>(DependencyObject child)
            where T : DependencyObject
        {
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);
            if (parentObject == null) return null;
            if (parentObject is T) return parentObject as T;
            return FindParent<T>(parentObject);
        }

        /// <summary>
        /// Counts every descendant visual, not including the root, so a root with two leaf children
        /// gives 2.
        /// </summary>
        public static int GetVisualTreeComplexity(Visual visual)
        {
            Int32 complexity = 0;
            return GetVisualTreeComplexity(visual, complexity);
        }

        static Int32 GetVisualTreeComplexity(Visual visual, Int32 complexity)
        {
            Int32 count = complexity;
            for (int intr = 0; intr < VisualTreeHelper.GetChildrenCount(visual); intr++)
            {
                // The cast throws if a child is a Visual3D or any other non-Visual type.
                Visual child = (Visual)VisualTreeHelper.GetChild(visual, intr);
                // The pre-increment counts this child before its subtree is added.
                count = GetVisualTreeComplexity(child, ++count);
            }
            return count;
        }

        /// <summary>
        /// Throws instead of returning null, so the caller can tell a missing key from a resource
        /// of the wrong type.
        /// </summary>
        public static T GetApplicationResource<T>(string resourceKey) where T : class
        {
            object myResource = Application.Current.TryFindResource(resourceKey);
            if (myResource == null) throw new Exception("Missing resource");
            T theResource = myResource as T;
            if (theResource == null) throw new Exception("Wrong resource type");
            return theResource;
        }

        public static FlowDocument CreateFlowDocumentFromRTFString(string rtfText, int pagePadding = 4)
        {
            FlowDocument flowDocument = new FlowDocument { PagePadding = new Thickness(pagePadding) };

            // Null or blank input yields an empty document with padding only.
            if (!String.IsNullOrWhiteSpace(rtfText))
            {
                TextRange textRange = new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd);
                // The RTF text is fed to the loader as UTF-8 bytes.
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(rtfText)))
                {
                    textRange.Load(ms, DataFormats.Rtf);
                }
            }

            return flowDocument;
        }

        /// <summary>
        /// Copies the given <see cref="FrameworkElement"/> to the clipboard.
        /// </summary>
        /// <param name="element">The <see cref="FrameworkElement"/> part, that should be copied.</param>
        /// <param name="targetWidth">Target width of the generated image.
        /// <para>If not specified, the actual <see cref="FrameworkElement"/> width is used.</para>
        /// </param>
        /// <param name="targetHeight">Target height of the generated image.
        /// <para>If not specified, the actual <see cref="FrameworkElement"/> height is used.</para>
        /// </param>
        /// <remarks>Please always set a Background on the <see cref="FrameworkElement"/>, otherwise the element is copied, but with transparency.</remarks>
        public static void CopyFrameworkElementToClipboard(FrameworkElement element, Double targetWidth = Double.NaN, Double targetHeight = Double.NaN)
        {
            if (element == null) return;

            if (Double.IsNaN(targetWidth)) targetWidth = element.ActualWidth;
            if (Double.IsNaN(targetHeight)) targetHeight = element.ActualHeight;

            // The original transform is saved here and put back at the end.
            Transform origLayoutTransform = element.LayoutTransform;
            // An identity transform and a layout pass give the element's unscaled size.
            element.LayoutTransform = new ScaleTransform(1, 1);
            element.UpdateLayout();
            Double actualHeight = element.ActualHeight;
            Double actualWidth = element.ActualWidth;
            // Scales the element by target over actual, so at the 96 DPI passed below it fills the
            // image of targetWidth by targetHeight pixels.
            element.LayoutTransform = new ScaleTransform(targetWidth / actualWidth, targetHeight / actualHeight);
            element.UpdateLayout();

            // A white rectangle is rendered first so transparent areas do not stay transparent on
            // the clipboard.
            DrawingVisual background = new DrawingVisual();
            using (DrawingContext dc = background.RenderOpen())
            {
                Rect backgroundRect = new Rect(new Point(0, 0), new Size(targetWidth, targetHeight));
                dc.DrawRectangle(Brushes.White, null, backgroundRect);
            }

            // The casts truncate the target size, so a width of 99.7 gives 99 pixels.
            RenderTargetBitmap renderBitmap = new RenderTargetBitmap((Int32)targetWidth, (Int32)targetHeight, 96, 96, PixelFormats.Default);
            renderBitmap.Render(background);
            renderBitmap.Render(element);
            Clipboard.Clear();
            Clipboard.SetImage(renderBitmap);

            element.LayoutTransform = origLayoutTransform;
            element.UpdateLayout();
        }

        /// <summary>
        /// Creates a frozen BitmapImage, that can be accessed from any thread. Use it instead of native BitmapImage, whenever you can.
        /// </summary>
        /// <param name="uri">The Uri to load the image from.</param>
        /// <returns>A frozen BitmapImage, that can be accessed from any thread.</returns>
        public static BitmapImage CreateFrozenBitmapImage(Uri uri)
        {
            BitmapImage bitmapImage = null;
            // A null uri is logged and returns null instead of throwing.
            if (uri == null)
            {
                Logger.WriteError("Uri parameter is null!");
            }
            else
            {
                bitmapImage = new BitmapImage(uri);
                // The image is only frozen when CanFreeze is true; otherwise it stays bound to the
                // creating thread.
                if (bitmapImage.CanFreeze)
                {
                    bitmapImage.Freeze();
                }
            }
            return bitmapImage;
        }

        /// <summary>
        /// Creates a frozen BitmapSource, that can be accessed from any thread. Use it instead of native DrawingVisual, whenever you can.
        /// </summary>
        /// <param name="width">Width of the bitmap.</param>
        /// <param name="height">Height of the bitmap.</param>
        /// <param name="dpi">DPI of the bitmap.</param>
        /// <param name="render">The rendering routine, that draws the bitmap.</param>
        /// <returns>A frozen BitmapSource, that can be accessed from any thread.</returns>
        public static BitmapSource CreateFrozenBitmapSource(Int32 width, Int32 height, Double dpi, Action<DrawingContext> render)
        {
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext drawingContext = visual.RenderOpen())
            {
                // The drawing context must be closed by the using block before rendering, or the
                // visual has no content.
                render(drawingContext);
            }
            RenderTargetBitmap bitmap = new RenderTargetBitmap(width, height, dpi, dpi, PixelFormats.Default);
            bitmap.Render(visual);
            if (bitmap.CanFreeze)
            {
                bitmap.Freeze();
            }
            return bitmap;
        }

        /// <summary>
        /// Flushes pending WPF binding operations on the current thread <see cref="Dispatcher"/>.
        /// </summary>
        public static void FlushPendingBindingOperations()
        {
            // Invoking at ApplicationIdle priority returns only after all queued work of higher
            // priority, such as binding updates, has run.
            if (CanFlushBindingOperations())
            {
                Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.ApplicationIdle, (Action)(() => { }));
            }
        }

        private static Boolean CanFlushBindingOperations()
        {
            // Reads a private Dispatcher field by reflection. Invoke is not allowed while
            // processing is disabled, so the flush is skipped unless the count is 0 or the field
            // does not exist.
            System.Reflection.FieldInfo disableProcessingCountField = typeof(Dispatcher).GetField("_disableProcessingCount", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            return disableProcessingCountField != null && (Int32)disableProcessingCountField.GetValue(Dispatcher.CurrentDispatcher) == 0;
        }
    }
}
