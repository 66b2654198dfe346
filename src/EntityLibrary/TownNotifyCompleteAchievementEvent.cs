/*
 * Carries the ushort ID of one achievement as a notify event, written and read as a single value,
 * with its class ID from ECustomEventID.
 */
using Peldevio;

namespace EntityLibrary
{
	public class TownNotifyCompleteAchievementEvent : EntityEvent
	{
		public TownNotifyCompleteAchievementEvent()
		{
			AchievementID = 0;
		}

		~TownNotifyCompleteAchievementEvent()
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

		/// <summary>
		/// Returns the same value as GetClassID, so the ID can be read without an instance.
		/// </summary>
		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_TOWN_NOTIFY_COMPLETE_ACHIEVEMENT_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		
	}
}
