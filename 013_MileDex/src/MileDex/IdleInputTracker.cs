using System;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using MileDex.Interop;

namespace MileDex
{
    /// <summary>
    /// Idle Tracker (Mouse or Keyboard): raises events when the user input
    /// enters or leaves an idle state.
    /// </summary>
    public sealed class IdleInputTracker : IDisposable
    {
        #region Events


        public event EventHandler<EventArgs> EnteredIdleState;
        public event EventHandler<EventArgs> ExitedIdleState;

        #endregion Events

        #region Properties
        /// <summary>
        /// Gets a value indicating whether this instance is idle.
        /// </summary>
        /// <value> <c>true</c> if this instance is idle; otherwise, <c>false</c> .</value>
        public bool IsIdle { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is idle detection enabled.
        /// </summary>
        /// <value> <c>true</c> if this instance is idle detection enabled; otherwise, <c>false</c> .</value>
        public bool IsTracking { get; private set; }
        #endregion Properties


        #region Fields
        /// <summary>
        /// The threshold (ms) to consider idle state
        /// </summary>
        private readonly int _threshold;
        private DispatcherTimer _idleTimer;
        #endregion Fields
        #region Constructors
        /// <summary>
        /// Default CTOR detect mouse and keyboard inactivity for more than the threshold (ms)
        /// </summary>
        /// <param name="threshold">The threshold (ms)</param>
        /// <param name="refreshInterval">Optional interval (ms) for which to check for IDLE state</param>
        public IdleInputTracker(int threshold, int refreshInterval = 500)
        {
            // The interval must not exceed the threshold, or an idle period could be detected a
            // whole interval late.
            if (refreshInterval > threshold)
                throw new InvalidOperationException("The IdleInputTracker's refresh interval must be shorter than the threshold (should be at least half of it)");
            if (_idleTimer == null)
            {

                //Timer polls the time of the last user input
                _idleTimer = new DispatcherTimer(DispatcherPriority.Background)
                {
                    Interval = TimeSpan.FromMilliseconds(refreshInterval),
                    Tag = GetType().Name // set so we can track activity in Trace
                };
                // Background priority means ticks are delayed while the UI thread is busy.
                _idleTimer.Tick += OnIdleTimerTick;
            }

            _threshold = threshold;
        }
        #endregion Constructors

        #region Method
        /// <summary>
        /// Start Idle detection
        /// </summary>
        public void StartTracking()
        {
            if (!IsTracking)
            {
                IsIdle = false;
                // Reset to not idle so the first idle tick raises EnteredIdleState again.
                _idleTimer.Start();

                IsTracking = true;
            }
        }

        /// <summary>
        /// Stop Idle detection
        /// </summary>
        public void StopTracking()
        {
            if (IsTracking)
            {
                _idleTimer.Stop();

                IsTracking = false;
            }
        }

        /// <summary>
        /// Performs a restart so we can resurrect a Stopped tracker.
        /// </summary>
        public void Restart()
        {
            StopTracking();
            StartTracking();
        }


        #region Overrides
        /// <summary>
        /// <see cref="DispatcherTimer"/> callback event handler
        /// </summary>        
        private void OnIdleTimerTick(object sender, EventArgs e)
        {
            int idleTime;
            
            var lastInputInfo = new LASTINPUTINFO();
            lastInputInfo.cbSize = (uint)Marshal.SizeOf(lastInputInfo);
            lastInputInfo.dwTime = 0;

            if (NativeMethods.GetLastInputInfo(ref lastInputInfo))
            {
                // dwTime is a tick count that wraps after about 49.7 days; int subtraction still
                // gives the right difference across the wrap.
                int lastInputTick = (int)lastInputInfo.dwTime;
                idleTime = Environment.TickCount - lastInputTick;
            }
            else
            {
                // When the call fails the user counts as active, which can raise ExitedIdleState.
                idleTime = 0;
            }

            //check Idle?
            if (idleTime < _threshold)
            {
                if (IsIdle)
                {
                    //transition to exit state
                    ExitedIdleState?.Invoke(this, EventArgs.Empty);
                }

                IsIdle = false;
            }
            else
            {
                if (!IsIdle)
                {
                    //transition to entered state
                    EnteredIdleState?.Invoke(this, EventArgs.Empty);
                }

                IsIdle = true;
            }
        }
        #endregion
        #region IDispose
        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            StopTracking();
            _idleTimer.Tick -= OnIdleTimerTick;
            // Dropping the timer means any later StartTracking throws NullReferenceException.
            _idleTimer = null;
        }
        #endregion
        #endregion
    }
}
