/*
 * Holds four consecutive 32-bit words, laid out in sequence in a fixed 16-byte block.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct ABCDStruct
{
	public uint A;

	public uint B;

	public uint C;

	public uint D;
}
