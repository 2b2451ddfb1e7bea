using System;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// Wraps one FileStream. Every Read and Write method returns false until Open succeeds. Closing a
/// BinaryReader or BinaryWriter also closes the stream under it, so each Open serves one read or
/// write. Open again before the next one.
/// </summary>
internal class TMFile
{
    private FileStream m_FileStream;
        
    //***************************************************************
    //* Constructor: TMFile
    //***************************************************************
    public TMFile()
    {
        m_FileStream = null;
    }


    //***************************************************************
    //* Method:      Open(file, mode, access)
    //* FullName:    TMFile.Open
    //* Description: Open a file with given name
    //* Parameter:   file : Name of the file
    //*              mode: File Mode
    //*              access: File Access
    //* Returns:     True or False
    //***************************************************************
    public bool Open(string sFileName, FileMode mode, FileAccess access)
    {
        try
        {
            // FileNotFoundException and DirectoryNotFoundException derive from IOException, so
            // they give false. UnauthorizedAccessException and argument errors are not caught and
            // reach the caller.
            m_FileStream = new FileStream(sFileName, mode, access);
        }
        //this only returns true or false to the caller, caller does raise all errors
        //throws exception only if access is not granted or file is not found
        catch (System.IO.IOException e)
        {
            return false;
        }
        return true;
    }
    
    //***************************************************************
    //* Method:      GetSize()
    //* FullName:    TMFile.GetSize
    //* Description: Gets number of Bytes in the file
    //* Parameter:   None
    //* Returns:     size in Bytes
    //***************************************************************
    public int GetSize()
    {
        if (m_FileStream == null)
            return 0;

        return (int)m_FileStream.Length;
    }
    
    //***************************************************************
    //* Method:      Close()
    //* FullName:    TMFile.Close
    //* Description: Closes the file if opened
    //* Parameter:   None
    //* Returns:     None
    //***************************************************************
    public void Close()
    {
        if (m_FileStream == null)
            return;
        m_FileStream.Close();
        // After the null assignment, a second Close does nothing and the Read and Write methods
        // return false.
        m_FileStream = null;
    }

    //***************************************************************
    //* Method:      ReadArray(int32_t*& value)
    //* FullName:    TMFile.ReadArray
    //* Description: Reads the complete file and copies to given variable
    //* Parameter:   Pointer to variable
    //* Returns:     True or False
    //***************************************************************  
    public unsafe bool ReadInt32Array(uint* value)
    {
        if (m_FileStream == null)
            return false;

        bool returnValue;
        BinaryReader reader = null;
        byte[] buffer = null;       // No need to define array size explicitly - .NET will take care of it
        returnValue = true;
        reader = new BinaryReader(m_FileStream); 
        try
        {
            // Rewinding makes the read cover the whole file whatever the earlier position was.
            reader.BaseStream.Position = 0L;
            buffer = new byte[(int)m_FileStream.Length];
            buffer = reader.ReadBytes((int)m_FileStream.Length);
            IntPtr IntPtrValue = (IntPtr)value;
            Marshal.Copy(buffer, 0, IntPtrValue, (int)m_FileStream.Length);
        }
        catch (Exception e)
        {
            returnValue = false;
        }
        finally
        {
            reader.Close();         // Close() implicitly calls Dispose(), so no need to explicity call Dispose()
            reader = null;
        }
        return returnValue;
    }
    
