using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Examples
{
    /// <summary>
    /// 007: a TcpTraceReceiver on a local port, the Logger started to it, a few lines at each
    /// level, PushMessage pumped, and what the receiver got.
    /// </summary>
    internal static class TraceExample
    {
        public static void Run()
        {
            Console.WriteLine("Lidgren: Logger to TcpTraceReceiver");
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // The receiver posts each message to the SynchronizationContext it was created on.
            SynchronizationContext.SetSynchronizationContext(new InOrderContext());
            var received = new BlockingCollection<TraceEntry>();
            TcpTraceReceiver.Create(port).TraceEntryReceived += (sender, entry) => received.Add(entry);

            Logger.Start(null, port, false);
            Logger.WriteVerbose("Verbose line {0}", 1);
            Logger.WriteInfo("Info line");
            Logger.WriteWarning("Warning line");
            Logger.WriteError("Error line");
            Trace.WriteLine("plain .NET trace output", "Trace category");

            for (var i = 0; i < 100 && received.Count < 5; i++)
            {
                Logger.PushMessage();
                Thread.Sleep(50);
            }
            Logger.Stop(null);
            TcpTraceReceiver.Instance.Stop();

            foreach (var entry in received)
                Console.WriteLine($"  {entry.Level,-7} [{entry.Category}] {entry.Value}");
        }

        /// <summary>
        /// Runs posted callbacks one after another, in the order posted, as the program's dispatcher does.
        /// </summary>
        private sealed class InOrderContext : SynchronizationContext
        {
            private Task _last = Task.CompletedTask;

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (this)
                    _last = _last.ContinueWith(_ => d(state));
            }
        }
    }
}
