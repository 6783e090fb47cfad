// Replaces the Lidgren.Network library (not served here), with only the members this project
// calls. Compiled into the Lidgren assembly (007), whose INetEncryption names these classes.
using System;

namespace Lidgren.Network
{
	public enum NetIncomingMessageType
	{
		Data
	}

	/// <summary>
	/// A message being written; encryption works on its bytes in place.
	/// </summary>
	public sealed class NetOutgoingMessage
	{
		internal byte[] Data = new byte[0];

		public int LengthBytes { get; internal set; }

		public void Write(byte[] source)
		{
			EnsureCapacity(LengthBytes + source.Length);
			Buffer.BlockCopy(source, 0, Data, LengthBytes, source.Length);
			LengthBytes += source.Length;
		}

		public bool Encrypt(INetEncryption encryption) => encryption.Encrypt(this);

		internal void EnsureCapacity(int length)
		{
			if (Data.Length < length)
				Array.Resize(ref Data, length);
		}
	}

	/// <summary>
	/// A received message, read from the start onwards.
	/// </summary>
	public sealed class NetIncomingMessage
	{
		internal byte[] Data;
		private int _readPosition;

		internal NetIncomingMessage(NetIncomingMessageType messageType, byte[] data, NetServer.Connection sender)
		{
			MessageType = messageType;
			Data = data;
			LengthBytes = data.Length;
			Sender = sender;
		}

		internal NetServer.Connection Sender { get; }

		public NetIncomingMessageType MessageType { get; }

		public int LengthBytes { get; internal set; }

		public bool Decrypt(INetEncryption encryption) => encryption.Decrypt(this);

		public byte[] ReadBytes(int numberOfBytes)
		{
			if (_readPosition + numberOfBytes > LengthBytes)
				throw new InvalidOperationException("Reading past the end of the message.");
			var bytes = new byte[numberOfBytes];
			Buffer.BlockCopy(Data, _readPosition, bytes, 0, numberOfBytes);
			_readPosition += numberOfBytes;
			return bytes;
		}
	}
}
