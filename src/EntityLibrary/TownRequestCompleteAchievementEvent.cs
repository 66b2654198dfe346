/*
 * Carries one ushort achievement ID as a request event, encoded and decoded as a single value,
 * with its class ID from ECustomEventID.
 */
using Peldevio;

namespace EntityLibrary
{
	public class TownRequestCompleteAchievementEvent : EntityEvent
	{
		public TownRequestCompleteAchievementEvent()
		{
			AchievementID = 0;
		}

		~TownRequestCompleteAchievementEvent()
		{
			
		}

		public ushort AchievementID{ set; get; }

		public override void Serialize( StreamEncoder Encoder )
		{
			Encoder.EncodeUShort( AchievementID );
		}

		public override void Deserialize( StreamDecoder Decoder )
		{
			AchievementID = Decoder.DecodeUShort();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_TOWN_REQUEST_COMPLETE_ACHIEVEMENT_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		
	}
}
