namespace Lidgren.Network
{
	/// <summary>
	/// Status of a UPnP operation
	/// </summary>
	public enum UPnPStatus
	{
		/// <summary>
		/// UPnP is currently searching for a compatible Internet Gateway device
		/// </summary>
		Discovering,
		/// <summary>
		/// No compatible UPnP Internet Gateway device was found
		/// </summary>
		NotAvailable,
		/// <summary>
		/// Found an UPnP-Internet Gateway device, no dynamic port mapping yet
		/// </summary>
		Available
	}
}
