/*
 * Networked entity type holding a player's name, level, combat stats, equipment slots and three
 * item slots with their amounts, each exposed as a change-tracked property. Each property has a
 * private field and a static index into one class-wide PropertyList; its setter writes the new
 * value and passes that index to _MarkDirty only when the value actually changes. RegisterProperty
 * builds the list once on top of the base class's list, and UpdatePropertyIndex must run after it,
 * or every static index stays at its default 0. Both class ID methods report 13.
 */
using System.Net.Sockets;
using Peldevio;
using EntityLibrary;

namespace EntityLibrary
{
	//-------------------------------------------
	/// <summary>
	///  BattleEntity
	/// </summary>
	public class BattleEntity : Peldevio.Entity
	{

		//-------------------------------------------
		public BattleEntity() : base()
		{
		    // Only PlayerName (null to empty) and Level (0 to 1) differ from the field defaults,
		    // so just those two setters reach _MarkDirty during construction; the zero assignments
		    // change nothing.
		    PlayerName = string.Empty;
		    Level = 1;
		    MaxHP = 0;
		    HP = 0;
		    Attack = 0;
		    CriticalRate = 0;
		    Exp = 0;
		    Weapon = 0;
		    Head = 0;
		    Body = 0;
		    Face = 0;
		    Hair = 0;
		    FunctionItem1 = 0;
		    FunctionItem2 = 0;
		    FunctionItem3 = 0;
		    FunctionItemAmount1 = 0;
		    FunctionItemAmount2 = 0;
		    FunctionItemAmount3 = 0;
		}

		~BattleEntity()
		{
		}


		//-----------
		// PlayerName
		//-----------
		static private int s_PropertyIndexPlayerName = 0;
		/// <summary>
		/// Returns 0 until UpdatePropertyIndex has run, because the index is only filled from the
		/// property list there.
		/// </summary>
		static public int GetPropertyIndexPlayerName() { return s_PropertyIndexPlayerName; }
		private string m_PlayerName = null;
		public string PlayerName
		{
		    get { return m_PlayerName; }
		    set
		    {
		        // String != compares contents, so assigning an equal string marks nothing; null
		        // and empty count as different.
		        if(m_PlayerName != value)
		        {
		            m_PlayerName = value;
		            _MarkDirty(s_PropertyIndexPlayerName);
		        }
		    }
		}

		//-----------
		// Level
		//-----------
		static private int s_PropertyIndexLevel = 0;
		static public int GetPropertyIndexLevel() { return s_PropertyIndexLevel; }
		private byte m_Level = 0;
		/// <summary>
		/// A byte, so a level is 0–255; the setter checks no range.
		/// </summary>
		public byte Level
		{
		    get { return m_Level; }
		    set
		    {
		        if(m_Level != value)
		        {
		            m_Level = value;
		            _MarkDirty(s_PropertyIndexLevel);
		        }
		    }
		}

		//-----------
		// MaxHP
		//-----------
		static private int s_PropertyIndexMaxHP = 0;
		static public int GetPropertyIndexMaxHP() { return s_PropertyIndexMaxHP; }
		private ushort m_MaxHP = 0;
		/// <summary>
		/// MaxHP and HP are separate ushort values, 0–65535; neither setter compares HP with MaxHP.
		/// </summary>
		public ushort MaxHP
		{
		    get { return m_MaxHP; }
		    set
		    {
		        if(m_MaxHP != value)
		        {
		            m_MaxHP = value;
		            _MarkDirty(s_PropertyIndexMaxHP);
		        }
		    }
		}

		//-----------
		// HP
		//-----------
		static private int s_PropertyIndexHP = 0;
		static public int GetPropertyIndexHP() { return s_PropertyIndexHP; }
		private ushort m_HP = 0;
		public ushort HP
		{
		    get { return m_HP; }
		    set
		    {
		        if(m_HP != value)
		        {
		            m_HP = value;
		            // Dropping HP to 0 is handled like any other change and is marked dirty once.
		            _MarkDirty(s_PropertyIndexHP);
		        }
		    }
		}

		//-----------
		// Attack
		//-----------
		static private int s_PropertyIndexAttack = 0;
		static public int GetPropertyIndexAttack() { return s_PropertyIndexAttack; }
		private ushort m_Attack = 0;
		/// <summary>
		/// Attack and CriticalRate are stored as given; nothing in this class computes with them.
		/// </summary>
		public ushort Attack
		{
		    get { return m_Attack; }
		    set
		    {
		        if(m_Attack != value)
		        {
		            m_Attack = value;
		            _MarkDirty(s_PropertyIndexAttack);
		        }
		    }
		}

