/*
 * Networked entity holding one 256-bit page of a bit set as four 64-bit properties plus the page
 * number it covers. Each setter marks its property dirty only on change, using static indices
 * cached from a shared PropertyList once RegisterProperty and then UpdatePropertyIndex have run.
 * HasData takes a value's offset within its page, picks the 64-bit word for that offset and masks
 * one bit in it. The class ID reported is 14.
 */
using System;
using System.Net.Sockets;
using Peldevio;
using EntityLibrary;

namespace EntityLibrary
{
	//-------------------------------------------
	/// <summary>
	///  BitSetEntity
	/// </summary>
	public class BitSetEntity : Peldevio.Entity
	{
	    /// <summary>
	    /// Same page size as BitSetContainer uses, so the page chosen there and the offset taken
	    /// here split the value consistently.
	    /// </summary>
	    const ushort BIT_COUNTS = 256;   // 2^8 

		//-------------------------------------------
		public BitSetEntity() : base()
		{
		    // All values start at zero, equal to the field defaults, so construction marks nothing
		    // dirty.
		    Page = 0;
		    BitValue1 = 0;
		    BitValue2 = 0;
		    BitValue3 = 0;
		    BitValue4 = 0;
		}

		~BitSetEntity()
		{
		}


		//-----------
		// Page
		//-----------
		static private int s_PropertyIndexPage = 0;
		static public int GetPropertyIndexPage() { return s_PropertyIndexPage; }
		private byte m_Page = 0;
		public byte Page
		{
		    get { return m_Page; }
		    set
		    {
		        if(m_Page != value)
		        {
		            m_Page = value;
		            _MarkDirty(s_PropertyIndexPage);
		        }
		    }
		}

		//-----------
		// BitValue1
		//-----------
		static private int s_PropertyIndexBitValue1 = 0;
		static public int GetPropertyIndexBitValue1() { return s_PropertyIndexBitValue1; }
		/// <summary>
		/// Holds offsets 0–63 of this page, offset n at bit n; BitValue2–4 hold 64–127, 128–191 and
		/// 192–255.
		/// </summary>
		private UInt64 m_BitValue1 = 0;
		public UInt64 BitValue1
		{
		    get { return m_BitValue1; }
		    set
		    {
		        if(m_BitValue1 != value)
		        {
		            m_BitValue1 = value;
		            _MarkDirty(s_PropertyIndexBitValue1);
		        }
		    }
		}

		//-----------
		// BitValue2
		//-----------
		static private int s_PropertyIndexBitValue2 = 0;
		static public int GetPropertyIndexBitValue2() { return s_PropertyIndexBitValue2; }
		private UInt64 m_BitValue2 = 0;
		public UInt64 BitValue2
		{
		    get { return m_BitValue2; }
		    set
		    {
		        if(m_BitValue2 != value)
		        {
		            m_BitValue2 = value;
		            _MarkDirty(s_PropertyIndexBitValue2);
		        }
		    }
		}

		//-----------
		// BitValue3
		//-----------
		static private int s_PropertyIndexBitValue3 = 0;
		static public int GetPropertyIndexBitValue3() { return s_PropertyIndexBitValue3; }
		private UInt64 m_BitValue3 = 0;
		public UInt64 BitValue3
		{
		    get { return m_BitValue3; }
		    set
		    {
		        if(m_BitValue3 != value)
		        {
		            m_BitValue3 = value;
		            _MarkDirty(s_PropertyIndexBitValue3);
		        }
		    }
		}

		//-----------
		// BitValue4
		//-----------
		static private int s_PropertyIndexBitValue4 = 0;
		static public int GetPropertyIndexBitValue4() { return s_PropertyIndexBitValue4; }
		private UInt64 m_BitValue4 = 0;
		public UInt64 BitValue4
		{
		    get { return m_BitValue4; }
		    set
		    {
		        if(m_BitValue4 != value)
		        {
		            m_BitValue4 = value;
		            _MarkDirty(s_PropertyIndexBitValue4);
		        }
		    }
		}

