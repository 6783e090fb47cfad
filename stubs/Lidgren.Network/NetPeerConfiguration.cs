// Replaces the Lidgren.Network library (not served here), with only the members this project
// calls. Compiled into the Lidgren assembly (007), whose INetEncryption names these classes.
namespace Lidgren.Network
{
	/// <summary>
	/// Settings of a peer; both ends of a connection must use the same app identifier.
	/// </summary>
	public sealed class NetPeerConfiguration
	{
		public NetPeerConfiguration(string appIdentifier)
		{
			AppIdentifier = appIdentifier;
		}

		public string AppIdentifier { get; }

		public int MaximumConnections { get; set; } = 32;

		/// <summary>
		/// The port a server listens on.
		/// </summary>
		public int Port { get; set; }
	}
}
