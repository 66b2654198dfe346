/*
 * Table row types for gem prices and guide dialogue, both derived from TableEntry. For each type,
 * OnVerifyHeader reads name and type string pairs from a MemoryStreamDecoder. It accepts the
 * stream only if every pair matches the expected column, in order. OnDeserialize reads one row's
 * values in that same column order. GetKey exposes Index as the row key, and CreateEntry makes a
 * fresh instance of the same type. The two classes share no state.
 */
using System;
using Peldevio;


namespace EntityLibrary
{
    /// <summary>
    /// 宝石价格配置表
    /// </summary>
    public class GemPrice : TableEntry
    {
        public GemPrice() { }

        /// 索引
        public UInt32 Index
        {
            get;
            set;
        }

        /// 获得的非绑钻石数
        public UInt32 Gem
        {
            get;
            set;
        }

        /// 货币类型
        public string CurrencyType
        {
            get;
            set;
        }

        /// 原价
        public UInt32 OriginalPrice
        {
            get;
            set;
        }

        /// 折扣
        public UInt32 Discount
        {
            get;
            set;
        }

        /// 当前价格
        public UInt32 Price
        {
            get;
            set;
        }

        /// 首冲赠送绑定钻石数
        public UInt32 Tag
        {
            get;
            set;
        }

        /// <summary>
        /// 获取主键
        /// </summary>
        /// <returns>主键</returns>
        public override UInt32 GetKey()
        {
            // Rows are keyed by Index, so Index is the value that identifies a GemPrice row.
            return this.Index;
        }

        /// <summary>
        /// 校验表头
        /// </summary>
        /// <param name="DataStream">数据流</param>
        /// <returns>true校验成功，false失败</returns>
        public override bool OnVerifyHeader(MemoryStreamDecoder DataStream)
        {
            {
                // Each header column is a name string followed by a type string. The pairs must
                // appear in the same order that OnDeserialize reads the fields.
                string Name = DataStream.DecodeString();
                string Type = DataStream.DecodeString();
                // Returns at the first mismatched pair and leaves any later header pairs unread in
                // the stream.
                if (Name != "Index" || Type != "NUM")
                {
                    return false;
                }
            }

            {
                string Name = DataStream.DecodeString();
                string Type = DataStream.DecodeString();
                if (Name != "Gem" || Type != "NUM")
                {
                    return false;
                }
            }

            {
                string Name = DataStream.DecodeString();
                string Type = DataStream.DecodeString();
                if (Name != "CurrencyType" || Type != "STRING")
                {
                    return false;
                }
            }

            {
                string Name = DataStream.DecodeString();
                string Type = DataStream.DecodeString();
                if (Name != "OriginalPrice" || Type != "NUM")
                {
                    return false;
                }
            }

            {
                string Name = DataStream.DecodeString();
                string Type = DataStream.DecodeString();
                if (Name != "Discount" || Type != "NUM")
                {
                    return false;
                }
            }

            {
                string Name = DataStream.DecodeString();
                string Type = DataStream.DecodeString();
                if (Name != "Price" || Type != "NUM")
                {
                    return false;
                }
            }

            {
                string Name = DataStream.DecodeString();
                string Type = DataStream.DecodeString();
                if (Name != "Tag" || Type != "NUM")
                {
                    return false;
                }
            }

            // Reached only when all seven name and type pairs match.
            return true;
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="DataStream">数据流</param>
        /// <returns>true成功，false失败</returns>
        public override bool OnDeserialize(MemoryStreamDecoder DataStream)
        {
            // Columns declared NUM are read with DecodeUInt, and the STRING column with
            // DecodeString, in header order.
            this.Index = DataStream.DecodeUInt();
            this.Gem = DataStream.DecodeUInt();
            this.CurrencyType = DataStream.DecodeString();
            this.OriginalPrice = DataStream.DecodeUInt();
            this.Discount = DataStream.DecodeUInt();
            // Price is read as stored; nothing here computes it from OriginalPrice and Discount.
            this.Price = DataStream.DecodeUInt();
            this.Tag = DataStream.DecodeUInt();

            // Returns true unconditionally, so the result says nothing about the values read.
            return true;
        }


        /// <summary>
        /// 创建表项
        /// </summary>
        /// <returns>表项</returns>
        public override TableEntry CreateEntry()
        {
            // Returns a new, empty GemPrice, so callers holding one entry can create further
            // entries of the same type.
            return new GemPrice();
        }
    }

    /// <summary>
    /// 引导文字配置表
    /// </summary>
    public class Guide : TableEntry
    {
        /// <summary>
        /// Has no constructor logic; the properties keep their type defaults until OnDeserialize
        /// sets them.
        /// </summary>
        public Guide()
        {

        }

        /// 序号
        public UInt32 Index
        {
            get;
            set;
        }

        /// 指向节点ID
        /// 0表示是第1段对白
        public UInt32 Node1
        {
            get;
            set;
        }

        /// 指向节点ID
        public UInt32 Node2
        {
            get;
            set;
        }

        /// 名称
        public string Name
        {
            get;
            set;
        }

        /// 对白内容
        public string Content
        {
            get;
            set;
        }

        /// <summary>
        /// 获取主键
        /// </summary>
        /// <returns>主键</returns>
        public override UInt32 GetKey()
        {
            // Guide rows are keyed by Index.
            return this.Index;
        }

        /// <summary>
        /// 校验表头
        /// </summary>
        /// <param name="DataStream">数据流</param>
        /// <returns>true校验成功，false失败</returns>
        public override bool OnVerifyHeader(MemoryStreamDecoder DataStream)
        {
            {
                string Name = DataStream.DecodeString();
                string Type = DataStream.DecodeString();
                // Guide's Index column must be declared UINT, unlike GemPrice's Index, which must
                // be NUM. A header written with NUM here fails verification.
                if (Name != "Index" || Type != "UINT")
                {
                    return false;
                }
            }

            {
                string Name = DataStream.DecodeString();
                string Type = DataStream.DecodeString();
                if (Name != "Node1" || Type != "NUM")
                {
                    return false;
                }
            }

            {
                string Name = DataStream.DecodeString();
                string Type = DataStream.DecodeString();
                if (Name != "Node2" || Type != "NUM")
                {
                    return false;
                }
            }

            {
                string Name = DataStream.DecodeString();
                string Type = DataStream.DecodeString();
                if (Name != "Name" || Type != "STRING")
                {
                    return false;
                }
            }

            {
                string Name = DataStream.DecodeString();
                string Type = DataStream.DecodeString();
                if (Name != "Content" || Type != "STRING")
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="DataStream">数据流</param>
        /// <returns>true成功，false失败</returns>
        public override bool OnDeserialize(MemoryStreamDecoder DataStream)
        {
            // Reads Index, Node1, Node2, Name and Content, matching the header order checked in
            // OnVerifyHeader.
            this.Index = DataStream.DecodeUInt();
            this.Node1 = DataStream.DecodeUInt();
            this.Node2 = DataStream.DecodeUInt();
            this.Name = DataStream.DecodeString();
            this.Content = DataStream.DecodeString();

            // Returns true unconditionally; no field is validated.
            return true;
        }


        /// <summary>
        /// 创建表项
        /// </summary>
        /// <returns>表项</returns>
        public override TableEntry CreateEntry()
        {
            // Returns a new, empty Guide for the caller to fill.
            return new Guide();
        }
    }

}
