using System.IO;
using System.Text;

internal class TMBinaryWriter: BinaryWriter
{
    // leave open is set to false
    public TMBinaryWriter(Stream input, Encoding encoding) : base(input, encoding) { }
    public TMBinaryWriter(Stream input) : base(input) { }
    public TMBinaryWriter(): base() { }
    //***************************************************************
    //* Method:      Write7BitEncodedInt(value)
    //* FullName:    TMBinaryWriter.Write7BitEncodedInt
    //* Description: Write integer in 7 bit encoding
    //* Parameter:   Value; integer
    //* Returns:     None
    //***************************************************************

    // Replaces the 7 bit encoding of integers in BinaryWriter
    public void Write7BitEncodedInt(int value)
    {
        // The uint cast makes the shift fill with zeros, so negative values end after five bytes
        // instead of looping forever.
        uint v = (uint)value;
        while (v >= 0x80)
        {
            // Writes the low 7 bits with 0x80 set to mark that more bytes follow. Example: 300 is
            // written as 0xAC, 0x02.
            Write((byte)(v | 0x80));
            v >>= 7;
        }
        Write((byte)v);
    }
}