    //***************************************************************
    //* Method:      WriteArray(int32_t*& value, int)
    //* FullName:    TMFile.WriteArray
    //* Description: Writes the complete array as a file
    //* Parameter:   value: value to be written
    //*              no : size of value arrary
    //* Returns:     True or False
    //***************************************************************        
    public unsafe bool WriteInt32Array(uint* value, int no)
    {
        if ( m_FileStream == null )
            return false;

        bool returnValue;
        BinaryWriter writer = null;
        byte[] buffer = null;
        int bufferSize;
        returnValue = true;
        // Writes at the current stream position. After Open with FileMode.Create, that is the
        // start of the file.
        writer = new BinaryWriter((Stream)this.m_FileStream); 
        try
        {
            // 4 bytes per uint. Example: no = 10 gives 40 bytes. With no = 0 nothing is written,
            // but the stream is still closed.
            bufferSize = no * 4;
            buffer = new byte[bufferSize];
            IntPtr IntPtrValue = (IntPtr)value;
            // Errors from the memory copy are not IOException, so they reach the caller instead of
            // giving false.
            Marshal.Copy(IntPtrValue, buffer, 0, bufferSize);
            writer.Write(buffer);
        }
        catch (System.IO.IOException e)
        {
            returnValue = false;
        }
        finally
        {
            writer.Close();
            writer = null;
        }
        return returnValue;
    }

    //***************************************************************
    //* Method:      ReadEncodedArray(int32_t *&, int)
    //* FullName:    TMFile.ReadEncodedArray
    //* Description: Read an encoded array from file where each value
    //*              is encoded in number of bytes as per the value
    //* Parameter:   value: Pointer to a value to be read
    //*              no : The number of values to be read
    //* Returns:     True or False
    //***************************************************************      

    public unsafe bool ReadEncodedInt32Array(uint* value, int no)
    {
        if ( m_FileStream == null )
            return false;

        bool returnValue;
        TMBinaryReader reader = null;
        int value_loop;

        returnValue = true;
        reader = new TMBinaryReader((Stream)this.m_FileStream);
        try
        {
            // Reads exactly no values from the start. Extra bytes are ignored. Too few bytes throw
            // EndOfStreamException, which gives false with the values read so far already stored.
            reader.BaseStream.Position = 0L;
            for (value_loop = 0; value_loop < no; value_loop++)
            {
                // The uint cast restores values of 2^31 and above that were written through an int
                // cast. Example: 0x80000000 is written as five bytes and read back with the same
                // bits.
                value[value_loop] = (uint)reader.Read7BitEncodedInt();
            }
        }
        catch (Exception e)
        {
            returnValue = false;
        }
        finally
        {
            reader.Close();
            reader = null;
        }
        return returnValue;
    }

    //***************************************************************
    //* Method:      WriteEncodedArray(uint *&, int)
    //* FullName:    TMFile.WriteEncodedArray
    //* Description: Write an encoded array from file where each value
    //*              is encoded in number of bytes as per the value
    //* Parameter:   value: Pointer to a value to be written
    //*              no : The number of values to be written
    //* Returns:     True or False
    //***************************************************************      

    public unsafe bool WriteEncodedInt32Array(uint* value, int no)
    {
        if ( m_FileStream == null )
            return false;

        int value_loop;
        bool returnValue;
        TMBinaryWriter writer = null;

        returnValue = true;
        writer = new TMBinaryWriter((Stream)this.m_FileStream);
        try
        {
            for (value_loop = 0; value_loop < no; value_loop++)
            {
                // The int cast keeps the bits, and the writer treats them as a uint again. Values
                // below 128 take one byte; values of 2^28 and above take five.
                writer.Write7BitEncodedInt((int)value[value_loop]);
            }
        }
        catch (System.IO.IOException e)
        {
            returnValue = false;
        }
        finally
        {
            writer.Close();
            writer = null;
        }
        return returnValue;
    }
    
