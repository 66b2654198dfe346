/*
 * Base for network messages: each subclass writes itself to a StreamEncoder and reads itself from
 * a StreamDecoder.
 */
namespace Peldevio
{
    public abstract class NetMessage
    {
        protected NetMessage()
        {
        }

        public abstract void Serialize(StreamEncoder Encoder);
        public abstract void Deserialize(StreamDecoder Decoder);
    }
}
