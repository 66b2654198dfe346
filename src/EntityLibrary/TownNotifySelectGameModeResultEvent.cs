/*
 * Carries a single success flag as a notify event, encoded with EncodeBool and decoded with
 * DecodeBool, and reports its class ID from ECustomEventID.
 */
using Peldevio;

namespace EntityLibrary
{
	public class TownNotifySelectGameModeResultEvent : EntityEvent
	{
		public TownNotifySelectGameModeResultEvent()
		{
			Success = false;
		}

		~TownNotifySelectGameModeResultEvent()
		{
			
		}

		public bool Success{ set; get; }

		public override void Serialize( StreamEncoder Encoder )
		{
			Encoder.EncodeBool( Success );
		}

		public override void Deserialize( StreamDecoder Decoder )
		{
			Success = Decoder.DecodeBool();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_TOWN_NOTIFY_SELECT_GAME_MODE_RESULT_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		
	}
}