    //***************************************************************
    //* Method:      ReadArray(float*& value)
    //* FullName:    TMFile.ReadArray
    //* Description: Reads the complete array from file and copies to given variable
    //* Parameter:   value: value to be found
    //* Returns:     True or False
    //***************************************************************  
    public unsafe bool ReadDoubleArray(float* value)
    {
        if ( m_FileStream == null )
            return false;

        bool returnValue;
        BinaryReader reader = null;
        byte[] buffer = null;       // No need to define array size explicitly - .NET will take care of it
        returnValue = true;
        reader = new BinaryReader(m_FileStream);
        try
        {
            reader.BaseStream.Position = 0L;
            buffer = new byte[(int)m_FileStream.Length];
            buffer = reader.ReadBytes((int)m_FileStream.Length);
            IntPtr IntPtrValue = (IntPtr)value;
            Marshal.Copy(buffer, 0, IntPtrValue, (int)m_FileStream.Length);
        }
        catch (Exception e)
        {
            returnValue = false;
        }
        finally
        {
            reader.Close();
            reader = null;
        }
        return returnValue;
    }
    //***************************************************************
    //* Method:      WriteArray(float *&, int)
    //* FullName:    TMFile.WriteArray
    //* Description: Writes the complete given array in a file
    //* Parameter:   value: Value to be written in a file
    //*              no : Size of the value array 
    //* Returns:     True or False
    //***************************************************************      
    public unsafe bool WriteDoubleArray(float* value, int no)
    {
        if ( m_FileStream == null )
            return false;

        bool returnValue;
        BinaryWriter writer = null;
        byte[] buffer = null;
        int bufferSize;
        returnValue = true;
        writer = new BinaryWriter((Stream)this.m_FileStream);
        try
        {
            // 4 bytes per float. Example: no = 3 gives 12 bytes.
            bufferSize = no * 4;
            buffer = new byte[bufferSize];
            Marshal.Copy((IntPtr)value, buffer, 0, bufferSize);
            writer.Write(buffer);
        }
        catch (System.IO.IOException e)
        {
            returnValue = false;
        }
        finally
        {
            writer.Close();
            writer = null;
        }
        return returnValue;
    }
    
    //***************************************************************
    //* Method:      ReadStructArray(CompressedIndexTGramStruct* TGrams)
    //* FullName:    TMFile.ReadStructArray
    //* Description: Copies the complete data of a sturcture array from file to given array
    //* Parameter:   TGrams: To be overwritten (Does not require a buffer allocation)
    //* Returns:     True or False
    //***************************************************************   
     public unsafe bool ReadStructArray(CompressedIndexTGramStruct* TGrams)
    {
        if ( m_FileStream == null )
            return false;

        bool returnValue;
        BinaryReader reader = null;
        byte[] buffer = null;       // No need to define array size explicitly - .NET will take care of it
        returnValue = true;
        reader = new BinaryReader(m_FileStream);
        try
        {
            reader.BaseStream.Position = 0L;
            buffer = new byte[(int)m_FileStream.Length];
            buffer = reader.ReadBytes((int)m_FileStream.Length);
            IntPtr IntPtrValue = (IntPtr)TGrams;
            Marshal.Copy(buffer, 0, IntPtrValue, (int)m_FileStream.Length);
        }
        catch (Exception e)
        {
            returnValue = false;
        }
        finally
        {
            reader.Close();
            reader = null;
        }
        return returnValue;
    }
     
    //***************************************************************
    //* Method:      WriteStructArray(CompressedIndexTGramStruct *, int)
    //* FullName:    TMFile.WriteStructArray
    //* Description: Write a sturcture array in a file
    //* Parameter:   TGrams: Array to be written in a file
    //*              no : size of the TGrams
    //* Returns:     True or False
    //***************************************************************      
    public unsafe bool WriteStructArray(CompressedIndexTGramStruct* TGrams, int no)
        
    {
        if ( m_FileStream == null )
            return false;

        bool returnValue;
        BinaryWriter writer = null;
        byte[] buffer = null;
        int bufferSize;
        returnValue = true;
        writer = new BinaryWriter((Stream)this.m_FileStream);
        try
        {
            // Each record is taken as 16 bytes. Example: no = 5 gives 80 bytes. If
            // CompressedIndexTGramStruct changes size, this count must change with it.
            bufferSize = no * 16;
            buffer = new byte[bufferSize];
            IntPtr IntPtrValue = (IntPtr)TGrams;
            Marshal.Copy(IntPtrValue, buffer, 0, bufferSize);
            writer.Write(buffer);
        }
        catch (System.IO.IOException e)
        {
            returnValue = false;
        }
        finally
        { 
            writer.Close();
            writer = null;
        }
        return returnValue;
    }
}
