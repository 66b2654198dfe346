/*
 * A property-less entity that MailComponent watches to know when request events can be sent; the
 * component matches it by class ID 23. RegisterProperty only links the base list and marks it
 * initialised, and UpdatePropertyIndex has nothing to resolve.
 */
namespace EntityLibrary
{
	public class MailPlayerEntity : Peldevio.Entity
	{
		public MailPlayerEntity()
		{
		}

		~MailPlayerEntity()
		{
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

		static public void RegisterProperty()
		{
			s_PropertyList.SetParent(Peldevio.BaseClass.GetClassPropertyList());
			Peldevio.BaseClass.RegisterProperty();

			s_PropertyList.UpdateParentProperty();
			if (s_PropertyList.IsInit() == false)
			{
				s_PropertyList.SetInit();
			}
		}

		static public int GetStaticClassID() { return 23; }
		public override int GetClassID() { return GetStaticClassID(); }
		static public void UpdatePropertyIndex()
		{
		}

		//------------------------------------------------------------
		static private Peldevio.PropertyList s_PropertyList = new Peldevio.PropertyList();
	}
}
