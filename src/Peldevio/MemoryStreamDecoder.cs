/*
 * Decoder reading from a MemoryStream, either over a new fixed-size byte array (1024 bytes by
 * default) or over a stream the caller supplies.
 */
using System.IO;

namespace Peldevio
{
    public class MemoryStreamDecoder : StreamDecoder
    {
        public const int DEFAULT_SIZE = 1024;
        byte[] m_Buffer;
        public MemoryStream TargetStream;		//	用于读取的BinaryReader
    
	    /// 构造函数
	    public MemoryStreamDecoder()
	    {
            m_Buffer = new byte[DEFAULT_SIZE];
		    // A MemoryStream built on an array reports the array's full length, so reading
		    // unwritten space yields zero bytes rather than end-of-stream.
		    TargetStream	=	new MemoryStream( m_Buffer );
		    m_Reader		=	new BinaryReader( TargetStream );
	    }

	    public MemoryStreamDecoder( int BufferSize )
	    {
            m_Buffer = new byte[BufferSize];
            TargetStream = new MemoryStream( m_Buffer );
            m_Reader		=	new BinaryReader( TargetStream );
	    }

	    /// <summary>
	    /// m_Buffer stays null here, and reading starts at the supplied stream's current position.
	    /// </summary>
	    public MemoryStreamDecoder( MemoryStream Stream )
	    {
		    TargetStream	=	Stream;
		    m_Reader		=	new BinaryReader( TargetStream );
	    }
    }
}