		//-----------
		// CriticalRate
		//-----------
		static private int s_PropertyIndexCriticalRate = 0;
		static public int GetPropertyIndexCriticalRate() { return s_PropertyIndexCriticalRate; }
		private ushort m_CriticalRate = 0;
		public ushort CriticalRate
		{
		    get { return m_CriticalRate; }
		    set
		    {
		        if(m_CriticalRate != value)
		        {
		            m_CriticalRate = value;
		            _MarkDirty(s_PropertyIndexCriticalRate);
		        }
		    }
		}

		//-----------
		// Exp
		//-----------
		static private int s_PropertyIndexExp = 0;
		static public int GetPropertyIndexExp() { return s_PropertyIndexExp; }
		private uint m_Exp = 0;
		public uint Exp
		{
		    get { return m_Exp; }
		    set
		    {
		        if(m_Exp != value)
		        {
		            m_Exp = value;
		            _MarkDirty(s_PropertyIndexExp);
		        }
		    }
		}

		//-----------
		// Weapon
		//-----------
		static private int s_PropertyIndexWeapon = 0;
		static public int GetPropertyIndexWeapon() { return s_PropertyIndexWeapon; }
		private ushort m_Weapon = 0;
		/// <summary>
		/// Weapon, Head, Body, Face and Hair each hold a ushort value that starts at 0 in the
		/// constructor.
		/// </summary>
		public ushort Weapon
		{
		    get { return m_Weapon; }
		    set
		    {
		        if(m_Weapon != value)
		        {
		            m_Weapon = value;
		            _MarkDirty(s_PropertyIndexWeapon);
		        }
		    }
		}

		//-----------
		// Head
		//-----------
		static private int s_PropertyIndexHead = 0;
		static public int GetPropertyIndexHead() { return s_PropertyIndexHead; }
		private ushort m_Head = 0;
		public ushort Head
		{
		    get { return m_Head; }
		    set
		    {
		        if(m_Head != value)
		        {
		            m_Head = value;
		            _MarkDirty(s_PropertyIndexHead);
		        }
		    }
		}

		//-----------
		// Body
		//-----------
		static private int s_PropertyIndexBody = 0;
		static public int GetPropertyIndexBody() { return s_PropertyIndexBody; }
		private ushort m_Body = 0;
		public ushort Body
		{
		    get { return m_Body; }
		    set
		    {
		        if(m_Body != value)
		        {
		            m_Body = value;
		            _MarkDirty(s_PropertyIndexBody);
		        }
		    }
		}

		//-----------
		// Face
		//-----------
		static private int s_PropertyIndexFace = 0;
		static public int GetPropertyIndexFace() { return s_PropertyIndexFace; }
		private ushort m_Face = 0;
		public ushort Face
		{
		    get { return m_Face; }
		    set
		    {
		        if(m_Face != value)
		        {
		            m_Face = value;
		            _MarkDirty(s_PropertyIndexFace);
		        }
		    }
		}

		//-----------
		// Hair
		//-----------
		static private int s_PropertyIndexHair = 0;
		static public int GetPropertyIndexHair() { return s_PropertyIndexHair; }
		private ushort m_Hair = 0;
		public ushort Hair
		{
		    get { return m_Hair; }
		    set
		    {
		        if(m_Hair != value)
		        {
		            m_Hair = value;
		            _MarkDirty(s_PropertyIndexHair);
		        }
		    }
		}

		//-----------
		// FunctionItem1
		//-----------
		static private int s_PropertyIndexFunctionItem1 = 0;
		static public int GetPropertyIndexFunctionItem1() { return s_PropertyIndexFunctionItem1; }
		private ushort m_FunctionItem1 = 0;
		/// <summary>
		/// The item slots pair by number with FunctionItemAmount1–3; slots are ushort, amounts byte
		/// (0–255), and setting one never touches its partner.
		/// </summary>
		public ushort FunctionItem1
		{
		    get { return m_FunctionItem1; }
		    set
		    {
		        if(m_FunctionItem1 != value)
		        {
		            m_FunctionItem1 = value;
		            _MarkDirty(s_PropertyIndexFunctionItem1);
		        }
		    }
		}

