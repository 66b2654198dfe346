/*
 * Message types for rooms, map, level and difficulty selection, game start and end, questions and
 * answers, damage, scoring, level-ups, function use, rewards, revives and PK matches. Each class
 * derives from EntityEvent. Serialize writes its properties to a StreamEncoder, and Deserialize
 * reads them back from a StreamDecoder in the same order. Each class maps itself to an
 * ECustomEventID value through GetStaticClassID, which its GetClassID override returns. Classes
 * with empty Serialize and Deserialize carry no fields. No state is shared between classes; each
 * instance holds only its own properties.
 */
using System;
using System.Collections;
using Peldevio;
using LitJson;

namespace EntityLibrary
{
    //--------------------------------------------------------------------------
    // 创建房间
    public class GameRequestCreateRoomEvent : EntityEvent
    {
        /// <summary>
        /// Carries no fields: Serialize and Deserialize are empty, so nothing but its class ID
        /// tells it apart from the other events here.
        /// </summary>
        public GameRequestCreateRoomEvent() {}
        ~GameRequestCreateRoomEvent() {}
        
        //序列化属性
        public override void Serialize(StreamEncoder Encoder){}
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder){}
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_REQUEST_CREATE_ROOM_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    }

    // 创建房间返回
    public class GameNotifyCreateRoomResultEvent : EntityEvent
    {
        // 构造函数
        public GameNotifyCreateRoomResultEvent()
        {
            // A fresh instance therefore reports the success code with room 0 until the sender
            // sets both properties; Serialize sends whatever they hold, with no check.
            Result = 0; //0表示成功，1表示取消
            RoomID = 0; //房间ID
        }

        // 析构函数    
        ~GameNotifyCreateRoomResultEvent() { }
        //创建房间结果
        public byte Result { get; set; }
        //房间ID
        public uint RoomID { get; set; }

        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            // Wire layout is Result as a byte, then RoomID as a uint. The decode calls take no
            // position and consume the stream in sequence, so Deserialize must read the same types
            // in the same order.
            Encoder.EncodeByte(Result);
            Encoder.EncodeUInt(RoomID);
        }

        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            // Mirrors Serialize, byte first and then uint. Swapping these two lines would read
            // part of RoomID into Result and misalign every value after it.
            Result = Decoder.DecodeByte();
            RoomID = Decoder.DecodeUInt();
        }

        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_NOTIFY_CREATE_ROOM_RESULT_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    };
    //--------------------------------------------------------------------------
    // 加入房间
    public class GameRequestJoinRoomEvent : EntityEvent
    {
        /// <summary>
        /// RoomID is the only field. It starts at 0, and Serialize sends whatever RoomID holds,
        /// with no range or existence check.
        /// </summary>
        public GameRequestJoinRoomEvent()
        {
            RoomID = 0; //房间ID
        }
        ~GameRequestJoinRoomEvent() {}
        //房间ID
        public uint RoomID { get; set; }
        
        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            // Encoded as a uint, the same width that GameNotifyCreateRoomResultEvent uses for
            // RoomID, so a room number received there can be sent back here without narrowing.
            Encoder.EncodeUInt(RoomID);
        }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            // Reads back the single uint written by Serialize.
            RoomID = Decoder.DecodeUInt();
        }
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_REQUEST_JOIN_ROOM_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    }

    // 加入房间回复
    public class GameNotifyJoinRoomResultEvent : EntityEvent
    {
        // 构造函数
        public GameNotifyJoinRoomResultEvent()
        {
            // Result is a byte, so any code from 0 to 255 fits; nothing here restricts it to the
            // values named in the comment.
            Result = 0; //0表示成功，1表示取消
        }
        // 析构函数    
        ~GameNotifyJoinRoomResultEvent() { }
        //加入房间结果
        public byte Result { get; set; }
        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            // The whole payload is this one byte.
            Encoder.EncodeByte(Result);
        }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            Result = Decoder.DecodeByte();
        }
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_NOTIFY_JOIN_ROOM_RESULT_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    };
    //--------------------------------------------------------------------------
    // 离开房间
    public class GameRequestLeaveRoomEvent : EntityEvent
    {
        /// <summary>
        /// Like the create-room request, this event has no fields, so only its class ID
        /// distinguishes it.
        /// </summary>
        public GameRequestLeaveRoomEvent() {}
        ~GameRequestLeaveRoomEvent() {}
        
        //序列化属性
        public override void Serialize(StreamEncoder Encoder) { }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder) { }
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_REQUEST_LEAVE_ROOM_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    }

    // 离开房间回复
    public class GameNotifyLeaveRoomResultEvent : EntityEvent
    {
        // 构造函数
        public GameNotifyLeaveRoomResultEvent()
        {
            // Result starts at 0 and is sent as set, with no validation before encoding.
            Result = 0; //0表示成功，1表示失败
        }
        // 析构函数    
        ~GameNotifyLeaveRoomResultEvent() { }
        //离开房间结果
        public byte Result { get; set; }
        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            // The payload is the single Result byte, read back by DecodeByte in Deserialize.
            Encoder.EncodeByte(Result);
        }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            Result = Decoder.DecodeByte();
        }
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_NOTIFY_LEAVE_ROOM_RESULT_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    };
    //--------------------------------------------------------------------------
    // 选择地图
    public class GameRequestSelectMapEvent : EntityEvent
    {
        public GameRequestSelectMapEvent()
        {
            // MapID is a UInt16, so map numbers range from 0 to 65535. The constructor's 0 is sent
            // unless the caller sets another value.
            MapID = 0; //地图序号
        }
        ~GameRequestSelectMapEvent() {}
        //地图ID
        public UInt16 MapID { get; set; }
        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            // Writes the map number as an unsigned short. Deserialize reads it back with
            // DecodeUShort, so both ends keep the 16-bit width.
            Encoder.EncodeUShort(MapID);
        }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            MapID = Decoder.DecodeUShort();
        }
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_REQUEST_SELECT_MAP_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    }

    // 选地图结果
    public class GameNotifySelectMapResuleEvent : EntityEvent
    {
        // 构造函数
        public GameNotifySelectMapResuleEvent()
        {
            // Success starts false, so a result sent without setting it carries false.
            Success = false; //0表示成功，1表示失败
        }
        // 析构函数    
        ~GameNotifySelectMapResuleEvent() { }
        //选地图结果
        public bool Success { get; set; }
        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            // Encoded as a single bool by EncodeBool and read back by DecodeBool.
            Encoder.EncodeBool(Success);
        }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            Success = Decoder.DecodeBool();
        }
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_NOTIFY_SELECT_MAP_RESULE_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    };
    //--------------------------------------------------------------------------
    //选择难度
    public class GameRequestSelectLevelEvent : EntityEvent
    {
        public GameRequestSelectLevelEvent()
        {
            // LevelID has the same 16-bit width as MapID and as Level in GameNotifyGameStartEvent,
            // so a selected value can be passed on there without narrowing.
            LevelID = 0; //关卡
        }
        ~GameRequestSelectLevelEvent() {}
        //难度（对应关卡ID）
        public UInt16 LevelID { get; set; }
        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            // The only field on the wire; Deserialize must read it with DecodeUShort to match.
            Encoder.EncodeUShort(LevelID);
        }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            LevelID = Decoder.DecodeUShort();
        }
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_REQUEST_SELECT_LEVEL_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    }

    // 选难度结果
    public class GameNotifySelectLevelResultEvent : EntityEvent
    {
        // 构造函数
        public GameNotifySelectLevelResultEvent()
        {
            // Starts false; the caller sets Success before Serialize to report any other outcome.
            Success = false; //0表示成功，1表示失败
        }
        // 析构函数    
        ~GameNotifySelectLevelResultEvent() { }
        //选难度结果
        public bool Success { get; set; }
        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            Encoder.EncodeBool(Success);
        }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            Success = Decoder.DecodeBool();
        }
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_NOTIFY_SELECT_LEVEL_RESULT_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    };
    //--------------------------------------------------------------------------
    //选择难度
    public class GameRequestSelectDifficultyEvent : EntityEvent
    {
        public GameRequestSelectDifficultyEvent()
        {
            // Difficulty is 16-bit, so values from 0 to 65535 can be sent; no range is enforced
            // here.
            Difficulty = 0; //难度
        }
        ~GameRequestSelectDifficultyEvent() {}
        //难度
        public UInt16 Difficulty { get; set; }
        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            // The payload is this single unsigned short, read back by DecodeUShort.
            Encoder.EncodeUShort(Difficulty);
        }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            Difficulty = Decoder.DecodeUShort();
        }
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_REQUEST_SELECT_DIFFICULTY_EVENT; }
        // 返回对象类ID
        public override int GetClassID()
        {
            // Returns the same number as GetStaticClassID. Code holding only an EntityEvent
            // reference and code naming the type statically therefore agree on the ID.
            return GetStaticClassID();
        }
    };

    // 选难度结果
    public class GameNotifySelectDifficultyResultEvent : EntityEvent
    {
        // 构造函数
        public GameNotifySelectDifficultyResultEvent()
        {
            // Success is a bool sent as-is. A fresh instance reports false until the caller sets
            // it.
            Success = false; //0表示成功，1表示失败
        }
        // 析构函数    
        ~GameNotifySelectDifficultyResultEvent() { }
        //选难度结果
        public bool Success { get; set; }
        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            Encoder.EncodeBool(Success);
        }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            Success = Decoder.DecodeBool();
        }
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_NOTIFY_SELECT_DIFFICULTY_RESULT_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    };
    //--------------------------------------------------------------------------
    // 游戏开始
    public class GameNotifyGameStartEvent : EntityEvent
    {
        /// <summary>
        /// Carries both choices in one message, MapID and Level, each as a 16-bit value.
        /// </summary>
        public GameNotifyGameStartEvent()
        {
            MapID = 0; //地图ID
            Level = 0; //关卡
        }
        ~GameNotifyGameStartEvent() { }
        //地图ID
        public UInt16 MapID { get; set; }
        //难度等级（对应关卡ID）
        public UInt16 Level { get; set; }
        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            // The order is MapID, then Level. Because both are UInt16, swapping these lines on one
            // side only would still decode without error but exchange the values: MapID 3 and
            // Level 7 would arrive as MapID 7 and Level 3.
            Encoder.EncodeUShort(MapID);
            Encoder.EncodeUShort(Level);
        }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            // Reads in the Serialize order, MapID first, so the first unsigned short always lands
            // in MapID.
            MapID = Decoder.DecodeUShort();
            Level = Decoder.DecodeUShort();
        }
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_NOTIFY_GAME_START_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    }
    //--------------------------------------------------------------------------
    // 游戏结束
    public class GameNotifyGameOverEvent : EntityEvent
    {
        /// <summary>
        /// Has no fields; the end of the game is signalled by the class ID alone.
        /// </summary>
        public GameNotifyGameOverEvent() {}
        ~GameNotifyGameOverEvent() {}
   
        //序列化属性
        public override void Serialize(StreamEncoder Encoder) { }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder) { }
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_NOTIFY_GAME_OVER_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    }
    //Npc出现
    public class GameNotifySpawnNpcEvent : EntityEvent
    {
        /// <summary>
        /// A fresh instance names Npc 0 as a non-boss until the sender sets both properties.
        /// </summary>
        public GameNotifySpawnNpcEvent()
        {
            NpcID = 0;         //Npc ID
            IsBoss = false;     //是否为Boss
        }
        ~GameNotifySpawnNpcEvent() { }
        //Npc ID
        public UInt16 NpcID { get; set; }
        //是否为Boss
        public bool IsBoss { get; set; }
        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            // Layout is NpcID as an unsigned short, then IsBoss as a bool. Deserialize reads them
            // in the same order.
            Encoder.EncodeUShort(NpcID);
            Encoder.EncodeBool(IsBoss);
        }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            NpcID = Decoder.DecodeUShort();
            IsBoss = Decoder.DecodeBool();
        }
        
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_NOTIFY_SPAWN_NPC_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    }
    //--------------------------------------------------------------------------
    // 请求下一题
    public class GameRequestQuestionEvent : EntityEvent
    {
        /// <summary>
        /// Has no fields; only its class ID marks it.
        /// </summary>
        public GameRequestQuestionEvent() {}
        ~GameRequestQuestionEvent() { }
   
        //序列化属性
        public override void Serialize(StreamEncoder Encoder) { }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder) { }
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_REQUEST_QUESTION_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    };
    //--------------------------------------------------------------------------
    // 下一题
    public class GameNotifyQuestionEvent : EntityEvent
    {
        /// <summary>
        /// Question starts as string.Empty rather than null, so a fresh instance never holds a null
        /// question.
        /// </summary>
        public GameNotifyQuestionEvent()
        {
            Number = 0;             // 编号
            Question = string.Empty;     //问题
            QuestType = 0xFF;         // 题目类型

        }
        ~GameNotifyQuestionEvent() { }
        /// <summary>
        /// Number is 16-bit, so question numbers run from 0 to 65535.
        /// </summary>
        public UInt16 Number { get; set; }
        public string Question { get; set; }
        public byte QuestType { get; set; }
        /// <summary>
        /// An untyped ArrayList created with each instance. Serialize casts each element to string,
        /// so only strings belong here; an element of another type throws InvalidCastException
        /// during Serialize.
        /// </summary>
        public ArrayList AnswerList = new ArrayList();
        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            // Wire order is Number, Question, QuestType, the answer count, then each answer
            // string.
            Encoder.EncodeUShort(Number);
            Encoder.EncodeString(Question);
            Encoder.EncodeByte(QuestType);
            // The count is written before the strings so Deserialize knows how many to read. It is
            // cast to UInt16, so the list must hold at most 65535 answers for the count to match
            // the strings that follow. For example, three answers write the count 3 and then three
            // strings.
            Encoder.EncodeUShort((UInt16)AnswerList.Count);
            // Writes the answers in list order, so the receiver rebuilds them at the same indexes.
            foreach (string iSlot in AnswerList)
            {
                Encoder.EncodeString(iSlot);
            }
        }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            Number = Decoder.DecodeUShort();
            Question = Decoder.DecodeString();
            QuestType = Decoder.DecodeByte();
            // Clears answers left from an earlier decode so that reusing one instance does not
            // append to old data. A count of 0 leaves the list empty.
            AnswerList.Clear();
            // Reads the count written by Serialize, then exactly that many strings.
            UInt16 _Count = Decoder.DecodeUShort();
            for (UInt16 iCount = 0; iCount < _Count; iCount++)
            {
                string _answer = Decoder.DecodeString();
                AnswerList.Add(_answer);
            }
        }
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_NOTIFY_QUESTION_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    }
    //--------------------------------------------------------------------------
    // 回答问题
    public class GameRequestAnswerEvent : EntityEvent
    {
        public GameRequestAnswerEvent()
        {
            // Answer is a 16-bit number, unlike the string answers carried in
            // GameNotifyQuestionEvent.AnswerList.
            Answer = 0; //答案
        }
        ~GameRequestAnswerEvent() { }
        public UInt16 Answer { get; set; }  //答案
        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            // The payload is this single unsigned short; Deserialize reads it back with
            // DecodeUShort.
            Encoder.EncodeUShort(Answer);
        }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            Answer = Decoder.DecodeUShort();
        }
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_REQUEST_ANSWER_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    }
    //--------------------------------------------------------------------------
    // 广播伤害事件
    public class GameNotifyDamageEvent : EntityEvent
    {
        public GameNotifyDamageEvent()
        {
            // These defaults describe a non-critical hit of 0 on an Npc until the sender changes
            // them.
            ToNpc = true;   // 伤害是玩家对Npc造成
            Critical = false; // 非暴击
            Value = 0;       // 造成的伤害值
        }
        ~GameNotifyDamageEvent() { }
        public Boolean ToNpc{ get; set; }    //伤害对象
        public Boolean Critical{ get; set; } //是否暴击
        /// <summary>
        /// Value is a UInt16, so a single event carries at most 65535 damage.
        /// </summary>
        public UInt16 Value{ get; set; }     //伤害值
        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            // Layout is ToNpc and Critical as bools, then Value as an unsigned short. The two
            // bools are adjacent and of the same type, so swapping them on one side only would
            // decode silently but exchange their meanings.
            Encoder.EncodeBool(ToNpc);
            Encoder.EncodeBool(Critical);
            Encoder.EncodeUShort(Value);
        }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            // Reads in the Serialize order; the two bools must come before the unsigned short.
            ToNpc = Decoder.DecodeBool();
            Critical = Decoder.DecodeBool();
            Value = Decoder.DecodeUShort();
        }
        // 返回对象类ID
        public static int GetStaticClassID() {return (int)ECustomEventID.EEEID_GAME_NOTIFY_DAMAGE_EVENT;}
        public override int GetClassID(){ return GetStaticClassID(); }
    }
    //--------------------------------------------------------------------------
    // 得分
    public class GameNotifyScoreEvent : EntityEvent
    {
        public GameNotifyScoreEvent()
        {
            // All fields start at zero, so a score sent without setting them reports no questions,
            // no time, no exp and no money.
            TotalQuestions = 0; //累计回答次数
            CorrectCounts = 0;  //正确次数
            TotalTime = 0;      //累计答题时间
            AverageTime = 0;    //平均回答某题用时
            Rank = 0;           //通过关卡的评价
            GainExp = 0;        //获得经验值
            GainMoney = 0x00;     //获得金币数
        }
        ~GameNotifyScoreEvent() 
        {}
        /// <summary>
        /// TotalQuestions and CorrectCounts are bytes, so each tops out at 255 in one message.
        /// </summary>
        public Byte		TotalQuestions	{ get; set; }
        public Byte		CorrectCounts	{ get; set; }
        /// <summary>
        /// TotalTime and AverageTime are UInt16, range 0 to 65535. The sender supplies both;
        /// nothing here derives AverageTime from TotalTime.
        /// </summary>
        public UInt16	TotalTime		{ get; set; }
        public UInt16	AverageTime		{ get; set; }
        public Byte		Rank			{ get; set; }

        public UInt16    GainExp			{ get; set; }
        /// <summary>
        /// GainMoney is the only 32-bit field here, so it can carry values above 65535, which
        /// GainExp cannot.
        /// </summary>
        public UInt32    GainMoney		{ get; set; }
        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            // Wire order is TotalQuestions and CorrectCounts as bytes, TotalTime and AverageTime
            // as unsigned shorts, Rank as a byte, GainExp as an unsigned short and GainMoney as a
            // uint. A new field must be added at the same position on both sides.
            Encoder.EncodeByte(TotalQuestions);
            Encoder.EncodeByte(CorrectCounts);
            Encoder.EncodeUShort(TotalTime);
            Encoder.EncodeUShort(AverageTime);
            Encoder.EncodeByte(Rank);
            Encoder.EncodeUShort(GainExp);
            Encoder.EncodeUInt(GainMoney);
        }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            // Reads the same sequence as Serialize; moving any one line would shift every value
            // after it.
            TotalQuestions = Decoder.DecodeByte();
            CorrectCounts = Decoder.DecodeByte();
            TotalTime = Decoder.DecodeUShort();
            AverageTime = Decoder.DecodeUShort();
            Rank = Decoder.DecodeByte();
            GainExp = Decoder.DecodeUShort();
            GainMoney = Decoder.DecodeUInt();
        }
        // 返回对象类ID
        public static int GetStaticClassID() {return (int)ECustomEventID.EEEID_GAME_NOTIFY_SCORE_EVENT;}
        public override int GetClassID(){ return GetStaticClassID(); }
    }
    // 等级提升
    public class GameNotifyLevelUpEvent : EntityEvent
    {
        public GameNotifyLevelUpEvent()
        {
            // Level starts at 1 rather than 0, unlike most numeric defaults in this file, so an
            // unset instance reports level 1.
            Level = 1; //新等级
        }
        ~GameNotifyLevelUpEvent() { }
        //新等级
        public Byte Level { get; set; }
        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            // Level is a byte, so levels above 255 cannot be represented in this message.
            Encoder.EncodeByte(Level);
        }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            Level = Decoder.DecodeByte();
        }
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_NOTIFY_LEVEL_UP_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    }

    // 请求使用功能
    public class GameRequestUseFunctionEvent : EntityEvent
    {
        // 构造函数
        public GameRequestUseFunctionEvent()
        {
            // Location starts at 0, so an unset request names the first position.
            Location = 0; //功能栏位置
        }
        ~GameRequestUseFunctionEvent() { }
        /// <summary>
        /// Location is a byte, so it can address positions 0 to 255.
        /// </summary>
        public Byte Location { get; set; }
        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            // The payload is this single byte, read back by DecodeByte.
            Encoder.EncodeByte(Location);
        }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            Location = Decoder.DecodeByte();
        }
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_REQUEST_USE_FUNCTION_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    }

    // 回应使用功能
    public class GameNotifyUseFunctionResultEvent : EntityEvent
    {
        // 构造函数
        public GameNotifyUseFunctionResultEvent()
        {
            // Success starts false and stays false unless the sender sets it.
            Success = false; //触发结果
        }
        // 析构函数    
        ~GameNotifyUseFunctionResultEvent() { }
        //使用功能结果
        public bool Success { get; set; }
        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            Encoder.EncodeBool(Success);
        }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            Success = Decoder.DecodeBool();
        }
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_NOTIFY_USE_FUNCTION_RESULT_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    };
    //--------------------------------------------------------------------------
    //广播功能触发
    public class GameNotifyTriggerFunctionEvent : EntityEvent
    {
        // 构造函数
        public GameNotifyTriggerFunctionEvent()
        {
            // Function starts at 0; the sender sets which function is broadcast.
            Function = 0; //功能
        }
        // 析构函数    
        ~GameNotifyTriggerFunctionEvent() { }
        //触发的功能
        public byte Function { get; set; }
        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            // The payload is the single Function byte.
            Encoder.EncodeByte(Function);
        }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            Function = Decoder.DecodeByte();
        }
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_NOTIFY_TRIGGER_FUNCTION_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    };
    //--------------------------------------------------------------------------
    //广播战利品
    public class GameNotifyRewardEvent : EntityEvent
    {
        public GameNotifyRewardEvent()
        {
            // An unset reward names item 0 with amount 0.
            ItemID = 0; //物品ID
            Amount = 0; //数量
        }
        // 析构函数    
        ~GameNotifyRewardEvent() { }
        public UInt16 ItemID { get; set; }
        public UInt16 Amount { get; set; }
        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            // Layout is ItemID, then Amount, both unsigned shorts. Swapping them on one side only
            // would decode silently but exchange item and count: item 12 with amount 1 would
            // arrive as item 1 with amount 12.
            Encoder.EncodeUShort(ItemID);
            Encoder.EncodeUShort(Amount);
        }

        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            // Reads ItemID first to match Serialize.
            ItemID = Decoder.DecodeUShort();
            Amount = Decoder.DecodeUShort();
        }

        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_NOTIFY_REWARD_EVENT; }
        // 返回对象类ID
        public override int GetClassID(){		return GetStaticClassID();}
    }
    //--------------------------------------------------------------------------
    //广播复活金钱
    public class GameNotifyReviveCostEvent : EntityEvent
    {
        public GameNotifyReviveCostEvent()
        {
            Money = 0; //消耗金钱
        }
        // 析构函数    
        ~GameNotifyReviveCostEvent() { }
        /// <summary>
        /// Money is 32-bit, the same width as GainMoney in GameNotifyScoreEvent.
        /// </summary>
        public uint Money { get; set; }

       
        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            // The payload is this single uint, read back by DecodeUInt.
            Encoder.EncodeUInt(Money);
        }

        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            Money = Decoder.DecodeUInt();
        }

        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_NOTIFY_REVIVE_COST_EVENT; }
        // 返回对象类ID
        public override int GetClassID(){		return GetStaticClassID();}
    }
    //--------------------------------------------------------------------------
    //确认复活选项
    public class GameRequestConfirmReviveEvent : EntityEvent
    {
        public GameRequestConfirmReviveEvent()
        {
            // Accept starts false, so a confirmation sent without setting it carries false.
            Accept = false; //同意复活
        }
        // 析构函数    
        ~GameRequestConfirmReviveEvent() { }
        public bool Accept { get; set; }


        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            // The payload is a single bool.
            Encoder.EncodeBool(Accept);
        }

        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            Accept = Decoder.DecodeBool();
        }

        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_REQUEST_CONFIRM_REVIVE_EVENT; }
        // 返回对象类ID
        public override int GetClassID(){		return GetStaticClassID();}
    }
    //--------------------------------------------------------------------------
    //广播复活
    public class GameNotifyReviveEvent : EntityEvent
    {
        /// <summary>
        /// Has no fields; the revive is signalled by the class ID alone.
        /// </summary>
        public GameNotifyReviveEvent()
        {
        }
        // 析构函数    
        ~GameNotifyReviveEvent() { }
        
        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
        }

        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
        }

        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_NOTIFY_REVIVE_EVENT; }
        // 返回对象类ID
        public override int GetClassID(){		return GetStaticClassID();}
    }

    //--------------------------------------------------------------------------
    //切磋模式 玩家选择切磋对象
    public class GameRequestSelectPKRivalEvent : EntityEvent
    {
        /// <summary>
        /// Has no constructor logic; its only field is initialised where it is declared.
        /// </summary>
        public GameRequestSelectPKRivalEvent()
        {
        }
        // 析构函数    
        ~GameRequestSelectPKRivalEvent() { }

        /// <summary>
        /// Created with the event so that Deserialize can write its members straight into it.
        /// </summary>
        public SPKInfo PKRival = new SPKInfo();

        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            // Writes the rival's members in a fixed order: PlayerID as a 64-bit value, Name,
            // CharacterInfo, Scholarship, Score, Rank, MaxHP. GameNotifySelectPKRivalEvent repeats
            // this order after its Success flag.
            Encoder.EncodeUInt64(PKRival.PlayerID);
            Encoder.EncodeString(PKRival.Name);
            Encoder.EncodeString(PKRival.CharacterInfo);
            Encoder.EncodeUShort(PKRival.Scholarship);
            Encoder.EncodeUInt(PKRival.Score);
            Encoder.EncodeUInt(PKRival.Rank);
            Encoder.EncodeUInt(PKRival.MaxHP);
        }

        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            // Reads the rival's members in the order Serialize writes them and fills the existing
            // PKRival one member at a time.
            PKRival.PlayerID = Decoder.DecodeUInt64();
            PKRival.Name = Decoder.DecodeString();
            PKRival.CharacterInfo = Decoder.DecodeString();
            PKRival.Scholarship = Decoder.DecodeUShort();
            PKRival.Score = Decoder.DecodeUInt();
            PKRival.Rank = Decoder.DecodeUInt();
            PKRival.MaxHP = Decoder.DecodeUShort();
        }

        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_REQUEST_SELECT_P_K_RIVAL_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    }

    //广播切磋对象选择结果
    public class GameNotifySelectPKRivalEvent : EntityEvent
    {
        public GameNotifySelectPKRivalEvent()
        {
            // Success starts false until the sender sets it.
            Success = false; //0表示成功，1表示失败
        }
        // 析构函数    
        ~GameNotifySelectPKRivalEvent() { }

        //选择切磋对象结果
        public bool Success { get; set; }
        /// <summary>
        /// Each event instance gets its own rival record, created with the event so that
        /// Deserialize can fill it in place.
        /// </summary>
        public SPKInfo PKRival = new SPKInfo();
        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            // Success comes first, then the rival record in the same member order as
            // GameRequestSelectPKRivalEvent, so the flag is read before any rival data.
            Encoder.EncodeBool(Success);

            Encoder.EncodeUInt64(PKRival.PlayerID);
            Encoder.EncodeString(PKRival.Name);
            Encoder.EncodeString(PKRival.CharacterInfo);
            Encoder.EncodeUShort(PKRival.Scholarship);
            Encoder.EncodeUInt(PKRival.Score);
            Encoder.EncodeUInt(PKRival.Rank);
            Encoder.EncodeUInt(PKRival.MaxHP);
        }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            // Reads Success before the rival members; this order must match Serialize exactly.
            Success = Decoder.DecodeBool();

            PKRival.PlayerID = Decoder.DecodeUInt64();
            PKRival.Name = Decoder.DecodeString();
            PKRival.CharacterInfo = Decoder.DecodeString();
            PKRival.Scholarship = Decoder.DecodeUShort();
            PKRival.Score = Decoder.DecodeUInt();
            PKRival.Rank = Decoder.DecodeUInt();
            PKRival.MaxHP = Decoder.DecodeUShort();
        }
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_NOTIFY_SELECT_P_K_RIVAL_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    };
    
    //广播切磋玩家提交答案结果
    public class GameNotifyPKAnswerResultEvent : EntityEvent
    {
        public GameNotifyPKAnswerResultEvent()
        {
            // Result is a byte sent as set, with no range check.
            Result = 0; //0表示成功，1表示失败
        }
        // 析构函数    
        ~GameNotifyPKAnswerResultEvent() { }
        public Byte Result { get; set; }
        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            // The payload is this single byte.
            Encoder.EncodeByte(Result);
        }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            Result = Decoder.DecodeByte();
        }
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_NOTIFY_P_K_ANSWER_RESULT_EVENT; }
        // 返回对象类ID
        public override int GetClassID(){ return GetStaticClassID(); }
    };
    //广播切磋结束  
    public class GameNotifyPKScoreEvent : EntityEvent
    {
        public GameNotifyPKScoreEvent()
        {
            // All four fields start at zero, so an unset result reports Result 0, no correct
            // answers on either side and a rival score of 0.
            Result = 0;
            PlayerCorrectCounts = 0;
            RivalCorrectCounts = 0;
            RivalScore = 0;
        }
        // 析构函数    
        ~GameNotifyPKScoreEvent() { }
        //切磋结果 0胜利、1失败
        public Byte Result { get; set; }
        //玩家回答正确的题数
        public Byte PlayerCorrectCounts { get; set; }
        //对手回答正确的题数
        public Byte RivalCorrectCounts { get; set; }
        //对手得分
        public uint RivalScore { get; set; }

        //序列化属性
        public override void Serialize(StreamEncoder Encoder)
        {
            // Layout is Result, PlayerCorrectCounts and RivalCorrectCounts as bytes, then
            // RivalScore as a uint. The three leading bytes share a type, so reordering them on
            // one side only would go unnoticed at decode time but mix up the values: player 5 and
            // rival 3 would arrive as player 3 and rival 5.
            Encoder.EncodeByte(Result);
            Encoder.EncodeByte(PlayerCorrectCounts);
            Encoder.EncodeByte(RivalCorrectCounts);
            Encoder.EncodeUInt(RivalScore);
        }
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder)
        {
            // Reads the three bytes and then the uint, in the Serialize order.
            Result = Decoder.DecodeByte();
            PlayerCorrectCounts = Decoder.DecodeByte();
            RivalCorrectCounts = Decoder.DecodeByte();
            RivalScore = Decoder.DecodeUInt();
        }
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_NOTIFY_P_K_SCORE_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    };
    //广播一轮切磋结束  
    public class GameNotifyRoundEndEvent : EntityEvent
    {
        /// <summary>
        /// Has no fields; only its class ID marks the end of a round.
        /// </summary>
        public GameNotifyRoundEndEvent() { }
        // 析构函数    
        ~GameNotifyRoundEndEvent() { }
        //序列化属性
        public override void Serialize(StreamEncoder Encoder) {}
        // 对象反序列化
        public override void Deserialize(StreamDecoder Decoder) {}
        // 返回对象类ID
        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_GAME_NOTIFY_ROUND_END_EVENT; }
        // 返回对象类ID
        public override int GetClassID() { return GetStaticClassID(); }
    };
}
