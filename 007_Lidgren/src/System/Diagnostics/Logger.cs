using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Lidgren.Network;

namespace System.Diagnostics
{
	/// <summary>
	/// Sends trace entries to a TcpTraceReceiver. Each Write builds its entry at call time, so the
	/// entry keeps the caller's stack frames; entries are queued and PushMessage sends them. While
	/// the Logger is not started, writes go to System.Diagnostics.Trace.
	/// </summary>
	public static class Logger
	{
		/// <summary>
		/// Entries larger than this are sent as a zip archive with one deflated entry "c".
		/// </summary>
		private const int ZipThresholdBytes = 4096;
		private static readonly ConcurrentQueue<TraceEntry> Entries = new ConcurrentQueue<TraceEntry>();
		private static readonly ConcurrentDictionary<string, bool> WrittenOnce = new ConcurrentDictionary<string, bool>();
		private static readonly INetEncryption Encryption = new NetXtea(Extensions.Hash64(TcpTraceReceiver.Passphrase));
		private static readonly LoggerTraceListener Listener = new LoggerTraceListener();
		private static readonly object SendLock = new object();
		private static NetClient _client;
		private static string _host;
		private static int _port;
		private static Timer _pushTimer;

		public static bool IsStarted { get; private set; }

		/// <summary>
		/// Whether new entries of this process carry their call stack.
		/// </summary>
		public static bool CallStackEnabled
		{
			get => TraceEntry.CallstackEnabled;
			set => TraceEntry.CallstackEnabled = value;
		}