		//-----------
		// FunctionItem2
		//-----------
		static private int s_PropertyIndexFunctionItem2 = 0;
		static public int GetPropertyIndexFunctionItem2() { return s_PropertyIndexFunctionItem2; }
		private ushort m_FunctionItem2 = 0;
		public ushort FunctionItem2
		{
		    get { return m_FunctionItem2; }
		    set
		    {
		        if(m_FunctionItem2 != value)
		        {
		            m_FunctionItem2 = value;
		            _MarkDirty(s_PropertyIndexFunctionItem2);
		        }
		    }
		}

		//-----------
		// FunctionItem3
		//-----------
		static private int s_PropertyIndexFunctionItem3 = 0;
		static public int GetPropertyIndexFunctionItem3() { return s_PropertyIndexFunctionItem3; }
		private ushort m_FunctionItem3 = 0;
		public ushort FunctionItem3
		{
		    get { return m_FunctionItem3; }
		    set
		    {
		        if(m_FunctionItem3 != value)
		        {
		            m_FunctionItem3 = value;
		            _MarkDirty(s_PropertyIndexFunctionItem3);
		        }
		    }
		}

		//-----------
		// FunctionItemAmount1
		//-----------
		static private int s_PropertyIndexFunctionItemAmount1 = 0;
		static public int GetPropertyIndexFunctionItemAmount1() { return s_PropertyIndexFunctionItemAmount1; }
		private byte m_FunctionItemAmount1 = 0;
		public byte FunctionItemAmount1
		{
		    get { return m_FunctionItemAmount1; }
		    set
		    {
		        if(m_FunctionItemAmount1 != value)
		        {
		            m_FunctionItemAmount1 = value;
		            _MarkDirty(s_PropertyIndexFunctionItemAmount1);
		        }
		    }
		}

		//-----------
		// FunctionItemAmount2
		//-----------
		static private int s_PropertyIndexFunctionItemAmount2 = 0;
		static public int GetPropertyIndexFunctionItemAmount2() { return s_PropertyIndexFunctionItemAmount2; }
		private byte m_FunctionItemAmount2 = 0;
		public byte FunctionItemAmount2
		{
		    get { return m_FunctionItemAmount2; }
		    set
		    {
		        if(m_FunctionItemAmount2 != value)
		        {
		            m_FunctionItemAmount2 = value;
		            _MarkDirty(s_PropertyIndexFunctionItemAmount2);
		        }
		    }
		}

		//-----------
		// FunctionItemAmount3
		//-----------
		static private int s_PropertyIndexFunctionItemAmount3 = 0;
		static public int GetPropertyIndexFunctionItemAmount3() { return s_PropertyIndexFunctionItemAmount3; }
		private byte m_FunctionItemAmount3 = 0;
		public byte FunctionItemAmount3
		{
		    get { return m_FunctionItemAmount3; }
		    set
		    {
		        if(m_FunctionItemAmount3 != value)
		        {
		            m_FunctionItemAmount3 = value;
		            _MarkDirty(s_PropertyIndexFunctionItemAmount3);
		        }
		    }
		}

		//-------------------------------------------
		static private PropertyList s_PropertyList = new PropertyList();
		/// <summary>
		/// The list is static, so every BattleEntity instance returns the same PropertyList object
		/// from both getters.
		/// </summary>
		public override PropertyList GetPropertyList() { return s_PropertyList; }
		/// <summary>
		/// Gives access to the list without an instance, which is how the static setup methods
		/// reach it.
		/// </summary>
		static public PropertyList GetClassPropertyList() { return s_PropertyList; }

