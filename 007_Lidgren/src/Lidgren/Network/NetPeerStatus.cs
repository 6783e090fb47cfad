namespace Lidgren.Network
{
	/// <summary>
	/// Peer status
	/// </summary>
	public enum NetPeerStatus
	{
		/// <summary>
		/// NetPeer is not running; socket is not bound
		/// </summary>
		NotRunning,

		/// <summary>
		/// NetPeer is bound to socket and listening for connections
		/// </summary>
		Starting,

		/// <summary>
		/// NetPeer is running
		/// </summary>
		Running,

		/// <summary>
		/// NetPeer is in the process of shutting down; socket still bound
		/// </summary>
		ShutdownRequested
	}
}
