using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using VevaInterfaces.VevaTypes;


namespace MileDex.WPF.MarkupExtensions {
	/// <summary>
	/// Renders a VectorImage (Canvas) to a Bitmap.
	/// You can change its size by setting the RenderSize.
	/// Use this to create icons with different sizes from a single/base VectorImage.
	/// Recommended order of setting parameters: Source -> DefaultSize -> Scale -> UnscaledImage
	/// </summary>
	[ValueConversion(typeof(string), typeof(ImageSource))]
	[MarkupExtensionReturnType(typeof(IValueConverter))]
	public class VectorImageExtension : MarkupExtension, IValueConverter {

		private static int _createdBitmaps;

		/// <summary>
		/// Used when no Image is explicitly provided and null should be returned,
		/// to prevent return value difference between call from Converter and MarkupExtension.
		/// Important in MetroRibbon TemplateBinding Icon (call seems to be from Converter)!
		/// </summary>
		private const string FallbackImageString = "Construction";

		/// <summary>
		/// Multi-level cache: ImageSource classes is cached in a Dictionary,
		/// one Dictionary for each UIElement (as Source can use Object)!
		/// </summary>
		private static readonly Dictionary<UIElement, Dictionary<int, ImageSource>> ImageCacheColor = new Dictionary<UIElement, Dictionary<int, ImageSource>>();

		/// <summary>
		/// Multi-level cache: ImageSource classes is cached in a Dictionary,
		/// one Dictionary for each UIElement (as Source can use Object)!
		/// </summary>
		private static readonly Dictionary<UIElement, Dictionary<int, ImageSource>> ImageCacheGray = new Dictionary<UIElement, Dictionary<int, ImageSource>>();

		/// <summary>
		/// Stores UIElement instances for string references from resources (which cannot be cached)
		/// </summary>
		private static readonly Dictionary<string, UIElement> UIElementCache = new Dictionary<string, UIElement>();

		private static VevaColorTheme _colorTheme = VevaColorTheme.Light;

		/// <summary>
		/// Changing the theme clears every cache, because gray and title-bar variants are rendered
		/// with the current theme and stale bitmaps would keep the old look.
		/// </summary>
		public static VevaColorTheme ColorTheme {
			private get { return _colorTheme; }
			set {
				if (_colorTheme != value) {
					_colorTheme = value;
					ResetCaches();
				}
			}
		}

		/// <summary>
		/// The scale to resize the UIElement (Canvas). If UnscaledImage is used, scale image instead when needed.
		/// </summary>
		private double Scale { get; set; }
		private static readonly double SystemScale;

		public object Source { private get; set; }

		/// <summary>
		/// Unscaled default size (clip original element to this size). Will be scaled, if Scale is set. Default: 32
		/// </summary>
		public int? DefaultSize { private get; set; }

		public ImageSource UnscaledImage { private get; set; }

		/// <summary>
		/// Ignore caching of this bitmap. Use when using the same resource with X/Y/Z grid elements!
		/// </summary>
		public bool? IgnoreCache { private get; set; }

		public bool GrayScale { private get; set; }

		public bool NeutralThemeUse { private get; set; }

		/// <summary>
		/// The screen scale is read once per process, so a later change of display scaling is not
		/// picked up by new instances.
		/// </summary>
		static VectorImageExtension() {
			SystemScale = SysUtils.GetScale();
		}

		/// <summary>Default size: 32</summary>
		public VectorImageExtension() {
			DefaultSize = 32;
			Scale = SystemScale;
			if (WpfUtils.IsInDesignMode) Scale = 4; // render larger image in design mode
		}

		public VectorImageExtension(int defaultSize) : this() {
			DefaultSize = defaultSize;
		}

		/// <summary>
		/// A value that is not a string throws an InvalidCastException. Null or empty returns null,
		/// so the target shows no image.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			string resource = (string)value;
			return string.IsNullOrEmpty(resource) ? null : GetBitmap(resource, DefaultSize, UnscaledImage, Scale, IgnoreCache, GrayScale, NeutralThemeUse);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			// not needed
			return null;
		}