		static public void RegisterProperty()
		{
			// The base class list is linked and registered first, then the inherited part
			// refreshed, so base properties are in place before this class adds its own.
			s_PropertyList.SetParent(Peldevio.BaseClass.GetClassPropertyList());
			Peldevio.BaseClass.RegisterProperty();
			s_PropertyList.UpdateParentProperty();

			// Keeps the 18 properties from being added twice when RegisterProperty runs again; the
			// parent linking above still repeats on every call.
			if( !s_PropertyList.IsInit() )
			{

				s_PropertyList.SetInit();
				// These names must equal the strings looked up in UpdatePropertyIndex for the
				// cached indices to refer to these entries.
				s_PropertyList.AddProperty("PlayerName", EDefaultProperty.EPT_STDSTRING, 1);
				s_PropertyList.AddProperty("Level", EDefaultProperty.EPT_BYTE, 4);
				s_PropertyList.AddProperty("MaxHP", EDefaultProperty.EPT_USHORT, 4);
				s_PropertyList.AddProperty("HP", EDefaultProperty.EPT_USHORT, 4);
				s_PropertyList.AddProperty("Attack", EDefaultProperty.EPT_USHORT, 4);
				s_PropertyList.AddProperty("CriticalRate", EDefaultProperty.EPT_USHORT, 4);
				// Exp is the only uint property and is registered as EPT_UINT to match its field.
				s_PropertyList.AddProperty("Exp", EDefaultProperty.EPT_UINT, 1);
				s_PropertyList.AddProperty("Weapon", EDefaultProperty.EPT_USHORT, 4);
				s_PropertyList.AddProperty("Head", EDefaultProperty.EPT_USHORT, 4);
				s_PropertyList.AddProperty("Body", EDefaultProperty.EPT_USHORT, 4);
				s_PropertyList.AddProperty("Face", EDefaultProperty.EPT_USHORT, 4);
				s_PropertyList.AddProperty("Hair", EDefaultProperty.EPT_USHORT, 4);
				s_PropertyList.AddProperty("FunctionItem1", EDefaultProperty.EPT_USHORT, 1);
				s_PropertyList.AddProperty("FunctionItem2", EDefaultProperty.EPT_USHORT, 1);
				s_PropertyList.AddProperty("FunctionItem3", EDefaultProperty.EPT_USHORT, 1);
				s_PropertyList.AddProperty("FunctionItemAmount1", EDefaultProperty.EPT_BYTE, 1);
				s_PropertyList.AddProperty("FunctionItemAmount2", EDefaultProperty.EPT_BYTE, 1);
				s_PropertyList.AddProperty("FunctionItemAmount3", EDefaultProperty.EPT_BYTE, 1);

			}

		}

		//-------------------------------------------
		static public int GetStaticClassID() { return 13; }
		/// <summary>
		/// Reports the same 13 as GetStaticClassID, so instance and static lookups agree.
		/// </summary>
		public override int GetClassID() { return 13; }



		/// <summary>
		/// Call after RegisterProperty: it looks each property up by name in the filled list and
		/// caches the result for the setters to pass to _MarkDirty.
		/// </summary>
		static public void UpdatePropertyIndex()
		{
			s_PropertyIndexPlayerName = s_PropertyList.GetPropertyIndex("PlayerName");
			s_PropertyIndexLevel = s_PropertyList.GetPropertyIndex("Level");
			s_PropertyIndexMaxHP = s_PropertyList.GetPropertyIndex("MaxHP");
			s_PropertyIndexHP = s_PropertyList.GetPropertyIndex("HP");
			s_PropertyIndexAttack = s_PropertyList.GetPropertyIndex("Attack");
			s_PropertyIndexCriticalRate = s_PropertyList.GetPropertyIndex("CriticalRate");
			s_PropertyIndexExp = s_PropertyList.GetPropertyIndex("Exp");
			s_PropertyIndexWeapon = s_PropertyList.GetPropertyIndex("Weapon");
			s_PropertyIndexHead = s_PropertyList.GetPropertyIndex("Head");
			s_PropertyIndexBody = s_PropertyList.GetPropertyIndex("Body");
			s_PropertyIndexFace = s_PropertyList.GetPropertyIndex("Face");
			s_PropertyIndexHair = s_PropertyList.GetPropertyIndex("Hair");
			s_PropertyIndexFunctionItem1 = s_PropertyList.GetPropertyIndex("FunctionItem1");
			s_PropertyIndexFunctionItem2 = s_PropertyList.GetPropertyIndex("FunctionItem2");
			s_PropertyIndexFunctionItem3 = s_PropertyList.GetPropertyIndex("FunctionItem3");
			s_PropertyIndexFunctionItemAmount1 = s_PropertyList.GetPropertyIndex("FunctionItemAmount1");
			s_PropertyIndexFunctionItemAmount2 = s_PropertyList.GetPropertyIndex("FunctionItemAmount2");
			s_PropertyIndexFunctionItemAmount3 = s_PropertyList.GetPropertyIndex("FunctionItemAmount3");
		}
	};
}
