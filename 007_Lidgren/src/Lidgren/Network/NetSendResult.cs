namespace Lidgren.Network
{
	/// <summary>
	/// Result of a send call
	/// </summary>
	public enum NetSendResult
	{
		/// <summary>
		/// The connection to the recipient(s) is not established
		/// </summary>
		FailedNotConnected,

		/// <summary>
		/// Message was sent immedately
		/// </summary>
		Sent,

		/// <summary>
		/// Message was put in queue and will be sent later
		/// </summary>
		Queued,

		/// <summary>
		/// Message was dropped; NetPeer not properly initialized?
		/// </summary>
		Dropped
	}
}
