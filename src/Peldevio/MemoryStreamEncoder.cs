/*
 * Encoder writing into a MemoryStream over a fixed-size byte array, 1024 bytes unless a size is
 * given.
 */
using System.IO;

namespace Peldevio
{
    public class	MemoryStreamEncoder	: StreamEncoder
    {
	    public const int DEFAULT_SIZE	=	1024;

	    byte[]			m_Buffer;
	    public MemoryStream	TargetStream;		//	用于写入的BinaryWriter
			
	    /// 构造函数
	    public MemoryStreamEncoder()
	    {
		    m_Buffer		=	new byte[DEFAULT_SIZE];
		    // A MemoryStream built on an array cannot grow, so writing past the array's size
		    // throws NotSupportedException.
		    TargetStream	=	new MemoryStream( m_Buffer );
		    m_Writer		=	new BinaryWriter( TargetStream );
	    }

	    public MemoryStreamEncoder( int BufferSize )
	    {
		    m_Buffer		=	new byte[BufferSize];
		    TargetStream	=	new MemoryStream( m_Buffer );
		    m_Writer		=	new BinaryWriter( TargetStream );
	    }
    }
}
