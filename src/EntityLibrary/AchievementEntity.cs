/*
 * Declares a bit-set entity that adds one 64-bit PlayerID property to the properties of its parent
 * class, and tracks changes to it as dirty. RegisterProperty builds the class property list after
 * the parent's list is registered. UpdatePropertyIndex then caches the slot that the setter passes
 * to _MarkDirty.
 */
using System;
using Peldevio;

namespace EntityLibrary
{
    public class AchievementEntity : BitSetEntity
    {
        public AchievementEntity()
            : base()
        {
            // m_PlayerID already defaults to 0, so this assignment sees no change and marks
            // nothing dirty.
            PlayerID = (UInt64)(0);
        }

        public UInt64 PlayerID
        {
            get
            {
                return m_PlayerID;
            }
            set
            {
                // Only a real change marks the property dirty, so writing the same value again
                // does nothing.
                if (m_PlayerID != value)
                {
                    m_PlayerID = value;
                    _MarkDirty(s_PropertyIndexPlayerID);
                }
            }
        }

        public override Peldevio.PropertyList    GetPropertyList()       {   return s_PropertyList;  }
        public static Peldevio.PropertyList      GetClassPropertyList()  {   return s_PropertyList;  }
        public static void                  RegisterProperty()
        {
            // The parent list is linked and registered before UpdateParentProperty runs. The
            // IsInit guard makes repeated calls add PlayerID only once.
            s_PropertyList.SetParent(BitSetEntity.GetClassPropertyList());
            BitSetEntity.RegisterProperty();
            s_PropertyList.UpdateParentProperty();

            if (!s_PropertyList.IsInit())
            {
                s_PropertyList.SetInit();

                s_PropertyList.AddProperty("PlayerID", EDefaultProperty.EPT_UINT64, 1);
            }
        }
        public static int  GetStaticClassID() { return 11; }

        public override int GetClassID()
        {
            return GetStaticClassID();
        }

        public static void UpdatePropertyIndex()
        {
            // Until this runs, the cached index stays 0 and the setter passes that value to
            // _MarkDirty.
            s_PropertyIndexPlayerID = s_PropertyList.GetPropertyIndex("PlayerID");

        }

        ~AchievementEntity()
        {
        }

        public static int GetPropertyIndexPlayerID() { return s_PropertyIndexPlayerID; }

        UInt64 m_PlayerID;
        static int s_PropertyIndexPlayerID = 0;

    private static Peldevio.PropertyList s_PropertyList = new Peldevio.PropertyList();
    }
}
