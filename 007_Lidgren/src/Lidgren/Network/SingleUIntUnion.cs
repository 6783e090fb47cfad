using System;
using System.Runtime.InteropServices;

namespace Lidgren.Network
{
	/// <summary>
	/// Nonstandard way of storing a float and an uint in the same memory location; mostly used to serialize floating point values with NetBuffer
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct SingleUIntUnion
	{
		/// <summary>
		/// 32 bit float datatype
		/// </summary>
		[FieldOffset(0)]
		public float SingleValue;

		/// <summary>
		/// Unsigned integral 32 bit datatype
		/// </summary>
		[FieldOffset(0)]
		[CLSCompliant(false)]
		public uint UIntValue;
	}
}
