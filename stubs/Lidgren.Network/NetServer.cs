// Replaces the Lidgren.Network library (not served here), with only the members this project
// calls. Compiled into the Lidgren assembly (007). Transport: TCP, frames prefixed with their
// length; a connection's first frame carries the app identifier, and other identifiers are refused.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Lidgren.Network
{
	/// <summary>
	/// Accepts connections and queues each frame received as a Data message. Every queued message
	/// posts the registered callback once to the SynchronizationContext current at registration.
	/// </summary>
	public sealed class NetServer
	{
		private readonly NetPeerConfiguration _configuration;
		private readonly ConcurrentQueue<NetIncomingMessage> _messages = new ConcurrentQueue<NetIncomingMessage>();
		private readonly List<Connection> _connections = new List<Connection>();
		private readonly object _postLock = new object();
		private TcpListener _listener;
		private SynchronizationContext _context;
		private SendOrPostCallback _callback;

		public NetServer(NetPeerConfiguration configuration)
		{
			_configuration = configuration;
		}

		/// <summary>
		/// Open connections, and closed ones whose messages have not all been read yet.
		/// </summary>
		public int ConnectionsCount
		{
			get
			{
				lock (_connections)
				{
					_connections.RemoveAll(connection => !connection.IsOpen && connection.Unread == 0);
					return _connections.Count;
				}
			}
		}

		public void Start()
		{
			var listener = new TcpListener(IPAddress.Any, _configuration.Port);
			listener.Start();
			_listener = listener;
			Task.Run(() => AcceptConnections(listener));
		}

		public void RegisterReceivedCallback(SendOrPostCallback callback)
		{
			var context = SynchronizationContext.Current
				?? throw new InvalidOperationException("A SynchronizationContext is needed to register a received callback.");
			lock (_postLock)
			{
				_context = context;
				_callback = callback;
				for (var i = 0; i < _messages.Count; i++)
					_context.Post(_callback, this);
			}
		}

		public NetIncomingMessage ReadMessage()
		{
			if (!_messages.TryDequeue(out var message))
				return null;
			Interlocked.Decrement(ref message.Sender.Unread);
			return message;
		}

		public void Shutdown(string bye)
		{
			_listener?.Stop();
			_listener = null;
			lock (_connections)
				_connections.ForEach(connection => connection.Client.Close());
		}

		private async Task AcceptConnections(TcpListener listener)
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = await listener.AcceptTcpClientAsync().ConfigureAwait(false);
				}
				catch (Exception)
				{
					return; // the listener was stopped
				}

				var connection = new Connection(client);
				_ = Task.Run(() => Receive(connection));
			}
		}

		private void Receive(Connection connection)
		{
			try
			{
				var stream = connection.Client.GetStream();
				var identifier = NetFrames.Read(stream);
				if (identifier == null || Encoding.UTF8.GetString(identifier) != _configuration.AppIdentifier || !TryAdd(connection))
					return;

				byte[] frame;
				while ((frame = NetFrames.Read(stream)) != null)
				{
					lock (_postLock)
					{
						Interlocked.Increment(ref connection.Unread);
						_messages.Enqueue(new NetIncomingMessage(NetIncomingMessageType.Data, frame, connection));
						_context?.Post(_callback, this);
					}
				}
			}
			catch (Exception exception) when (exception is IOException || exception is ObjectDisposedException || exception is InvalidOperationException)
			{
			}
			finally
			{
				connection.IsOpen = false;
				connection.Client.Close();
			}
		}

		private bool TryAdd(Connection connection)
		{
			lock (_connections)
			{
				if (ConnectionsCount >= _configuration.MaximumConnections)
					return false;
				_connections.Add(connection);
				return true;
			}
		}

		internal sealed class Connection
		{
			internal int Unread;
			internal volatile bool IsOpen = true;

			internal Connection(TcpClient client)
			{
				Client = client;
			}

			internal TcpClient Client { get; }
		}
	}

	/// <summary>
	/// Frames on a stream: a 4-byte big-endian length, then that many bytes.
	/// </summary>
	internal static class NetFrames
	{
		internal static void Write(Stream stream, byte[] frame)
		{
			var length = frame.Length;
			stream.Write(new[] { (byte)(length >> 24), (byte)(length >> 16), (byte)(length >> 8), (byte)length }, 0, 4);
			stream.Write(frame, 0, length);
		}

		/// <summary>
		/// Returns null when the stream ends.
		/// </summary>
		internal static byte[] Read(Stream stream)
		{
			var header = ReadExactly(stream, 4);
			return header == null ? null : ReadExactly(stream, header[0] << 24 | header[1] << 16 | header[2] << 8 | header[3]);
		}

		private static byte[] ReadExactly(Stream stream, int count)
		{
			var buffer = new byte[count];
			for (var offset = 0; offset < count;)
			{
				var read = stream.Read(buffer, offset, count - offset);
				if (read <= 0)
					return null;
				offset += read;
			}
			return buffer;
		}
	}
}
