using Peldevio;

namespace EntityLibrary
{
	/// <summary>
	/// Server notice that the achievement AchievementID was completed.
	/// </summary>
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

		/// <summary>
		/// A ushort ID. Deserialize must read the same width.
		/// </summary>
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
			return 89;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		
	}
}
