/*
 * Keeps message bytes between a read position and a write position: writes append at writeIndex
 * and grow the array as needed, and reads consume from readIndex, throwing
 * IndexOutOfRangeException when fewer bytes remain. Multi-byte numbers are big-endian and are
 * built from single-byte writes and reads. DiscardReadBytes moves the unread tail to the front, so
 * a reader can keep appending while dropping what it has consumed. ToArray copies the unread bytes
 * and leaves readIndex where it is.
 */
using System;
using System.Text;

/// <summary>
/// Byte buffer of the network messages: big-endian, grows on write; a string is an int byte count
/// then UTF-8, an array a short count then its items.
/// </summary>
public class ByteBuffer
{
    private byte[] buffer;
    private int readIndex;
    private int writeIndex;

    private ByteBuffer(int capacity)
    {
        // The array never starts smaller than 16 bytes, so Allocate(0) still has room.
        buffer = new byte[Math.Max(capacity, 16)];
    }

    public static ByteBuffer Allocate(int capacity)
    {
        return new ByteBuffer(capacity);
    }

    private void EnsureWritable(int length)
    {
        if (writeIndex + length > buffer.Length)
        {
            // The size doubles, or grows to the exact need if doubling is not enough; for example,
            // 16 bytes with writeIndex 10 and a 20-byte write becomes max(32, 30) = 32.
            Array.Resize(ref buffer, Math.Max(buffer.Length * 2, writeIndex + length));
        }
    }

    private void CheckReadable(int length)
    {
        if (length < 0 || length > ReadableBytes())
        {
            throw new IndexOutOfRangeException("ByteBuffer read " + length + " bytes, readable " + ReadableBytes());
        }
    }

    /// <summary>
    /// Writes the first length bytes of bytes.
    /// </summary>
    public void WriteBytes(byte[] bytes, int length)
    {
        EnsureWritable(length);
        Array.Copy(bytes, 0, buffer, writeIndex, length);
        writeIndex += length;
    }

    public void WriteBytes(byte[] bytes)
    {
        WriteBytes(bytes, bytes.Length);
    }

    public void WriteByte(byte value)
    {
        EnsureWritable(1);
        buffer[writeIndex++] = value;
    }

    public void WriteBool(bool value)
    {
        WriteByte((byte)(value ? 1 : 0));
    }

    public void WriteShort(short value)
    {
        // The high byte goes first, so 0x1234 is written as 0x12 then 0x34.
        WriteByte((byte)(value >> 8));
        WriteByte((byte)value);
    }

    public void WriteInt(int value)
    {
        WriteByte((byte)(value >> 24));
        WriteByte((byte)(value >> 16));
        WriteByte((byte)(value >> 8));
        WriteByte((byte)value);
    }

    public void WriteString(string value)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(value);
        WriteInt(bytes.Length);
        WriteBytes(bytes);
    }

    public void WriteByteArray(byte[] values)
    {
        WriteShort((short)values.Length);
        WriteBytes(values);
    }

    public void WriteIntArray2ByteArray(int[] values)
    {
        WriteShort((short)values.Length);
        for (int i = 0; i < values.Length; i++)
        {
            // Each int keeps only its low byte, so 300 is written as 44.
            WriteByte((byte)values[i]);
        }
    }

    public byte[] ReadBytes(int length)
    {
        CheckReadable(length);
        byte[] bytes = new byte[length];
        Array.Copy(buffer, readIndex, bytes, 0, length);
        readIndex += length;
        return bytes;
    }

    public byte ReadByte()
    {
        CheckReadable(1);
        return buffer[readIndex++];
    }

    public bool ReadBool()
    {
        return ReadByte() != 0;
    }

    public short ReadShort()
    {
        CheckReadable(2);
        // The range check comes first so a short read consumes nothing. Operands are evaluated
        // left to right, so the first byte read becomes the high byte.
        return (short)((ReadByte() << 8) | ReadByte());
    }

    public int ReadInt()
    {
        CheckReadable(4);
        // As in ReadShort, nothing is consumed unless all four bytes are present.
        return (ReadByte() << 24) | (ReadByte() << 16) | (ReadByte() << 8) | ReadByte();
    }

    public string ReadString()
    {
        int length = ReadInt();
        // A negative length is rejected by the check in ReadBytes.
        return Encoding.UTF8.GetString(ReadBytes(length));
    }

    public int[] ReadByteArray2IntArray()
    {
        // Each byte is widened to the range 0 to 255, never a negative value.
        return ReadArray(() => (int)ReadByte());
    }

    public string[] ReadStringArray()
    {
        return ReadArray(ReadString);
    }

    T[] ReadArray<T>(Func<T> readItem)
    {
        int count = ReadShort();
        // A negative count gives an empty array, and then no items are read.
        T[] values = new T[Math.Max(count, 0)];
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = readItem();
        }
        return values;
    }

    /// <summary>
    /// Bytes written and not yet read.
    /// </summary>
    public int ReadableBytes()
    {
        return writeIndex - readIndex;
    }

    /// <summary>
    /// Drops the bytes already read, keeping the unread ones.
    /// </summary>
    public void DiscardReadBytes()
    {
        int readable = ReadableBytes();
        // For example, readIndex 10 and writeIndex 14 move 4 bytes to the front, leaving readIndex
        // 0 and writeIndex 4.
        Array.Copy(buffer, readIndex, buffer, 0, readable);
        readIndex = 0;
        writeIndex = readable;
    }

    /// <summary>
    /// The readable bytes, without reading them.
    /// </summary>
    public byte[] ToArray()
    {
        byte[] bytes = new byte[ReadableBytes()];
        Array.Copy(buffer, readIndex, bytes, 0, bytes.Length);
        return bytes;
    }
}
