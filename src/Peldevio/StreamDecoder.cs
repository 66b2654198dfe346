/*
 * Reads the binary format StreamEncoder writes: numbers through BinaryReader in little-endian
 * order, booleans as one byte, strings as a 2-byte length followed by that many UTF-8 bytes.
 * m_Reader is set by the BinaryReader constructor or by a subclass; the parameterless constructor
 * leaves it null.
 */
using System.IO;
using System.Text;

namespace Peldevio
{
    public class StreamDecoder
    {
        protected BinaryReader m_Reader;

        public StreamDecoder() { }

        public StreamDecoder(BinaryReader Reader)
        {
            m_Reader = Reader;
        }

        public void SeekBegin()
        {
            m_Reader.BaseStream.Seek(0, SeekOrigin.Begin);
        }

        /// <summary>
        /// Pos is an absolute offset from the start of the stream.
        /// </summary>
        public void Seek(int Pos)
        {
            m_Reader.BaseStream.Seek(Pos, SeekOrigin.Begin);
        }

        public byte DecodeByte()
        {
            return m_Reader.ReadByte();
        }

        public bool DecodeBool()
        {
            byte Value = DecodeByte();
            // Any nonzero byte reads as true, not only the 1 that EncodeBool writes.
            if (Value == 0) { return false; }
            else { return true; }
        }

        public short DecodeShort()
        {
            return m_Reader.ReadInt16();
        }

        public int DecodeInt()
        {
            return m_Reader.ReadInt32();
        }

        public long DecodeInt64()
        {
            return m_Reader.ReadInt64();
        }

        public ushort DecodeUShort()
        {
            return m_Reader.ReadUInt16();
        }

        public uint DecodeUInt()
        {
            return m_Reader.ReadUInt32();
        }

        public ulong DecodeUInt64()
        {
            return m_Reader.ReadUInt64();
        }

        public float DecodeFloat()
        {
            return m_Reader.ReadSingle();
        }

        public string DecodeString()
        {
            // The length counts bytes, not characters: the prefix 02 00 followed by 48 69 decodes
            // to "Hi", and a zero prefix gives an empty string. Near the stream's end ReadBytes
            // returns fewer bytes than asked, giving a shorter string.
            ushort StrLen = m_Reader.ReadUInt16();
            byte[] StringData = new byte[StrLen + 1];
            StringData = m_Reader.ReadBytes(StrLen);
            return System.Text.Encoding.UTF8.GetString(StringData);
        }
    }
}
