/*
 * Carries a ushort scholarship ID as a request event, encoded and decoded as a single value, with
 * its class ID from ECustomEventID.
 */
using Peldevio;

namespace EntityLibrary
{
	public class TownRequestUpgradeScholarshipEvent : EntityEvent
	{
		public TownRequestUpgradeScholarshipEvent()
		{
			ScholarshipID = 0;
		}

		~TownRequestUpgradeScholarshipEvent()
		{
			
		}

		public ushort ScholarshipID{ set; get; }

		public override void Serialize( StreamEncoder Encoder )
		{
			Encoder.EncodeUShort( ScholarshipID );
		}

		public override void Deserialize( StreamDecoder Decoder )
		{
			ScholarshipID = Decoder.DecodeUShort();
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_TOWN_REQUEST_UPGRADE_SCHOLARSHIP_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		
	}
}
