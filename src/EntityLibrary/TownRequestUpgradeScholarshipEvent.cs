using Peldevio;

namespace EntityLibrary
{
	/// <summary>
	/// Asks to upgrade the scholarship ScholarshipID.
	/// </summary>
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

		/// <summary>
		/// A ushort ID. Deserialize must read the same width.
		/// </summary>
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
			return 90;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		
	}
}
