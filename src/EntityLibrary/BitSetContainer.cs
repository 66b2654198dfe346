/*
 * Answers whether an ID is set by keeping one BitSetEntity per page, keyed by its Page value, and
 * passing the bit test to that entity. A missing page reads as not set.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using Peldevio;


namespace EntityLibrary
{
    // 可容纳0-65535的数字，非常适合布尔值标记方案。
    // 先按 (page)0-255 分页，每页内部用64位布尔值标识（2^8 bit = 256bit  = 4个ulong）
    public class BitSetContainer
    {
        protected const ushort BIT_COUNTS = 256;   // 2^8

        protected Dictionary<byte, BitSetEntity> m_BitSetEntityMap = new Dictionary<byte, BitSetEntity>();

        public BitSetContainer()
        {
            // no action here.
        }
        public bool AddBitSetEntity(BitSetEntity Ent)
        {
            // A second entity for an existing page is rejected with an error log; the first one
            // added stays.
            if (m_BitSetEntityMap.ContainsKey(Ent.Page))
            {
                PeldevioDebug.Error(base.GetType().ToString(), "AddBitSetEntity: BitSetEntity[" + Ent.Page + "] is exist.");
                return false;
            }
            
            m_BitSetEntityMap.Add(Ent.Page, Ent);
            return true;
        }

        public void RemoveBitSetEntity(BitSetEntity Ent)
        {
            m_BitSetEntityMap.Remove(Ent.Page);
        }

        // 0(invaild id)-65535
        public bool HasBitSet(ushort Data)
        {
            Data--;     // 全部按ID - 1 的形式进行计算，处理边界。
            
            // Example: ID 300 becomes 299, page 299 / 256 = 1; ID 256 becomes 255 and stays on
            // page 0.
            byte page = (byte)(Data / BIT_COUNTS);
            
            BitSetEntity BitSetEnt = null;
            if (m_BitSetEntityMap.TryGetValue(page, out BitSetEnt))
            {
                return BitSetEnt.HasData(Data);
            }
            
            return false;
        }

        public void ClearAllEntity()
        {
            m_BitSetEntityMap.Clear();
        }
    };
}
