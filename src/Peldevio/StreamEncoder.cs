/*
 * Writes values through a BinaryWriter in the layout StreamDecoder reads: fixed-width
 * little-endian numbers, booleans as a single 0 or 1 byte, and strings as a ushort byte count
 * followed by UTF-8 bytes.
 */
using System.IO;
using System.Text;

namespace Peldevio
{
    public class StreamEncoder
    {        
        protected BinaryWriter m_Writer;

        public StreamEncoder() {}

        public StreamEncoder(BinaryWriter Writer)
        {
            m_Writer = Writer;
        }

        /// <summary>
        /// Exposes the underlying writer, so callers can write to the same stream directly.
        /// </summary>
        public BinaryWriter GetWriter() { return m_Writer; }

        public void EncodeByte(byte Data)
        {
            m_Writer.Write(Data);
        }

        public void EncodeBool(bool Data)
        {
            // Written as 1 or 0 so DecodeBool maps them back.
            if (Data) { EncodeByte(1); }
            else { EncodeByte(0); }
        }

        public void EncodeShort(short Data)
        {
            m_Writer.Write(Data);
        }

        public void EncodeInt(int Data)
        {
            m_Writer.Write(Data);
        }

        public void EncodeInt64(long Data)
        {
            m_Writer.Write(Data);
        }

        public void EncodeUShort(ushort Data)
        {
            m_Writer.Write(Data);
        }

        public void EncodeUInt(uint Data)
        {
            m_Writer.Write(Data);
        }

        public void EncodeUInt64(ulong Data)
        {
            m_Writer.Write(Data);
        }

        public void EncodeFloat(float Data)
        {
            m_Writer.Write(Data);
        }

        public void EncodeString(string Data)
        {
            // The prefix is the UTF-8 byte count: "é" is 2 bytes, so it goes out as 02 00 C3 A9. A
            // null Data makes GetBytes throw ArgumentNullException.
            byte[] DataArray = System.Text.Encoding.UTF8.GetBytes(Data);
            ushort DataLen = (ushort)DataArray.Length;
            m_Writer.Write(DataLen);
            m_Writer.Write(DataArray);
        }
    }
}