		//-------------------------------------------
		static private PropertyList s_PropertyList = new PropertyList();
		public override PropertyList GetPropertyList() { return s_PropertyList; }
		static public PropertyList GetClassPropertyList() { return s_PropertyList; }

		static public void RegisterProperty()
		{
			s_PropertyList.SetParent(Peldevio.BaseClass.GetClassPropertyList());
			// The base list is linked and registered first; the IsInit check below keeps repeated
			// calls from adding these five properties again.
			Peldevio.BaseClass.RegisterProperty();
			s_PropertyList.UpdateParentProperty();

			if( !s_PropertyList.IsInit() )
			{

				s_PropertyList.SetInit();
				s_PropertyList.AddProperty("Page", EDefaultProperty.EPT_BYTE, 1);
				s_PropertyList.AddProperty("BitValue1", EDefaultProperty.EPT_UINT64, 1);
				s_PropertyList.AddProperty("BitValue2", EDefaultProperty.EPT_UINT64, 1);
				s_PropertyList.AddProperty("BitValue3", EDefaultProperty.EPT_UINT64, 1);
				s_PropertyList.AddProperty("BitValue4", EDefaultProperty.EPT_UINT64, 1);

			}

		}

		//-------------------------------------------
		static public int GetStaticClassID() { return 14; }
		public override int GetClassID() { return 14; }



		static public void UpdatePropertyIndex()
		{
			s_PropertyIndexPage = s_PropertyList.GetPropertyIndex("Page");
			s_PropertyIndexBitValue1 = s_PropertyList.GetPropertyIndex("BitValue1");
			s_PropertyIndexBitValue2 = s_PropertyList.GetPropertyIndex("BitValue2");
			s_PropertyIndexBitValue3 = s_PropertyList.GetPropertyIndex("BitValue3");
			s_PropertyIndexBitValue4 = s_PropertyList.GetPropertyIndex("BitValue4");
		}




		/// <summary>
		/// Takes the already decremented value from BitSetContainer.HasBitSet. Example: 299 gives
		/// offset 43, word BitValue1, mask 1 &lt;&lt; 43; 255 gives offset 255, word BitValue4, bit
		/// 63.
		/// </summary>
		public bool HasData(ushort Data)
		{
		    byte index = (byte)(Data % BIT_COUNTS);
		    
		    byte bitindex = (byte)(index % 64);
		    
		    ulong BitValue = _GetBitValueByIndex(index);
		    
		    // Casting to ulong before shifting keeps the shift 64-bit, so bit indices up to 63
		    // reach the full word.
		    ulong Mask = (ulong)1 << bitindex;
		    
		    return ((BitValue & Mask) != 0);
		}

		/// <summary>
		/// True only when no bit in the page is set; the Page value plays no part.
		/// </summary>
		public bool IsEmpty()
		{
		    return m_BitValue1 == 0 &&
		            m_BitValue2 == 0 &&
		            m_BitValue3 == 0 &&
		            m_BitValue4 == 0;
		}

		/// <summary>
		/// Picks the word covering 64 consecutive offsets that contains Index.
		/// </summary>
		private ulong _GetBitValueByIndex(byte Index)
		{
		    if (Index >= 0 && Index < 64)
		    {
		        return m_BitValue1;
		    }
		    else if (Index >= 64 && Index < 128)
		    {
		        return m_BitValue2;
		    }
		    else if (Index >= 128 && Index < 192)
		    {
		        return m_BitValue3;
		    }
		    else if (Index >= 192 && Index <= 255)
		    {
		        return m_BitValue4;
		    }
		    
		    PeldevioDebug.Error("BitSetEntity", "_GetBitValueByIndex: Index is Overflow.");
		    return 0;
		}

	};
}
