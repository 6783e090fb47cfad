using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

// ReSharper disable once CheckNamespace
namespace MileDex
{
	/// <summary>
	/// WPF and Threading Timer Execution starter which runs the specific action after a delay on a specific dispatcher.
	/// Run can be updated (Stop+Start) with a new delay so the action runs delayed anew
	/// If the action was executed, you must call Run again to execute again
	/// </summary>
	public sealed class TimeoutRunner : IDisposable
	{
		private readonly string _name;
		private Dispatcher _dispatcher;
		private Action _action;
		private Timer _timer;
		private readonly int _delay;
		private bool _isDisposed;
		private Point? _mousePos;

		/// <summary>
		/// Sets the args for a timer instance but does not start it
		/// </summary>
		/// <param name="name">The name of the timer for debugging</param>
		/// <param name="action">The action which must be executed after the delay</param>
		/// <param name="delay">Optionally: The delay (ms) which the Start call has, Default is 0</param>
		/// <param name="dispatcher">The dispatcher which invokes the Action - pass the UI dispatcher so changes in the UI are allowed. Optional, default is the current</param>
		/// <exception cref="ArgumentNullException"></exception>
		public TimeoutRunner(string name, Action action, int delay = 0, Dispatcher dispatcher = null)
		{
			// A null action is rejected here, so the callback never has to handle a missing action
			// before Dispose.
			if (action == null) throw new ArgumentNullException(nameof(action));
			// CurrentDispatcher belongs to the constructing thread, so build this on the UI thread
			// or pass the UI dispatcher.
			if (dispatcher == null) dispatcher = Dispatcher.CurrentDispatcher; // otherwise get the instance dispatcher
			_name = name;
			_action = action;
			_delay = delay;
			_dispatcher = dispatcher;
			// An infinite due time keeps the timer idle until Run, and an infinite period makes
			// each Run fire only once.
			_timer = new Timer(TimerCallback, null, Timeout.Infinite, Timeout.Infinite);	// call Run to execute
		}

		/// <summary>
		/// The disposal ALWAYS MUST be called
		/// </summary>
		public void Dispose()
		{
			// A second Dispose does nothing.
			if (_isDisposed) return;
			Stop();
			_timer.Dispose();
			_timer = null;
			_dispatcher = null; // don't dispose - it is the UI dispatcher!
			_action = null;
			_mousePos = null;
			_isDisposed = true;
		}

		/// <summary>
		/// Starts the timer or restarts of the timer was previously running with given parameters
		/// </summary>
		/// <param name="delay">Optionally delay in MS - if used, it will overwrite the internal Start delay and will not change it. If 0, uses the delay passed in the constructor</param>
		/// <param name="requiresSameMousePos">Hint that the Action cannot execute any destructive or action methods if the mouse pos has changed since the start call</param>
		/// <exception cref="ObjectDisposedException"></exception>
		/// <exception cref="ArgumentException"></exception>
		public void Run(int delay = 0, bool requiresSameMousePos = false)
		{
			if (_isDisposed) throw new ObjectDisposedException("TimeoutRunner '" + _name + "' can't run! Was already disposed.");
			// Only 0 falls back to the constructor delay; a negative argument is kept and rejected
			// below.
			if (delay == 0) delay = _delay;
			if (delay <= 0) throw new ArgumentException("The delay must be set greater than 0 during construction or this Run call. Else call the action directly", nameof(delay));
			if (requiresSameMousePos)
			{
				_mousePos = SysUtils.GetScreenMousePos();
				// With no stored position, VerifyMousePosition passes, so the action runs even if
				// the mouse moves.
				if (_mousePos == null || _mousePos == default(Point)) _mousePos = null; // if at upper left screen corner, don't handle then
			}
			bool success = _timer.Change(delay, Timeout.Infinite); // also restarts on already running timers
			if (!success) Logger.WriteWarning("TimeoutRunner '" + _name + "' malfunction: Timer could not be changed");
		}

		/// <summary>
		/// Stops the timer (and with it never calls the action safely). Does nothing if already stopped.
		/// </summary>
		/// <exception cref="ObjectDisposedException"></exception>
		public void Stop()
		{
			if (_isDisposed) throw new ObjectDisposedException("TimeoutRunner '" + _name + "' can't stop! Was already disposed.");
			_timer?.Change(Timeout.Infinite, Timeout.Infinite);
		}

		/// <summary>
		/// This runs on a thread-pool thread, so every exception is caught and logged rather than
		/// rethrown.
		/// </summary>
		private void TimerCallback(object unused) // No execption may occur here!
		{
			if (_isDisposed)
			{
				Logger.WriteWarning("TimeoutRunner '" + _name + "' was already disposed - not executing then");
				return;
			}
			if (!VerifyMousePosition()) return;
			if (_action == null) return;
			if (_dispatcher == null) return;
			try
			{
				// The pool thread is normally not the dispatcher thread, so Invoke blocks this
				// callback until the action finishes.
				if (_dispatcher.CheckAccess()) _action.Invoke();
				else _dispatcher.Invoke(_action);
			}
			catch (System.Threading.Tasks.TaskCanceledException tcEx)
			{
				Logger.WriteWarning("TaskCanceledException thrown by TimeOutRunner '" + _name + "'\n" + tcEx.Message);
			}
			catch (Exception ex)
			{
				Logger.WriteWarning("'" + _name + "' TimeoutRunner action threw an exception\n" + ex.Message);
			}
		}

		private bool VerifyMousePosition()
		{
			if (!_mousePos.HasValue) return true;
			// If the position can't be read, the default Point is compared, so the check only
			// passes when the stored position is also the default.
			return SysUtils.GetScreenMousePos().GetValueOrDefault().Equals(_mousePos.GetValueOrDefault());
		}

		public override string ToString() => _name ?? base.ToString(); // for debugging
	}
}
