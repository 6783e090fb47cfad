namespace Lidgren.Network
{
	/// <summary>
	/// Encryption interface used to encrypt and decrypt messages
	/// </summary>
	public interface INetEncryption
	{
		/// <summary>
		/// Encrypt an outgoing message in place
		/// </summary>
		bool Encrypt(NetOutgoingMessage msg);

		/// <summary>
		/// Decrypt an incoming message in place
		/// </summary>
		bool Decrypt(NetIncomingMessage msg);
	}
}
