/*
 * Ties a BitSetEntity-derived entity to a mail player through one replicated PlayerID property.
 * The setter marks PlayerID dirty only when its value changes, using the index that
 * UpdatePropertyIndex resolves after RegisterProperty has added the name. Its class ID is 21,
 * which MailComponent does not dispatch on.
 */
namespace EntityLibrary
{
	public class MailRoutineEntity : BitSetEntity
	{
		public MailRoutineEntity()
		{
			// PlayerID = 0 equals the field default, so construction marks nothing dirty.
			PlayerID = 0;
		}

		~MailRoutineEntity()
		{
		}

		static public int GetPropertyIndexPlayerID()
		{
			return s_PropertyIndexPlayerID;
		}

		/// <summary>
		///  對應的MailPlayerEntity
		/// </summary>
		public ulong PlayerID
		{
			get { return m_PlayerID; }
			set
			{
				if (m_PlayerID != value)
				{
					m_PlayerID = value;
					_MarkDirty(s_PropertyIndexPlayerID);
				}
			}
		}
		//------------------------------------------------------------
		public override Peldevio.PropertyList GetPropertyList()
		{
			return s_PropertyList;
		}
		static public Peldevio.PropertyList GetClassPropertyList()
		{
			return s_PropertyList;
		}

		/// <summary>
		/// The parent list comes from BitSetEntity, while the base registration call is
		/// Peldevio.BaseClass; the order still sets the parent before adding PlayerID.
		/// </summary>
		static public void RegisterProperty()
		{
			s_PropertyList.SetParent(EntityLibrary.BitSetEntity.GetClassPropertyList());
			Peldevio.BaseClass.RegisterProperty();

			s_PropertyList.UpdateParentProperty();
			if (s_PropertyList.IsInit() == false)
			{
				s_PropertyList.SetInit();
				// 對應的MailPlayerEntity
				s_PropertyList.AddProperty("PlayerID", Peldevio.EDefaultProperty.EPT_UINT64, 1);
			}
		}

		static public int GetStaticClassID() { return 21; }
		public override int GetClassID() { return GetStaticClassID(); }
		static public void UpdatePropertyIndex()
		{
			// 對應的MailPlayerEntity
			s_PropertyIndexPlayerID = s_PropertyList.GetPropertyIndex("PlayerID");
		}

		//------------------------------------------------------------
		static private int s_PropertyIndexPlayerID = 0;
		//------------------------------------------------------------
		/// <summary>
		///  對應的MailPlayerEntity
		/// </summary>
		ulong m_PlayerID;
		//------------------------------------------------------------
		static private Peldevio.PropertyList s_PropertyList = new Peldevio.PropertyList();
	}
}
