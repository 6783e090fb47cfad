using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Tests.Lidgren
{
    public class LoggerTests
    {
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void What_a_process_logs_reaches_the_trace_receiver()
        {
            var received = new ConcurrentQueue<TraceEntry>();
            var port = FreePort();
            var previousContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var receiver = TcpTraceReceiver.Create(port);
            SynchronizationContext.SetSynchronizationContext(previousContext);
            receiver.TraceEntryReceived += (sender, entry) => received.Enqueue(entry);
            var large = new string('x', 20000) + "end";

            Logger.Start(null, port, false);
            try
            {
                Logger.WriteVerbose("verbose {0}", 1);
                Logger.WriteInfo("info");
                Logger.WriteWarning("warning {0} {1}", "a", "b");
                Logger.WriteError("error {not a placeholder}");
                Logger.WriteError(new InvalidOperationException("failed"));
                Logger.WriteWarningOnce("once");
                Logger.WriteWarningOnce("once");
                Trace.WriteLine("msg", "cat");
                Logger.WriteLine(large);

                for (var i = 0; i < 200 && received.Count(e => e.Category == "Tests" || e.Category == "Trace") < 8; i++)
                {
                    Logger.PushMessage();
                    Thread.Sleep(50);
                }
            }
            finally
            {
                Logger.Stop(null);
            }

            // Other tests run alongside and may log while the Logger is started: only this
            // assembly's entries and Trace output count.
            var entries = received.Where(e => e.Category == "Tests" || e.Category == "Trace").ToList();
            Assert.Equal(
                new[] { "Error error {not a placeholder}", "Info info", "Off cat: msg", "Verbose verbose 1", "Warning once", "Warning warning a b" },
                entries.Where(e => !e.Value.ToString().StartsWith("System.") && e.Value.ToString() != large).Select(e => $"{e.Level} {e.Value}").OrderBy(text => text, StringComparer.Ordinal));
            Assert.Contains(entries, e => e.Level == TraceLevel.Error && e.Value.ToString().StartsWith("System.InvalidOperationException: failed"));
            Assert.Equal(large, Assert.Single(entries, e => e.Value.ToString().Length == large.Length).Value);
            Assert.All(entries.Where(e => e.Level == TraceLevel.Off), e => Assert.Equal("Trace", e.Category));
            Assert.All(entries.Where(e => e.Level != TraceLevel.Off), e => Assert.Equal("Tests", e.Category));
            Assert.Contains("LoggerTests", entries.First(e => e.Level == TraceLevel.Info).CallStack);
        }

        /// <summary>
        /// A fresh domain starts the address lookup anew, and a proxy that holds its connections
        /// keeps it running. Stop sends what is queued without waiting for it. Entries written while
        /// it runs and sent after it ends carry the same, known addresses (TraceClient keys its
        /// clients by them).
        /// </summary>
        [Fact]
        public void Stop_sends_while_the_address_lookup_runs_and_later_entries_carry_the_addresses()
        {
            var proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            var released = new ManualResetEvent(false);
            var holdingProxy = new Thread(() =>
            {
                try
                {
                    while (true)
                        using (proxy.AcceptTcpClient())
                            released.WaitOne();
                }
                catch (SocketException)
                {
                }
            }) { IsBackground = true };
            holdingProxy.Start();
            var domain = AppDomain.CreateDomain("sender", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("proxy", ((IPEndPoint)proxy.LocalEndpoint).Port);
                domain.SetData("port", FreePort());
                domain.DoCallBack(StopAndWriteWhileTheLookupIsHeld);
                released.Set();
                domain.DoCallBack(SendAfterTheLookup);
                var addresses = (string[])domain.GetData("addresses");

                Assert.Equal(new[] { "first" }, (string[])domain.GetData("sentAtStop"));
                Assert.Equal(new[] { "first", "second", "third" }, ((string[])domain.GetData("values")).OrderBy(value => value));
                Assert.Equal(2, addresses.Length);
                Assert.DoesNotContain("", Assert.Single(addresses.Distinct()).Split(' '));
            }
            finally
            {
                released.Set();
                AppDomain.Unload(domain);
                proxy.Stop();
            }
        }

        private static void StopAndWriteWhileTheLookupIsHeld()
        {
            var current = AppDomain.CurrentDomain;
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", (int)current.GetData("proxy"));
            var received = new ConcurrentQueue<TraceEntry>();
            current.SetData("received", received);
            var port = (int)current.GetData("port");
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            TcpTraceReceiver.Create(port).TraceEntryReceived += (sender, entry) => received.Enqueue(entry);
            Logger.Start(null, port, false);
            Logger.WriteInfo("first");
            Thread.Sleep(1000);
            Logger.Stop(null);
            for (var i = 0; i < 100 && received.IsEmpty; i++)
                Thread.Sleep(50);
            current.SetData("sentAtStop", received.Select(e => e.Value.ToString()).ToArray());
            Logger.Start(null, port, false);
            Logger.WriteInfo("second");
            Logger.WriteInfo("third");
        }

        private static void SendAfterTheLookup()
        {
            var current = AppDomain.CurrentDomain;
            var received = (ConcurrentQueue<TraceEntry>)current.GetData("received");
            for (var i = 0; i < 400 && received.Count < 3; i++)
            {
                Logger.PushMessage();
                Thread.Sleep(50);
            }
            Logger.Stop(null);
            current.SetData("values", received.Select(e => e.Value.ToString()).ToArray());
            current.SetData("addresses", received.Skip(1).Select(e => $"{e.PublicIPAddress} {e.LocalIPAddress}").ToArray());
        }

        [Fact]
        public void Trace_entry_round_trips_through_its_xml_form()
        {
            var entry = new TraceEntry("value <&>", TraceLevel.Warning, "Category") { PublicIPAddress = "203.0.113.7", LocalIPAddress = "10.0.0.2" };
            var xml = new System.IO.MemoryStream();
            entry.ToStream(xml);

            var read = TraceEntry.FromStream(new System.IO.StringReader(System.Text.Encoding.UTF8.GetString(xml.ToArray())));

            Assert.Equal(
                (entry.Level, entry.Category, entry.Value, entry.CallStack, entry.PublicIPAddress, entry.LocalIPAddress),
                (read.Level, read.Category, read.Value, read.CallStack, read.PublicIPAddress, read.LocalIPAddress));
        }

        [Fact]
        public void Shared_extensions_add_unique_items_and_compare_strings()
        {
            var list = new System.Collections.Generic.List<string> { "a" };

            Assert.False(list.AddUnique("a"));
            Assert.True(list.AddUnique("b"));
            Assert.Equal(new[] { "a", "b" }, list);
            Assert.True("Hello".Contains("hELLO", StringComparison.OrdinalIgnoreCase));
            Assert.False("Hello".Contains("hELLO", StringComparison.Ordinal));
        }
    }
}
