/*
 * Entity derived from BitSetEntity that adds one replicated property, the 64-bit PlayerID.
 * RegisterProperty chains its property list to BitSetEntity's and adds PlayerID once, and
 * UpdatePropertyIndex must follow it so the setter passes the right index to _MarkDirty.
 */
using Peldevio;

namespace EntityLibrary
{
    public class NoteEntity : BitSetEntity
    {
        private ulong m_PlayerID;

        public NoteEntity()
        {
            // m_PlayerID already defaults to 0, so this assignment marks nothing dirty.
            PlayerID = 0;
        }

        /// <summary>
        /// 0 until UpdatePropertyIndex looks up PlayerID by name.
        /// </summary>
        static int s_PropertyIndexPlayerID = 0;
        static PropertyList s_PropertyList = new PropertyList();

        ~NoteEntity()
        {

        }

        public static int GetPropertyIndexPlayerID() { return s_PropertyIndexPlayerID; }
        public ulong PlayerID
        {
            get { return m_PlayerID; }
            set
            {
                // Only a changed value reaches _MarkDirty.
                if (m_PlayerID != value)
                {
                    m_PlayerID = value;
                    _MarkDirty(s_PropertyIndexPlayerID);
                }
            }
        }

        public override PropertyList GetPropertyList() { return s_PropertyList; }
        public static PropertyList GetClassPropertyList() { return s_PropertyList; }
        public static void RegisterProperty()
        {
            // Base class registration comes before UpdateParentProperty; the IsInit guard lets the
            // method be called more than once without adding PlayerID twice.
            s_PropertyList.SetParent( BitSetEntity.GetClassPropertyList() );
		    BitSetEntity.RegisterProperty();
		    s_PropertyList.UpdateParentProperty();

		    if( !s_PropertyList.IsInit() )
		    {
			    s_PropertyList.SetInit();
			    s_PropertyList.AddProperty( "PlayerID", EDefaultProperty.EPT_UINT64, (int)NotePropertyExID.ENPI_PlayerID );
		    }
        }

        public static int GetStaticClassID() { return (int)EEntityClassID.EECI_NOTE_ENTITY; }
        public override int GetClassID() { return GetStaticClassID(); }
        
        public static void UpdatePropertyIndex() // auto code gen, don't edit it
	    {
		    s_PropertyIndexPlayerID = s_PropertyList.GetPropertyIndex("PlayerID");
	    }
    }
}
