/*
 * Receives encrypted trace entries through a Lidgren server and passes them to a subscriber.
 * Create builds one shared instance, whose constructor sets up XTEA decryption and starts a server
 * allowing 500 connections. Each data message is decrypted and parsed as UTF-8 XML. If that yields
 * no entry, the bytes are opened as a zip archive and its entry "c" is parsed instead, with any
 * failure silently dropped.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using Lidgren.Network;

namespace System.Diagnostics
{
	public sealed class TcpTraceReceiver
	{
		private static readonly object ThisLock = new object();
		private static TcpTraceReceiver _instance;

		public static TcpTraceReceiver Instance
		{
			get
			{
				lock (ThisLock)
				{
					return _instance;
				}
			}
		}

		/// <summary>
		/// Returns the existing instance if one exists, so the port of any later call is ignored.
		/// </summary>
		public static TcpTraceReceiver Create(int port)
		{
			lock (ThisLock)
			{
				return _instance ?? (_instance = new TcpTraceReceiver(port));
			}
		}

		public delegate void TraceEntryReceivedHandler(IPEndPoint sender, TraceEntry entry);

		/// <summary>
		/// Keys the encryption of both ends, the Logger's and this one's.
		/// </summary>
		internal const string Passphrase = "PLACEHOLDER_PASSPHRASE";

		public TraceEntryReceivedHandler TraceEntryReceived;
		private readonly NetServer _server;
		private readonly INetEncryption _encryption;

		private TcpTraceReceiver(int port)
		{
			// Both ends must hash the same passphrase to arrive at the same key.
			_encryption = new NetXtea(Extensions.Hash64(Passphrase));
			var config = new NetPeerConfiguration("logger")
			{
				MaximumConnections = 500,
				Port = port
			};

			_server = new NetServer(config);
			Start();
		}

		public void Start()
		{
			try
			{
				_server.Start();
				// Each callback reads one message from the server's queue.
				_server.RegisterReceivedCallback(DataReceived);
			}
			catch (Exception)
			{
			}
		}

		public void Stop()
		{
			try
			{
				_server.Shutdown("requested by user");
			}
			catch (Exception)
			{
			}
		}

		private void DataReceived(object data)
		{
			if (data == null || _server.ConnectionsCount == 0) return;

			var msg = _server.ReadMessage();
			msg.Decrypt(_encryption);
			if (msg.MessageType != NetIncomingMessageType.Data) return;

			// read data
			int length = msg.LengthBytes;
			if (length == 0) return;
			// Payloads under 50 bytes are dropped unread.
			if (length < 50) return;

			var rawData = msg.ReadBytes(length);

			try
			{
				// Plain XML is tried first. If no entry results, including when no handler is
				// subscribed, the same bytes are read as a zip archive, which throws for non-zip
				// data and is swallowed.
				if (ProcessData(rawData)) return;

				// decompress it
				byte[] decompressedData;
				using (var zippedStream = new MemoryStream(rawData))
				using (var archive = new ZipArchive(zippedStream))
				{
					ZipArchiveEntry c = archive.GetEntry("c");
					using (Stream stream = c.Open())
					{
						// Reads until the entry's uncompressed size is filled or the stream ends,
						// since one Read may return fewer bytes.
						length = (int)c.Length;
						decompressedData = new byte[length];
						int offset = 0;
						while (offset < length)
						{
							int read = stream.Read(decompressedData, offset, length - offset);
							if (read <= 0) break;
							offset += read;
						}
					}
				}

				ProcessData(decompressedData);
			}
			catch (Exception)
			{
			}
		}

		private bool ProcessData(byte[] data)
		{
			bool processed = false;
			string xmlEntry = Encoding.UTF8.GetString(data);
			if (xmlEntry.Contains("</TraceEntry>"))
			{
				// strip out any extra data after the trace entry closing tag
				int traceEntryDataLength = xmlEntry.IndexOf("</TraceEntry>", StringComparison.InvariantCulture) + "</TraceEntry>".Length;
				// Keeps text only through the first closing tag, so trailing bytes after the entry
				// never reach the XML reader.
				xmlEntry = xmlEntry.Substring(0, traceEntryDataLength);

				if (TraceEntryReceived != null)
				{
					using (var stream = new StringReader(xmlEntry))
					{
						var entry = TraceEntry.FromStream(stream);
						TraceEntryReceived(null, entry);
						processed = true;
					}
				}
			}
			return processed;
		}
	}
}
