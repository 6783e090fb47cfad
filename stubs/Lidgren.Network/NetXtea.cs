// Replaces the Lidgren.Network library (not served here), with only the members this project
// calls. Compiled into the Lidgren assembly (007), whose INetEncryption names these classes.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Lidgren.Network
{
	/// <summary>
	/// XTEA (64-bit blocks, 128-bit key, 32 rounds) over a whole message, in place. The key is the
	/// first 16 bytes of the SHA-1 of the key text. The message is padded to whole blocks and
	/// followed by its plain length in bits, so Decrypt knows what to keep.
	/// </summary>
	public sealed class NetXtea : INetEncryption
	{
		private const int BlockSize = 8;
		private const int Rounds = 32;
		private const uint Delta = 0x9E3779B9;
		private readonly uint[] _key = new uint[4];

		public NetXtea(string key)
		{
			byte[] hash;
			using (var sha = SHA1.Create())
				hash = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
			for (var i = 0; i < 4; i++)
				_key[i] = ReadUInt(hash, i * 4);
		}

		public bool Encrypt(NetOutgoingMessage msg)
		{
			var plainLength = msg.LengthBytes;
			var paddedLength = (plainLength + BlockSize - 1) / BlockSize * BlockSize;
			msg.EnsureCapacity(paddedLength + 4);
			Array.Clear(msg.Data, plainLength, paddedLength - plainLength);
			for (var offset = 0; offset < paddedLength; offset += BlockSize)
				EncryptBlock(msg.Data, offset);
			WriteUInt(msg.Data, paddedLength, (uint)plainLength * 8);
			msg.LengthBytes = paddedLength + 4;
			return true;
		}

		public bool Decrypt(NetIncomingMessage msg)
		{
			var paddedLength = msg.LengthBytes - 4;
			if (paddedLength < 0 || paddedLength % BlockSize != 0)
				return false;
			var plainLength = (int)((ReadUInt(msg.Data, paddedLength) + 7) / 8);
			if (plainLength > paddedLength)
				return false;
			for (var offset = 0; offset < paddedLength; offset += BlockSize)
				DecryptBlock(msg.Data, offset);
			msg.LengthBytes = plainLength;
			return true;
		}

		private void EncryptBlock(byte[] data, int offset)
		{
			uint v0 = ReadUInt(data, offset), v1 = ReadUInt(data, offset + 4), sum = 0;
			for (var i = 0; i < Rounds; i++)
			{
				v0 += (((v1 << 4) ^ (v1 >> 5)) + v1) ^ (sum + _key[sum & 3]);
				sum += Delta;
				v1 += (((v0 << 4) ^ (v0 >> 5)) + v0) ^ (sum + _key[(sum >> 11) & 3]);
			}
			WriteUInt(data, offset, v0);
			WriteUInt(data, offset + 4, v1);
		}

		private void DecryptBlock(byte[] data, int offset)
		{
			uint v0 = ReadUInt(data, offset), v1 = ReadUInt(data, offset + 4), sum = unchecked(Delta * Rounds);
			for (var i = 0; i < Rounds; i++)
			{
				v1 -= (((v0 << 4) ^ (v0 >> 5)) + v0) ^ (sum + _key[(sum >> 11) & 3]);
				sum -= Delta;
				v0 -= (((v1 << 4) ^ (v1 >> 5)) + v1) ^ (sum + _key[sum & 3]);
			}
			WriteUInt(data, offset, v0);
			WriteUInt(data, offset + 4, v1);
		}

		private static uint ReadUInt(byte[] data, int offset)
			=> (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);

		private static void WriteUInt(byte[] data, int offset, uint value)
		{
			data[offset] = (byte)(value >> 24);
			data[offset + 1] = (byte)(value >> 16);
			data[offset + 2] = (byte)(value >> 8);
			data[offset + 3] = (byte)value;
		}
	}
}
