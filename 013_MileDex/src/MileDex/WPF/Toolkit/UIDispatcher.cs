/*
 * Runs actions on a UI thread, calling them directly when the caller already has access and
 * otherwise queuing them asynchronously on the WPF dispatcher. UIDispatcher keeps one shared
 * instance, created from the first thread that reads Current or replaced by Initialize.
 * UIDispatcherHelper uses the running application's dispatcher instead and does nothing when there
 * is none.
 */
namespace MileDex.WPF.Toolkit
{
    using System;
    using System.Windows;
    using System.Windows.Threading;

    public sealed class UIDispatcher : IDispatcher
    {
        /// <summary>
        /// It is volatile so that the double-checked lock in Current hands other threads a fully
        /// constructed instance.
        /// </summary>
        private static volatile IDispatcher _uiDispatcher;

        private readonly Dispatcher _windowsDispatcher;

        private static readonly Object SyncRoot = new Object();

        public static IDispatcher Current
        {
            get
            {
                if (_uiDispatcher == null)
                {
                    lock (SyncRoot)
                    {
                        if (_uiDispatcher == null)
                        {
                            _uiDispatcher = new UIDispatcher(Dispatcher.CurrentDispatcher);
                        }
                    }
                }
                return _uiDispatcher;
            }
        }

        public static void Execute(Action action)
        {
            // Current binds to the calling thread's dispatcher when nothing has yet.
            if (Current.CheckAccess())
            {
                action();
            }
            else
            {
                // The action is queued and not awaited, so Execute returns before it runs.
                Current.BeginInvoke(action);
            }
        }

        private UIDispatcher(Dispatcher windowsDispatcher)
        {
            _windowsDispatcher = windowsDispatcher;
        }

        public Boolean CheckAccess()
        {
            return _windowsDispatcher.CheckAccess();
        }

        public void BeginInvoke(Action action)
        {
            _windowsDispatcher.BeginInvoke(action);
        }

        public static void Initialize()
        {
            // Unlike Current, this replaces any existing instance without taking the lock and
            // binds to the calling thread's dispatcher, so it should run on the UI thread.
            _uiDispatcher = new UIDispatcher(Dispatcher.CurrentDispatcher);
        }
    }

    public static class UIDispatcherHelper
    {
        public static void Invoke(Action action)
        {
            // Without a running Application, the action is dropped silently instead of executed.
            if (Application.Current == null) return;
            Dispatcher dispatcher = Application.Current.Dispatcher;
            if (dispatcher == null) return;
            
            if (dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.BeginInvoke(action);
            }
        }
    }
}
