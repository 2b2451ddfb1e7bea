using System;
using System.IO;
using System.Diagnostics;

/// <summary>
/// Bit array backed by bytes. Bit pos lives in byte pos / 8 at bit pos % 8, least significant bit
/// first. Sizes are always whole bytes.
/// </summary>
internal class TMBitArray {   
    // private variables    
    private byte[] m_pBitArray;
    private uint m_nArraySizeBytes;
    private uint m_nArraySizeBits;
    private bool m_bDeleteArray;

    //***************************************************************
    //* Method:      TMBitArray
    //* FullName:    TMBitArray.TMBitArray
    //* Description: Creates a bit array of the given size
    //* Parameter:   Size Bits and Bit value
    //* Returns:     None
    //***************************************************************

    public TMBitArray(uint nArraySizeBits, bool bit_value)
    {
        m_nArraySizeBits = nArraySizeBits;

        // pad size
        if (m_nArraySizeBits == 0) m_nArraySizeBits = 1;

        // set array size in Bytes
        m_nArraySizeBytes = (m_nArraySizeBits + 7) / 8;
        // Set no of bits to corresponding to array size
        m_nArraySizeBits = m_nArraySizeBytes * 8;
        // Initialize Bit array
        m_pBitArray = new byte[m_nArraySizeBytes];
        // Must follow the allocation, because SetAll does nothing while the array is null.
        SetAll(bit_value);
    }

    //***************************************************************
    //* Method:      TMBitArray
    //* FullName:    TMBitArray.TMBitArray
    //* Description: Creates an empty bit array
    //* Parameter:   None
    //* Returns:     None
    //***************************************************************
    public TMBitArray() 
    {
        // Until LoadFromFile succeeds, SetAll and SetAt do nothing and GetAt returns false.
        m_pBitArray = null;
        m_nArraySizeBytes = 0;
        m_nArraySizeBits = 0;
        m_bDeleteArray = false;        
    }

    //***************************************************************
    //* Method:      Property ArraySizeBytes        
    //* Description: Gets number of Bytes allocated to the bit array
    //* Parameter:   None
    //* Returns:     Number of Bytes
    //***************************************************************
    public uint ArraySizeBytes
    {
        get {return m_nArraySizeBytes;}
    }

    //***************************************************************
    //* Method:      Property ArraySizeBits        	
    //* Description: Gets number of Bits allocated to the bit array
    //* Parameter:   None
    //* Returns:     Number of Bits
    //***************************************************************    
    public uint ArraySizeBits
    {
        get {return m_nArraySizeBits;}
    }

    //***************************************************************
    //* Method:      SetAll
    //* FullName:    TMBitArray.SetAll
    //* Description: Set all the bits with value specified in parameter
    //* Parameter:   bit_value: the value to be set
    //* Returns:     None
    //*************************************************************** 
    public void SetAll(bool bit_value)
    {
        // An uninitialised array is only traced, never thrown on.
        if (m_pBitArray == null || m_nArraySizeBytes == 0)
        {
            Trace.WriteLine("SetAll: BitArray was not initialized\n");
            return;
        }

        byte bFillByte = 0;
        if (bit_value == true)
            bFillByte = 0xff;	// if bit is true then set all bits 

        for (uint i = 0; i < m_nArraySizeBytes; i++)
        {
            m_pBitArray[i] = bFillByte;
        }
    }