		/// <summary>
		/// Starts sending to the receiver on host (null: this machine) and port, and routes Trace
		/// output there too. With pushPeriodically a timer calls PushMessage every second; without
		/// it the caller pumps PushMessage.
		/// </summary>
		public static void Start(string host, int port, bool pushPeriodically)
		{
			if (IsStarted)
				return;

			_host = host ?? "127.0.0.1";
			_port = port;
			_client = new NetClient(new NetPeerConfiguration("logger"));
			_client.Connect(_host, _port);
			try
			{
				// Refresh turns WPF's tracing on, but drops every listener added in code: it comes
				// before this Logger's own, and those already on the binding source (the binding-error
				// visualiser's) are added back.
				var bindingListeners = new TraceListener[PresentationTraceSources.DataBindingSource.Listeners.Count];
				PresentationTraceSources.DataBindingSource.Listeners.CopyTo(bindingListeners, 0);
				PresentationTraceSources.Refresh();
				foreach (var listener in bindingListeners)
				{
					if (!(listener is DefaultTraceListener) && !PresentationTraceSources.DataBindingSource.Listeners.Contains(listener))
						PresentationTraceSources.DataBindingSource.Listeners.Add(listener);
				}
				PresentationTraceSources.DataBindingSource.Listeners.Add(Listener);
				PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Warning;
			}
			catch (Exception)
			{
				// WPF's trace sources throw where WPF is missing (Mono)
			}
			Trace.Listeners.Add(Listener);

			IsStarted = true;
			if (pushPeriodically)
				_pushTimer = new Timer(_ => PushMessage(), null, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
		}

		/// <summary>
		/// Sends what is queued, disconnects and stops routing Trace output.
		/// </summary>
		public static void Stop(string host)
		{
			if (!IsStarted)
				return;

			_pushTimer?.Dispose();
			_pushTimer = null;
			IsStarted = false;
			Trace.Listeners.Remove(Listener);
			try
			{
				PresentationTraceSources.DataBindingSource.Listeners.Remove(Listener);
			}
			catch (Exception)
			{
			}

			Listener.Flush();
			SendQueued(false);
			_client.Shutdown("logger stopped");
		}

		/// <summary>
		/// Connects when needed and sends the queued entries, without blocking.
		/// </summary>
		public static void PushMessage()
		{
			if (!IsStarted)
				return;

			if (_client.Status == NetPeerStatus.NotRunning)
				_client.Connect(_host, _port);
			SendQueued(true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void WriteVerbose(string format, params object[] args)
		{
			var text = Format(format, args);
			if (Routed(text, TraceLevel.Verbose))
				Entries.Enqueue(new TraceEntry(text, TraceLevel.Verbose, Assembly.GetCallingAssembly().GetName().Name));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void WriteInfo(string format, params object[] args)
		{
			var text = Format(format, args);
			if (Routed(text, TraceLevel.Info))
				Entries.Enqueue(new TraceEntry(text, TraceLevel.Info, Assembly.GetCallingAssembly().GetName().Name));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void WriteWarning(string format, params object[] args)
		{
			var text = Format(format, args);
			if (Routed(text, TraceLevel.Warning))
				Entries.Enqueue(new TraceEntry(text, TraceLevel.Warning, Assembly.GetCallingAssembly().GetName().Name));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void WriteError(string format, params object[] args)
		{
			var text = Format(format, args);
			if (Routed(text, TraceLevel.Error))
				Entries.Enqueue(new TraceEntry(text, TraceLevel.Error, Assembly.GetCallingAssembly().GetName().Name));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void WriteError(Exception exception)
		{
			var text = exception.ToString();
			if (Routed(text, TraceLevel.Error))
				Entries.Enqueue(new TraceEntry(text, TraceLevel.Error, Assembly.GetCallingAssembly().GetName().Name));
		}

		/// <summary>
		/// Writes each distinct message once per process.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void WriteErrorOnce(string message)
		{
			if (WrittenOnce.TryAdd(message, true) && Routed(message, TraceLevel.Error))
				Entries.Enqueue(new TraceEntry(message, TraceLevel.Error, Assembly.GetCallingAssembly().GetName().Name));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void WriteErrorOnce(Exception exception)
		{
			var text = exception.ToString();
			if (WrittenOnce.TryAdd(text, true) && Routed(text, TraceLevel.Error))
				Entries.Enqueue(new TraceEntry(text, TraceLevel.Error, Assembly.GetCallingAssembly().GetName().Name));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void WriteWarningOnce(string message)
		{
			if (WrittenOnce.TryAdd(message, true) && Routed(message, TraceLevel.Warning))
				Entries.Enqueue(new TraceEntry(message, TraceLevel.Warning, Assembly.GetCallingAssembly().GetName().Name));
		}

		/// <summary>
		/// Plain output, sent like .NET Trace output: category "Trace", level Off.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void WriteLine(string message)
		{
			if (Routed(message, TraceLevel.Off))
				Entries.Enqueue(new TraceEntry(message, TraceLevel.Off, "Trace"));
		}

		/// <summary>
		/// Formats only when arguments are given, so texts with braces pass as written.
		/// </summary>
		private static string Format(string format, object[] args)
			=> args == null || args.Length == 0 ? format : string.Format(format, args);

		/// <summary>
		/// True when the entry is to be queued; otherwise the text goes to Trace.
		/// </summary>
		private static bool Routed(string text, TraceLevel level)
		{
			if (IsStarted)
				return true;

			Trace.WriteLine(text, level == TraceLevel.Off ? null : level.ToString());
			return false;
		}

		/// <summary>
		/// Sends the queued entries, one caller at a time so each goes out once. Waiting for the
		/// address lookup, nothing is sent before it has ended, so every entry carries this process's
		/// addresses; Stop does not wait, and its entries carry the addresses known by then.
		/// </summary>
		private static void SendQueued(bool waitForAddresses)
		{
			lock (SendLock)
			{
				while ((!waitForAddresses || TraceEntry.AddressLookup.IsCompleted) && _client.Status == NetPeerStatus.Running && Entries.TryPeek(out var entry))
				{
					var message = _client.CreateMessage();
					message.Write(Serialize(entry));
					message.Encrypt(Encryption);
					if (_client.SendMessage(message) == NetSendResult.FailedNotConnected)
						return;
					Entries.TryDequeue(out _);
				}
			}
		}

		private static byte[] Serialize(TraceEntry entry)
		{
			using (var xml = new MemoryStream())
			{
				entry.ToStream(xml);
				if (xml.Length <= ZipThresholdBytes)
					return xml.ToArray();

				using (var zipped = new MemoryStream())
				{
					using (var archive = new ZipArchive(zipped, ZipArchiveMode.Create))
					using (var stream = archive.CreateEntry("c", CompressionLevel.Optimal).Open())
						xml.WriteTo(stream);
					return zipped.ToArray();
				}
			}
		}

		/// <summary>
		/// Joins Write fragments until WriteLine and queues each line as Trace output.
		/// </summary>
		private sealed class LoggerTraceListener : TraceListener
		{
			private readonly StringBuilder _line = new StringBuilder();

			public override void Write(string message)
			{
				lock (_line)
					_line.Append(message);
			}

			public override void WriteLine(string message)
			{
				string line;
				lock (_line)
				{
					line = _line.Append(message).ToString();
					_line.Clear();
				}
				Entries.Enqueue(new TraceEntry(line, TraceLevel.Off, "Trace"));
			}

			public override void Flush()
			{
				lock (_line)
				{
					if (_line.Length == 0)
						return;
				}
				WriteLine(string.Empty);
			}
		}
	}
}
