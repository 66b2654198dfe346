/*
 * Entity whose one replicated property is the byte State, holding an EMatchState value; the setter
 * flags the property through _MarkDirty only when the value changes. RegisterProperty links this
 * class's property list to the base class list and adds State once. UpdatePropertyIndex must run
 * after it, so s_PropertyIndexState holds the index the setter passes to _MarkDirty.
 */
using Peldevio;

namespace EntityLibrary
{
    public class MatchPlayerEntity : Entity
    {
        public enum EMatchState
        {
            EMS_NONE,                       // Player not playing match
            EMS_MATCHING,                   // Player requesting match, wait for start
            EMS_GAME_RUNNING,               // Player playing match
        }

        private byte m_State;

        public MatchPlayerEntity()
        {
            // m_State already starts at 0, which is EMS_NONE, so this assignment does not mark the
            // property dirty.
            State = (byte)EMatchState.EMS_NONE;
        }

        /// <summary>
        /// Stays 0 until UpdatePropertyIndex runs, so a State change before then marks index 0.
        /// </summary>
        static int s_PropertyIndexState = 0;
        static PropertyList s_PropertyList = new PropertyList();

        ~MatchPlayerEntity()
        {

        }

        public static int GetPropertyIndexState() { return s_PropertyIndexState; }
        public byte State
        {
            get { return m_State; }
            set
            {
                // Writing the same value is a no-op, so only real changes reach _MarkDirty.
                if (m_State != value)
                {
                    m_State = value;
                    _MarkDirty(s_PropertyIndexState);
                }
            }
        }

        public override PropertyList GetPropertyList() { return s_PropertyList; }
        public static PropertyList GetClassPropertyList() { return s_PropertyList; }
        public static void RegisterProperty()
        {
            // The parent list is set and the base class registered before UpdateParentProperty,
            // and the IsInit guard keeps repeat calls from adding State a second time.
            s_PropertyList.SetParent( Peldevio.BaseClass.GetClassPropertyList() );
		    Peldevio.BaseClass.RegisterProperty();
		    s_PropertyList.UpdateParentProperty();

		    if( !s_PropertyList.IsInit() )
		    {
			    s_PropertyList.SetInit();
			    
			    s_PropertyList.AddProperty( "State", EDefaultProperty.EPT_BYTE, (int)EMatchPropertyExID.EMP_State );
		    }
            
        }

        public static int GetStaticClassID() { return (int)EEntityClassID.EECI_MATCH_ENTITY; }
        public override int GetClassID() { return GetStaticClassID(); }
        
        public static void UpdatePropertyIndex() // auto code gen, don't edit it
	    {
		    // Looks the index up by name, so it depends on RegisterProperty having added State
		    // first.
		    s_PropertyIndexState = s_PropertyList.GetPropertyIndex("State");
	    }
    }
}