    //***************************************************************
    //* Method:      SetAt
    //* FullName:    TMBitArray.SetAt
    //* Description: Sets the bit at given position as per bit value specified 
    //* Parameter:   position and bit_value: the value to be set
    //* Returns:     None
    //***************************************************************      
    public void SetAt(uint pos, bool bit_value)
    {
        if (m_pBitArray == null || m_nArraySizeBytes == 0)
        {
            Trace.WriteLine("SetAt: BitArray was not initialized\n");
            return;
        }

        // Example: pos 13 gives byte 1 and mask 0x20.
        uint index = pos / 8;			// Each byte holds 8 bit values
        uint bitcount = pos % 8;
        uint bit_set = 1;
        bit_set = bit_set << (int)bitcount;

        // Positions past the end are ignored, with only a trace.
        if (index >= m_nArraySizeBytes)
            Trace.WriteLine("GetAt: Byte index (%d) too large\n");
        else
        {
            if (bit_value == true)
                m_pBitArray[index] = (byte)(m_pBitArray[index] | bit_set);
            else
                m_pBitArray[index] = (byte)(m_pBitArray[index] & ~bit_set);
        }

    }
    //***************************************************************
    //* Method:      GetAt
    //* FullName:    TMBitArray.GetAt
    //* Description: Gets the bit value at given posiiton as per bit value specified 
    //* Parameter:   position
    //* Returns:     bit value at the position
    //***************************************************************        
    public bool GetAt(uint pos)
    {
        if (m_pBitArray == null || m_nArraySizeBytes == 0)
        {
            Trace.WriteLine("GetAt: BitArray was not initialized\n");
            return false;
        }

        uint index = pos / 8;
        uint bitcount = pos % 8;
        uint bit_set = 1;
        bit_set = bit_set << (int)bitcount;

        // An out-of-range position returns false, the same as a cleared bit.
        if (index >= m_nArraySizeBytes)
        {
            Trace.WriteLine("GetAt: Byte index (%d) too large\n");
            return false;
        }

        byte return_val;
        if ((m_pBitArray[index] & bit_set) != 0)
            return_val = 1;
        else
            return_val = 0;
        return (return_val != 0);
    }

    //***************************************************************
    //* Method:      LoadFromFile
    //* FullName:    TMBitArray.LoadFromFile
    //* Description: Load Bit Array from file
    //* Parameter:   File Name
    //* Returns:     True or False
    //***************************************************************      
    public bool LoadFromFile(string sPersistFile)
    {
        FileStream stream = null;
        BinaryReader reader = null;

        // The array is cleared before the existence check, so a missing file leaves the instance
        // uninitialised.
        m_pBitArray = null;

        if (!File.Exists(sPersistFile))
            return false;

        // Errors while opening the file happen outside the try and reach the caller.
        stream = new FileStream(sPersistFile, FileMode.Open, FileAccess.Read);
        reader = new BinaryReader(stream);

        // The whole file is bit data with no header, so the bit count is always a multiple of 8.
        // The padding bits kept by the constructor are saved and loaded too.
        m_nArraySizeBytes = (uint)stream.Length;
        m_nArraySizeBits = m_nArraySizeBytes * 8;
        m_pBitArray = new byte[m_nArraySizeBytes];

        try
        {
            m_pBitArray = reader.ReadBytes((int)m_nArraySizeBytes);

        }
        catch (System.IO.IOException e)
        {
            return false;
        }
        finally
        {
            reader.Close();
            stream.Close();
            reader = null;
            stream = null;
        }

        return true;
    }

    //***************************************************************
    //* Method:      SaveInFile
    //* FullName:    TMBitArray.SaveInFile
    //* Description: Save Bit Array file
    //* Parameter:   File Name
    //* Returns:     True or False
    //***************************************************************          
    public bool SaveInFile(string sPersistFile)
    {
        BinaryWriter writer;
        FileStream stream = null;

        writer = null;

        if (m_pBitArray == null)
        {
            Trace.WriteLine("SaveInFile: BitArray was not initialized\n");
            return false;
        }

        // FileMode.Create replaces any existing file. The raw bytes are the same format that
        // LoadFromFile reads back.
        stream = new FileStream(sPersistFile, FileMode.Create, FileAccess.Write);
        writer = new BinaryWriter(stream);
        try
        {
            writer.Write(m_pBitArray);
        }
        catch (System.IO.IOException e)
        {
            return false;
        }
        finally
        {
            writer.Close();
            stream.Close();
            writer = null;
            stream = null;
        }
        return true;
    }
}