		/// <summary>
		/// Returns the bitmap when Source is set, otherwise UnscaledImage, and otherwise this
		/// instance, so the extension can also serve as a binding converter.
		/// </summary>
		public sealed override object ProvideValue(IServiceProvider serviceProvider) {
			return Source != null ? GetBitmap(Source, DefaultSize, UnscaledImage, Scale, IgnoreCache, GrayScale, NeutralThemeUse) : UnscaledImage != null ? UnscaledImage : this;
		}

		#region STATIC

		/// <summary>
		/// Counts only entries in the color cache; gray entries are not included.
		/// </summary>
		public static int CacheItemCount => ImageCacheColor.Select(kvp => ImageCacheColor[kvp.Key]).Sum(dict => dict.Keys.Count);

		/// <summary>
		/// Estimate of 4 bytes per pixel, matching Pbgra32 rendered at 96 dpi. Example: 32 at scale
		/// 1.5 gives 48 x 48 x 4 = 9216 bytes.
		/// </summary>
		public static long CachedMemory {
			get {
				long mem = 0;
				foreach (KeyValuePair<UIElement, Dictionary<int, ImageSource>> cacheItem in ImageCacheColor) {
					var cacheItemDict = ImageCacheColor[cacheItem.Key];
					foreach (KeyValuePair<int, ImageSource> kvp in cacheItemDict) {
						var image = cacheItemDict[kvp.Key];
						mem += (long)(image.Width * image.Height * 4);
					}
				}
				foreach (KeyValuePair<UIElement, Dictionary<int, ImageSource>> cacheItem in ImageCacheGray) {
					var cacheItemDict = ImageCacheGray[cacheItem.Key];
					foreach (KeyValuePair<int, ImageSource> kvp in cacheItemDict) {
						var image = cacheItemDict[kvp.Key];
						mem += (long)(image.Width * image.Height * 4);
					}
				}
				return mem;
			}
		}

		/// <summary>
		/// The collection runs after the dictionaries are cleared so that the released bitmaps can
		/// actually be reclaimed.
		/// </summary>
		public static void ResetCaches() {
			foreach (Dictionary<int, ImageSource> cacheItemDict in ImageCacheColor.Values)
				cacheItemDict.Clear();
			ImageCacheColor.Clear();
			foreach (Dictionary<int, ImageSource> cacheItemDict in ImageCacheGray.Values)
				cacheItemDict.Clear();
			ImageCacheGray.Clear();
			UIElementCache.Clear();
			GC.Collect();
			GC.WaitForPendingFinalizers();
			Logger.WriteInfo("VectorImage caches cleared");
		}

		public static ImageSource GetBitmap(object resource, int? defaultSize = null, ImageSource unscaledImage = null, double? scale = null, bool? ignoreCache = null, bool grayScale = false, bool neutralThemeUse = false) {
			UIElement uiElement = null;
			string resourceName = resource as string;
			if (resourceName != null) {
				object resourceContent = Application.Current.Resources[resource];
				if (resourceContent is UIElement) {
					uiElement = (UIElement)resourceContent;
				} else {
					var drawingBrushRes = resourceContent as DrawingBrush;
					if (drawingBrushRes != null) {
						// The Canvas built around a DrawingBrush is kept per resource name, so
						// repeated lookups return the same instance and hit the image cache, which
						// is keyed by element.
						if (UIElementCache.ContainsKey(resourceName)) {
							uiElement = UIElementCache[resourceName];
						} else {
							uiElement = new Canvas { Background = drawingBrushRes };
							UIElementCache.Remove(resourceName);
							UIElementCache.Add(resourceName, uiElement);
						}
					}
				}
				// default size: 32 when is not specified
				if (defaultSize == null) {
					// With no size given, the name suffix decides: "...16" gives 16, anything else
					// gives 32.
					defaultSize = 32;
					if (resourceName.EndsWith("16"))
						defaultSize = 16;
					else if (resourceName.EndsWith("32"))
						defaultSize = 32;
				}
			} else {
				var brush = resource as DrawingBrush;
				if (brush != null)
					uiElement = new Canvas { Background = brush };
			}
			if (uiElement == null) uiElement = resource as UIElement;
			// In design mode a missing resource yields null. At run time the fallback image is
			// rendered, unless the request already was the fallback, which prevents endless
			// recursion. With no fallback resource available, it throws.
			if (uiElement == null) {
				// use FALLBACK image and keep resource string, used by MetroRibbon TemplateBinding Icon (call seems to be from Converter)
				if (WpfUtils.IsInDesignMode) return null;
				if (Application.Current.Resources.Contains(FallbackImageString)) {
					if (resource is string && (string)resource != FallbackImageString) {
						if (SysUtils.IsDebugBuild)
							Logger.WriteWarningOnce($"Missing vector image resource: '{resource}'");
						return GetBitmap(FallbackImageString, defaultSize, unscaledImage, scale, ignoreCache, grayScale, neutralThemeUse);
					}
				}
				throw new InvalidOperationException($"Missing vector image resource (Canvas, DrawingBrush): '{resource}'");
			}
			return GetBitmapFromUIElement(uiElement, defaultSize, unscaledImage, scale, ignoreCache, grayScale, neutralThemeUse) as BitmapSource;
		}

