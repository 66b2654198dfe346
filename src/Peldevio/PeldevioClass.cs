/*
 * Describes object properties by name so they can be read and written through reflection.
 * PropertyDetail pairs a name, type tag and flag with a PropertyInfo, and gets or sets that value
 * on a given object. PropertyList collects the details for one type and copies in its ancestors'
 * entries through UpdateParentProperty. UpdateProperty then binds each name to a reflected
 * property and builds the indexed array that lookups by index or name read, so it has to run after
 * the last entry is added. BaseClass shares one static PropertyList and offers a cast that returns
 * a default instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Peldevio
{
    public class PropertyDetail
    {
        public PropertyDetail()
        {
            Name = string.Empty;
            Inherit = false;
            Flag = 0;
        }

        public string Name { get; set; }
        public bool Inherit { get; set; }
        public PropertyInfo Info { get; set; }
        public EDefaultProperty TypeID { get; set; }
        public int Flag { get; set; }

        /// <summary>
        /// Info is null until UpdateProperty binds it, so calling this earlier throws. A null
        /// property value yields the fixed text Invalid!!! rather than an empty string.
        /// </summary>
        public string GetValueAsString(object Obj)
        {
            object Value = Info.GetValue(Obj, null);
            if (Value == null)
                return "Invalid!!!";

            return Value.ToString();
        }

        public T GetValue<T>(object obj)
        {
            object Value = Info.GetValue(obj, null);
            if (Value == null)
                return default(T);

            // This is an unboxing cast, so T must match the stored type exactly. For example,
            // reading a ushort property with GetValue<int> throws InvalidCastException.
            return (T)Value;
        }

        public void SetValue<T>(object obj, T Value)
        {
            Info.SetValue(obj, Value, null);
        }
    }

    public class PropertyList
    {
        const int MAX_PROPERTY_ARRAY_SIZE = 255; // DO NOT MODIFY!!!
        List<PropertyDetail> m_PropertyDetailList = new List<PropertyDetail>();

        bool m_Init = false;
        Type m_ObjectType = null;//type indicate which object this list provide property
        PropertyList m_Parent;
        PropertyDetail[] m_PropertyDetailArray;

        public PropertyList()
        {
        }

        // Get Property List
        public List<PropertyDetail> GetPropertyDetailList()
        {
            return m_PropertyDetailList;
        }

        public PropertyDetail GetPropertyDetail(int Index)
        {
            // Out-of-range indexes, negatives included, give null. The element comes from the
            // array that UpdateProperty built from the list.
            if (Index >= 0 && Index < m_PropertyDetailList.Count)
                return m_PropertyDetailArray[Index];

            return null;
        }

        public int GetPropertyIndex(string Name)
        {
            // Linear search that returns the first entry with exactly this name, or -1 if none
            // matches. An earlier entry wins over a later one with the same name.
            for(int i = 0; i < m_PropertyDetailArray.Length; i++)
            {
                if (m_PropertyDetailArray[i].Name == Name)
                    return i;
            }

            return -1;
        }

        public int GetPropertyCount()
        {
            return m_PropertyDetailList.Count;
        }

        public void SetParent(PropertyList Parent)
        {
            this.m_Parent = Parent;
        }

        public PropertyList GetParent()
        {
            return m_Parent;
        }

        public void UpdateProperty(Type ObjectType)
        {
            this.m_ObjectType = ObjectType;

            // Update PropertyInfo
            foreach (var Item in m_PropertyDetailList)
            {
                // Binds by exact name among the type's public properties. A detail with no match
                // keeps its previous Info, which is null for a newly added one.
                foreach (var PropertyInfo in m_ObjectType.GetProperties())
                {
                    if (PropertyInfo.Name == Item.Name)
                    {
                        Item.Info = PropertyInfo;
                        break;
                    }
                }
            }

            // Create Array
            m_PropertyDetailArray = new PropertyDetail[m_PropertyDetailList.Count];
            // The array keeps list order, so an index here equals the entry's position in
            // m_PropertyDetailList.
            int i = 0;
            foreach (PropertyDetail Item in m_PropertyDetailList)
            {
                m_PropertyDetailArray[i] = Item;
                i++;
            }
        }

        // Get Function
        public bool IsInit()
        {
            return m_Init;
        }

        // Set Function
        public void SetInit()
        {
            m_Init = true;
        }

        public void AddProperty(string Name, EDefaultProperty TypeID, int Flag)
        {
            PropertyDetail PropertyDetail = new PropertyDetail();
            PropertyDetail.Name = Name;
            PropertyDetail.Inherit = false;
            PropertyDetail.TypeID = TypeID;
            PropertyDetail.Flag = Flag;
            m_PropertyDetailList.Add(PropertyDetail);
        }

        public void UpdateParentProperty()
        {
            // Once SetInit has been called this does nothing, keeping whatever inherited entries
            // were already copied.
            if (m_Init)
                return;

            PropertyList CurrentParent = GetParent();
            while (CurrentParent != null)
            {
                foreach (PropertyDetail Iterator in CurrentParent.GetPropertyDetailList())
                {
                    // Skips a parent's own inherited copies, because the walk reaches each
                    // ancestor directly. Example: for C under B under A, with B holding b plus an
                    // inherited a, C gains b from B and then a from A, each once.
                    if (Iterator.Inherit) continue;

                    PropertyDetail Detail = new PropertyDetail();
                    Detail.Name = Iterator.Name;
                    Detail.Inherit = true;
                    Detail.TypeID = Iterator.TypeID;
                    Detail.Flag = Iterator.Flag;
                    // Copies carry Inherit set to true and no Info. UpdateProperty binds them
                    // later against this list's type.
                    m_PropertyDetailList.Add(Detail);
                }

                CurrentParent = CurrentParent.GetParent();
            }
        }


    }

    public abstract class BaseClass
    {
        /// <summary>
        /// A single static list, returned by GetClassPropertyList and by GetPropertyList unless a
        /// subclass overrides the latter.
        /// </summary>
        static PropertyList s_PropertyList = new PropertyList();

        // Virtual Class
        public abstract int GetClassID();
        // Property List
        public static PropertyList GetClassPropertyList() { return s_PropertyList; }
        public virtual PropertyList GetPropertyList() { return s_PropertyList; }
        // Matainance
        public static void RegisterProperty() { }
        // Static Class ID
        public static int GetStaticClassID()
        {
            // Calling this base version asserts with that message and returns -1.
            PeldevioDebug.Assert(false, "You should override this is function!");
            return -1;
        }

        //Cast
        public T CastTo<T>() 
        {
            // Returns this cast to T when the runtime type fits. Otherwise it returns default(T),
            // which is null for reference types, instead of throwing.
            if (this is T)
                return (T)(object)this;

            return default(T);
        }
    }
}
