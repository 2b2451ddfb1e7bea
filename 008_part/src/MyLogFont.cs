/*
 * Mirrors the Win32 LOGFONT layout for marshaling, with sequential fields and Unicode characters.
 * It has five 32-bit integers marshaled as unsigned, eight single-byte flags and style fields, and
 * a face name.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Unicode)]
internal class MyLogFont
{
	// Fields
	[MarshalAs(UnmanagedType.U4)]
	public int lfHeight;
	[MarshalAs(UnmanagedType.U4)]
	public int lfWidth;
	[MarshalAs(UnmanagedType.U4)]
	public int lfEscapement;
	[MarshalAs(UnmanagedType.U4)]
	public int lfOrientation;
	[MarshalAs(UnmanagedType.U4)]
	public int lfWeight;
	[MarshalAs(UnmanagedType.U1)]
	public byte lfItalic;
	[MarshalAs(UnmanagedType.U1)]
	public byte lfUnderline;
	[MarshalAs(UnmanagedType.U1)]
	public byte lfStrikeOut;
	[MarshalAs(UnmanagedType.U1)]
	public byte lfCharSet;
	[MarshalAs(UnmanagedType.U1)]
	public byte lfOutPrecision;
	[MarshalAs(UnmanagedType.U1)]
	public byte lfClipPrecision;
	[MarshalAs(UnmanagedType.U1)]
	public byte lfQuality;
	[MarshalAs(UnmanagedType.U1)]
	public byte lfPitchAndFamily;
	/// <summary>
	/// The face name is marshaled inline as a fixed 32-character buffer rather than as a pointer to
	/// a separate string.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
	public string lfFaceName;
}