		public static Image GetImage(object resource, int? defaultSize = null, ImageSource unscaledImage = null, double? scale = null, bool? ignoreCache = null, bool grayScale = false) {
			return new Image { Source = GetBitmap(resource, defaultSize, unscaledImage, scale, ignoreCache, grayScale) };
		}

		/// <param name="scale">When there is an unscaledImage it also needs to be scaled too...</param>
		/// <param name="grayScale">Convert rendered bitmap to grey scale (test if it looks OK with global grey VectorImageExtension proeprty)</param>
		private static ImageSource GetBitmapFromUIElement(UIElement uiElement, int? defaultSize = null, ImageSource unscaledImage = null, double? scale = null, bool? ignoreCache = null, bool grayScale = false, bool useNeutralTheme = false) {
			if (uiElement == null) {
				// FALLBACK, should not happen
				Logger.WriteWarningOnce("Missing vector image UIElement (Canvas, DrawingBrush)!");
				if (unscaledImage != null) return unscaledImage;
				throw new InvalidOperationException($"Missing UIElement (Canvas) and missing UnscaledImage!");
			}
			if (scale == null)
				scale = SystemScale;
			if (unscaledImage != null) {
				// At scale 1 the supplied bitmap is used unchanged, and nothing is rendered or
				// cached.
				if (scale.Value.IsOne())
					return unscaledImage;
				// some basic checks for UnscaledImage
				if (SysUtils.IsDebugBuild && (unscaledImage.Width).IsNotEqual(unscaledImage.Height) && defaultSize == null) {
					Logger.WriteWarning("Non-square image detected, using Width as TargetSize because it is not explicitly set in XAML!");
				}
			}
			// The size comes from the unscaled image width when there is one, otherwise 32.
			if (defaultSize == null) defaultSize = (int?)unscaledImage?.Width ?? 32;
			double s = defaultSize.Value * scale.Value;
			// The pixel size is truncated. Example: 32 x 1.33 = 42.56 becomes 42, while Measure
			// and Arrange use the unrounded value.
			var targetSize = (int)s;
			Dictionary<int, ImageSource> uiElementCache = null;
			// A gray request first looks in the gray cache. Next it converts a cached color bitmap
			// of the same size and stores the result, which avoids rendering again.
			if (grayScale) {
				if (ImageCacheGray.ContainsKey(uiElement)) {
					uiElementCache = ImageCacheGray[uiElement];
					if (uiElementCache.ContainsKey(targetSize))
						return uiElementCache[targetSize];
				}
				if (ImageCacheColor.ContainsKey(uiElement)) {
					uiElementCache = ImageCacheColor[uiElement];
					if (uiElementCache.ContainsKey(targetSize)) {
						// se we don't needed to draw it again, just convert to greyScale
						var greyOutImage = ((BitmapSource)uiElementCache[targetSize]).ToGrayScale(ColorTheme);
						if (ImageCacheGray.ContainsKey(uiElement)) {
							uiElementCache = ImageCacheGray[uiElement];
							uiElementCache.Add(targetSize, greyOutImage);
						} else {
							uiElementCache = new Dictionary<int, ImageSource>();
							uiElementCache.Add(targetSize, greyOutImage);
							ImageCacheGray.Add(uiElement, uiElementCache);
						}
						return greyOutImage;
					}
				}
			} else {
				// Title-bar variants are never read from the cache, because they depend on the
				// current accent color and are rendered with ignoreCache set.
				if (!useNeutralTheme && ImageCacheColor.ContainsKey(uiElement)) {
					uiElementCache = ImageCacheColor[uiElement];
					if (uiElementCache.ContainsKey(targetSize))
						return uiElementCache[targetSize];
				}
			}

			// Without an explicit size a Canvas measures to zero, so the Viewbox would have
			// nothing to scale. A large square size gives it an extent that the Viewbox shrinks to
			// targetSize. This permanently changes the shared element.
			if (uiElement is FrameworkElement frameworkElement && double.IsNaN(frameworkElement.Width)) {
				frameworkElement.Width = 9999.9;
				frameworkElement.Height = 9999.9;
			}

			// WORKAROUND: to make TextBlock and other controls work, put them into a Viewbox
			var viewBox = new Viewbox { Width = targetSize, Height = targetSize, Child = uiElement };
			viewBox.Measure(new Size(s, s));
			viewBox.Arrange(new Rect(0, 0, s, s));

			// RenderTragetBitmap: https://msdn.microsoft.com/en-us/library/system.windows.media.imaging.rendertargetbitmap(v=VS.90).aspx
			RenderTargetBitmap bitmap;
			try {
				// At 96 dpi, pixel size equals targetSize. When creation fails, the error is
				// logged and null is returned, so nothing is cached.
				bitmap = new RenderTargetBitmap(targetSize, targetSize, 96, 96, PixelFormats.Pbgra32);
				_createdBitmaps++;
			}
			catch (Exception e) {
				Logger.WriteError(e);
				return null;
			}
			// The underlay is rendered before the icon so the icon is drawn on top of it. A 60%
			// white or black layer is added when the accent brightness would blend with the theme
			// (Light below 155, Dark above 100), or when no accent color is available.
			if (useNeutralTheme) {
				ignoreCache = true;
				var brush = Brushes.Transparent;
				var color = SysUtils.GetWindowTitleAccentColor();
				if (color != null) {
					var brightness = GetBrightness(color.Value);
					if (ColorTheme == VevaColorTheme.Light && brightness < 155 || ColorTheme == VevaColorTheme.Dark && brightness > 100) {
						// normal theme color is too similar to title bar accent color, so correct it
						brush = SysUtils.CreateFrozenSolidColorBrush(ColorTheme == VevaColorTheme.Light ? Colors.White : Colors.Black, 0.6);
					}
				} else brush = SysUtils.CreateFrozenSolidColorBrush(ColorTheme == VevaColorTheme.Light ? Colors.White : Colors.Black, 0.6);
				var visual = new DrawingVisual();
				using (DrawingContext context = visual.RenderOpen())
					context.DrawRectangle(brush, null, new Rect(new Point(), new Size(targetSize, targetSize)));
				bitmap.Render(visual);
			}
			bitmap.Render(viewBox); // render to bitmap
			viewBox.Child = null;
			// Frozen bitmaps can be shared across threads and reused from the cache.
			if (bitmap.CanFreeze) bitmap.Freeze();
			BitmapSource result = bitmap;
			// The cache entry is stored before the gray conversion below.
			if (ignoreCache != true) {
				if (uiElementCache == null) {
					uiElementCache = new Dictionary<int, ImageSource>();
					ImageCacheColor.Add(uiElement, uiElementCache); // do not store grey images in color cache, those should be cached in own dictionary
					// Logged whenever the entry count is a non-zero multiple of 1000 at the moment a
					// new element is added.
					if (CacheItemCount > 0 && CacheItemCount % 1000 == 0)
						Logger.WriteErrorOnce($"CHECK: ImageCacheColor now contains {CacheItemCount} items. Possible misuse with new UIElement (Canvas) instances all the time!");
				}
				uiElementCache.Add(targetSize, result);
			}
			result = grayScale ? result.ToGrayScale(ColorTheme) : result; // but do not store grey images in cache, better cache color images
			if (result.CanFreeze) result.Freeze();
			return result; // NOW frozen and maybe converted to greyscale
		}

		/// <summary>
		/// The weights sum to 1, so the result ranges from 0 to 255. Example: white gives 255, and
		/// pure red gives sqrt(65025 x 0.241), about 125.
		/// </summary>
		private static int GetBrightness(Color color) {
			// https://stackoverflow.com/a/596243
			return (int)Math.Sqrt(color.R * color.R * .241 + color.G * color.G * .691 + color.B * color.B * .068);
		}

		#endregion STATIC
	}

}
