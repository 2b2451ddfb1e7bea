/*
 * Decodes a little-endian base-128 integer from the underlying stream, seven payload bits per
 * byte, with the high bit of each byte flagging that another byte follows.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.ConstrainedExecution;
using Microsoft.Win32.SafeHandles;
using System.Security;

internal class TMBinaryReader: BinaryReader
{
    public TMBinaryReader(Stream input, Encoding encoding) : base(input, encoding) { }
    public TMBinaryReader(Stream input) : base(input) { }

    //***************************************************************
    //* Method:      Read7BitEncodedInt()
    //* FullName:    TMBinaryReader.Read7BitEncodedInt
    //* Description: Read integer in 7 bit encoding
    //* Parameter:   None
    //* Returns:     The value
    //***************************************************************

    // Replaces the 7 bit reading of integers in BinaryReader
    public int Read7BitEncodedInt()
    {
        int currentByte;

        int returnValue = 0;
        const int TotalBitsInValue = sizeof(int);
        const int MaxBitsInValue = TotalBitsInValue * 8; 

        int bitsRead = 0;

        do
        {
            // Checked before each read: bitsRead runs 0, 7, 14, 21, 28, 35, so a sixth byte is
            // refused because 35 exceeds 32.
            if (bitsRead > MaxBitsInValue)
            {
                throw new FormatException("Read Integer Error");
            }

            currentByte = BaseStream.ReadByte();

            if (currentByte == -1)
            {
                throw new EndOfStreamException();
            }

            // The low seven bits land at the current offset; bytes 0xAC 0x02 give 0x2C plus 2
            // shifted left by 7, which is 300.
            returnValue |= (currentByte & 0x7f) << bitsRead;

            bitsRead += 7;
        }
        while ((currentByte & 0x80) != 0);

        return returnValue;
    }
}
