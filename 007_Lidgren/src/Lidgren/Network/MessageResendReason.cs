/*
 * Names two reasons a message may be resent: delay or sequence gap.
 */
namespace Lidgren.Network
{
	internal enum MessageResendReason
	{
		Delay,
		HoleInSequence
	}
}
