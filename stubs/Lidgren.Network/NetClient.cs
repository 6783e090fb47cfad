// Replaces the Lidgren.Network library (not served here), with only the members this project
// calls. Compiled into the Lidgren assembly (007). Transport: TCP, frames prefixed with their
// length; the first frame carries the app identifier.
using System;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Lidgren.Network
{
	/// <summary>
	/// Connects in the background and sends messages from a queue, so no call blocks. Status is
	/// Starting while connecting, Running while connected and NotRunning otherwise.
	/// </summary>
	public sealed class NetClient
	{
		private readonly NetPeerConfiguration _configuration;
		private volatile NetPeerStatus _status = NetPeerStatus.NotRunning;
		private BlockingCollection<byte[]> _outgoing;
		private TcpClient _client;
		private Task _sender;

		public NetClient(NetPeerConfiguration configuration)
		{
			_configuration = configuration;
		}

		public NetPeerStatus Status => _status;

		public void Connect(string host, int port)
		{
			if (_status != NetPeerStatus.NotRunning)
				return;

			_status = NetPeerStatus.Starting;
			var client = _client = new TcpClient();
			var outgoing = _outgoing = new BlockingCollection<byte[]>();
			_sender = Task.Run(async () =>
			{
				try
				{
					await client.ConnectAsync(host, port).ConfigureAwait(false);
					var stream = client.GetStream();
					NetFrames.Write(stream, Encoding.UTF8.GetBytes(_configuration.AppIdentifier));
					_status = NetPeerStatus.Running;
					foreach (var frame in outgoing.GetConsumingEnumerable())
						NetFrames.Write(stream, frame);
				}
				catch (Exception)
				{
					// connection refused or lost: the status tells the caller to connect again
				}
				finally
				{
					_status = NetPeerStatus.NotRunning;
					client.Close();
				}
			});
		}

		public NetOutgoingMessage CreateMessage() => new NetOutgoingMessage();

		/// <summary>
		/// Queues the message for sending; only a connected client takes it.
		/// </summary>
		public NetSendResult SendMessage(NetOutgoingMessage msg)
		{
			if (_status != NetPeerStatus.Running)
				return NetSendResult.FailedNotConnected;

			var frame = new byte[msg.LengthBytes];
			Buffer.BlockCopy(msg.Data, 0, frame, 0, frame.Length);
			_outgoing.Add(frame);
			return NetSendResult.Queued;
		}

		/// <summary>
		/// Sends what is queued (waiting up to two seconds), then disconnects.
		/// </summary>
		public void Shutdown(string bye)
		{
			_outgoing?.CompleteAdding();
			_sender?.Wait(TimeSpan.FromSeconds(2));
			_client?.Close();
			_status = NetPeerStatus.NotRunning;
		}
	}
}
