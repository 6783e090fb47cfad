/*
 * Measures the WPF render frame rate by counting distinct frames raised through
 * CompositionTarget.Rendering and, once more than a second has passed, reporting frames per
 * elapsed second. Start creates the single static instance, and calling it again while running
 * throws; Stop unhooks the handler and clears the counters. Each report updates the optional
 * TextBlock, keeps a running maximum and raises the static OnFrameRateChanged event.
 */
using System;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Media;

// ReSharper disable once CheckNamespace
namespace MileDex.WPF
{
	/// <summary> Event data carrying the current and the maximum Frames per second (FPS)</summary>
	public class FrameRateEventArgs : EventArgs
	{
		public readonly double Fps;
		public readonly double MaxFps;
		
		public FrameRateEventArgs(double fps, double maxFps)
		{
			Fps = fps;
			MaxFps = maxFps;
		}
	}
	
	/// <summary> A way to show the current Frames per second (FPS) over a TextBlock</summary>
	public class FpsCounter
	{
		/// <summary>
		/// Static singleton; MaxFps returns 0 and ResetMaxFps does nothing while no counter is
		/// started.
		/// </summary>
		private static FpsCounter _instance;
		private int _frameCounter;
		private TimeSpan _lastRenderingTime = TimeSpan.Zero;
		private double _maxFps;
		private readonly Stopwatch _fpsStopwatch;
		private readonly TextBlock _fpsTextBlock;
		private readonly bool _showMaxFps;

		public delegate void FrameRateChangedHandler(object sender, FrameRateEventArgs e);

		public static event FrameRateChangedHandler OnFrameRateChanged;

		public static double MaxFps => _instance?._maxFps ?? 0d;

		private FpsCounter(TextBlock textBlock, bool showMaxFps)
		{
			_fpsTextBlock = textBlock;
			_showMaxFps = showMaxFps;
			_fpsStopwatch = Stopwatch.StartNew();
			CompositionTarget.Rendering += OnCompositionTargetRendering;
		}
		
		public static void Start(TextBlock textBlock = null, bool showMaxFps = true)
		{
			if (_instance != null) throw new InvalidOperationException("Counter was already started");
			_instance = new FpsCounter(textBlock, showMaxFps);
		}
		
		public static void Stop()
		{
			if (_instance == null) return;
			_instance.StopCounter();
			_instance = null;
		}

		private void StopCounter()
		{
			_fpsStopwatch.Stop();
			if (_fpsTextBlock != null) _fpsTextBlock.Text = string.Empty;
			_frameCounter = 0;
			_maxFps = 0;
			CompositionTarget.Rendering -= OnCompositionTargetRendering;
		}

		public static void ResetMaxFps()
		{
			if (_instance != null) _instance._maxFps = 0;
		}
		
		private void OnCompositionTargetRendering(object sender, EventArgs e)
		{
			var renderingArgs = e as RenderingEventArgs ?? throw new InvalidOperationException();
			var renderingTime = renderingArgs.RenderingTime;
			// Rendering can fire more than once with the same RenderingTime, so repeats are
			// skipped to count each frame once.
			if (_lastRenderingTime == renderingTime) return;
			_lastRenderingTime = renderingTime;
			_frameCounter++;
			if (_fpsStopwatch.ElapsedMilliseconds <= 1000L) return;
			// Example: 61 frames over 1017 ms gives 61 * 1000 / 1017, about 59.98 fps.
			var fps = _frameCounter * 1000D / _fpsStopwatch.ElapsedMilliseconds;
			if (fps > _maxFps) _maxFps = fps;
			if (_fpsTextBlock != null)
			{
				// Rates above 9.9 show no decimals, such as "60 fps"; lower ones show one, such as
				// "7.5 fps".
				var text = string.Format("{0:F" + (fps > 9.9 ? 0 : 1) + "} fps", fps);
				if (_showMaxFps && _maxFps > 0) text +=  string.Format(", Max: {0:F1}", _maxFps);
				_fpsTextBlock.Text = text;
			}
			var frameRateEventHandler = OnFrameRateChanged;
			if (_instance != null && frameRateEventHandler != null) frameRateEventHandler(_instance, new FrameRateEventArgs(fps, _maxFps));
			// Resetting both here makes each report cover only the frames since the previous one.
			_frameCounter = 0;
			_fpsStopwatch.Restart();
		}
	}
}
