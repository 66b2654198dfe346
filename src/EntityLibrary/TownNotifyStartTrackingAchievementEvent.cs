/*
 * A notify event with no payload: Serialize and Deserialize do nothing, so the event is told apart
 * only by its ECustomEventID class ID.
 */
using Peldevio;

namespace EntityLibrary
{
	public class TownNotifyStartTrackingAchievementEvent : EntityEvent
	{
		public TownNotifyStartTrackingAchievementEvent()
		{
		}

		~TownNotifyStartTrackingAchievementEvent()
		{
			
		}

		public override void Serialize( StreamEncoder Encoder )
		{
		}

		public override void Deserialize( StreamDecoder Decoder )
		{
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_TOWN_NOTIFY_START_TRACKING_ACHIEVEMENT_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		
	}
}
