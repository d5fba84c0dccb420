/*
 * Holds an 11-byte little-endian record header (identifier, flags, kind, length) and converts
 * between its fields and bytes, reading and writing each field at the same fixed offsets.
 */
using System;

internal class RecordHeader
{
    private int m_identifier;
    private short m_flags;
    private RecordKind m_kind;
    private int m_length;

    internal int Identifier
    {
        get { return m_identifier; }
        set { m_identifier = value; }
    }

    internal short Flags
    {
        get { return m_flags; }
        set { m_flags = value; }
    }

    internal RecordKind Kind
    {
        get { return m_kind; }
        set { m_kind = value; }
    }

    internal int Length
    {
        get { return m_length; }
        set { m_length = value; }
    }

    /// <summary>
    /// Size of a serialized header in bytes.
    /// </summary>
    internal static int Size
    {
        // Layout is 4 bytes identifier, 2 flags, 1 kind, 4 length: 4+2+1+4 = 11.
        get { return 11; }
    }

    internal RecordHeader()
    {
    }

    internal RecordHeader(int identifier, short flags, RecordKind kind, int length)
    {
        m_identifier = identifier;
        m_flags = flags;
        m_kind = kind;
        m_length = length;
    }

    internal RecordHeader(byte[] data) : this(data, 0)
    {
    }

    /// <summary>
    /// Reads data[offset] through data[offset + 10]; a shorter array throws an index exception.
    /// </summary>
    internal RecordHeader(byte[] data, int offset)
    {
        // Low byte comes first, so bytes 01 00 00 00 give identifier 1.
        m_identifier = data[offset + 3] << 24 | data[offset + 2] << 16 | data[offset + 1] << 8 | data[offset];
        m_flags = (short)(data[offset + 5] << 8 | data[offset + 4]);
        m_kind = (RecordKind)data[offset + 6];
        m_length = data[offset + 10] << 24 | data[offset + 9] << 16 | data[offset + 8] << 8 | data[offset + 7];
    }

    internal byte[] ToBytes()
    {
        byte[] bytes = new byte[Size];

        try
        {
            Array.Copy(BitConverter.GetBytes(m_identifier), 0, bytes, 0, 4);
            Array.Copy(BitConverter.GetBytes(m_flags), 0, bytes, 4, 2);
            // Only the first byte of the two-byte short is copied, which holds the kind's value on
            // a little-endian machine.
            Array.Copy(BitConverter.GetBytes((short)(byte)m_kind), 0, bytes, 6, 1);
            Array.Copy(BitConverter.GetBytes(m_length), 0, bytes, 7, 4);
        }
        catch(Exception)
        {
            // Callers get null on any copy failure, never a partial array.
            bytes = null;
        }

        return bytes;
    }
}
