/*
 * Loads keyed rows from a memory stream into a dictionary. GenericTable.Load verifies the header
 * through an entry made by the template, reads an int row count, then creates, decodes and adds
 * one entry per row under its GetKey value. TableKeyComparer makes TableKey instances equal by
 * their uint value, so a lookup with a new TableKey finds the stored row.
 */
using System.IO;
using System.Collections.Generic;

namespace Peldevio
{
	public class TableKey
	{
		public TableKey(uint Value)
		{
			Key = Value;
		}

		public uint Key { get; set; }
	}

	public class TableKeyComparer : IEqualityComparer<TableKey>
	{
		public TableKeyComparer()
		{
		}

		public bool Equals(TableKey x, TableKey y)
		{
			return x.Key == y.Key;
		}

		public int GetHashCode(TableKey Obj)
		{
			return Obj.Key.GetHashCode();
		}
	}

	public abstract class TableEntry
	{
		public abstract bool OnVerifyHeader(MemoryStreamDecoder DataStream);
		public abstract bool OnDeserialize(MemoryStreamDecoder DataStream);

		public abstract uint GetKey();
		public abstract TableEntry CreateEntry();

		public TableEntry()
		{
		}

		// 析構函數
		~TableEntry()
		{

		}
	}

	public class GenericTable<T> where T : TableEntry
	{
		public Dictionary<TableKey, T> m_Container = new Dictionary<TableKey, T>(new TableKeyComparer());

		public GenericTable()
		{

		}

		public T GetData(uint Key)
		{
			T Obj;
			if (m_Container.TryGetValue(new TableKey(Key), out Obj))
			{
				return Obj;
			}
			return null;
		}

		public bool AddData(uint Key, T Data)
		{
			// A duplicate key is not replaced: AddData returns false and keeps the first row.
			if (GetData(Key) == null)
			{
				m_Container.Add(new TableKey(Key), Data);
				return true;
			}
			//重覆的資料
			return false;
		}

		public bool Load(System.IO.MemoryStream InStream, TableEntry TemplateObject)
		{
			MemoryStreamDecoder DataStream = new MemoryStreamDecoder(InStream);

			if (!TemplateObject.CreateEntry().OnVerifyHeader(DataStream))
				return false;

			int nCount = DataStream.DecodeInt();
			for (int i = 0; i < nCount; i++)
			{
				T Data = (T)TemplateObject.CreateEntry();
				Data.OnDeserialize(DataStream);
				// On a duplicate key Load returns false at once, but the rows added before it stay
				// in m_Container.
				if (!AddData(Data.GetKey(), Data))
				{
					return false;
				}
			}

			return true;
		}
	}
}
