/*
 * Carries a single byte level as a request event; Serialize writes it, Deserialize reads it back,
 * and GetClassID returns the ECustomEventID value.
 */
using Peldevio;

namespace EntityLibrary
{
	public class GmRequestLevelUpEvent : EntityEvent
	{
		public GmRequestLevelUpEvent()
		{
			Level = 0;
		}

		~GmRequestLevelUpEvent()
		{
			
		}

		public byte Level{ set; get; }

		public override void Serialize( StreamEncoder Encoder )
		{
			Encoder.EncodeByte( Level );
		}

		public override void Deserialize( StreamDecoder Decoder )
		{
			Level = Decoder.DecodeByte();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_GM_REQUEST_LEVEL_UP_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		
	}
}
