/*
 * Applies incoming entity messages to the local entity set and builds outgoing ones. Every message
 * starts with the EPT_ENTITY protocol byte and a message-type byte from EEntityStrategyID.
 * HandleMessage routes creates, updates, destroys, events and connect/disconnect notices to
 * handlers that change the container and raise the matching events. Outgoing updates and events
 * are written into one shared encoder from GetStreamEncoder and passed to NetAdaptor. Entities
 * find this framework through the container hooks, which attach it on add and detach it on remove.
 */
namespace Peldevio {
    /// <summary>实体框架</summary>
    public class EntityFramework : EntityContainer {
        /// <summary>消息类型</summary>
        private enum EEntityStrategyID {
            /// <summary>实体创建</summary>
            EESID_ENTITY_CREATE = 0,
            /// <summary>实体更新</summary>
            EESID_ENTITY_UPDATE,
            /// <summary>实体销毁</summary>
            EESID_ENTITY_DESTROY,
            /// <summary>实体事件</summary>
            EESID_ENTITY_EVENT,
            /// <summary>与服务器断线</summary>
            EESID_ENTITY_SYSTEM_DISCONNECTED,
            /// <summary>与服务器连线</summary>
            EESID_ENTITY_SYSTEM_CONNECTED,
        }

        private const string LOG_SCOPE = "EntityFramework";

        /// <summary>输出数据流的头部长度</summary>
        private int m_OutputStreamHeaderSize = 0;

        /// <summary>数据编码器</summary>
        private MemoryStreamEncoder m_Encoder = new MemoryStreamEncoder();
        
        public delegate void OnEntityHandler(Entity Ent);
        /// <summary>实体创建事件</summary>
        public event OnEntityHandler OnEntityCreate;
        /// <summary>实体更新事件</summary>
        public event OnEntityHandler OnEntityUpdate;
        /// <summary>可提交的实体更新事件（每帧前都有实体同步这个事件机会）</summary>
        public event OnEntityHandler OnEntityCommitUpdate;
        /// <summary>实体销毁事件</summary>
        public event OnEntityHandler OnEntityDestroy;
        public delegate void OnEntityEventHandler(Entity Ent, EntityEvent EntEvent);
        /// <summary>发送事件</summary>
        public event OnEntityEventHandler OnSendEvent;
        /// <summary>接收事件</summary>
        public event OnEntityEventHandler OnReceiveEvent;
        public delegate void OnSystemConnectHandler();
        /// <summary>与服务器连线</summary>
        public event OnSystemConnectHandler OnSystemConnectEvent;
        public delegate void OnSystemDisconnectHandler();
        /// <summary>与服务器断线</summary>
        public event OnSystemDisconnectHandler OnSystemDisconnectEvent;

        ///<summary>网络适配器</summary>
        public EntityNetworkAdaptor NetAdaptor { get; set; }

        public EntityFramework() { }

        /// <summary>Entity加入回调函数方法</summary>
        protected override void _OnEntityAdded(Entity Instance) {
            // The framework is attached before OnEntityCreate runs, so handlers can already call
            // MakeClean or TriggerEvent on the new entity.
            Instance.SetFramework(this);
            // 实体加入事件
            if (OnEntityCreate != null) {
                OnEntityCreate(Instance);
            }
        }
        /// <summary>Entity移除时的回调函数方法</summary>
        protected override void _OnEntityRemoved(Entity Instance) {
            // 实体移除事件
            if (OnEntityDestroy != null) {
                OnEntityDestroy(Instance);
            }
            // Detached only after OnEntityDestroy, so destroy handlers can still send through the
            // entity.
            Instance.SetFramework(null);
        }

        /// <summary>处理消息</summary>
        public void HandleMessage(StreamDecoder Decoder) {
            _InternalHandleMessage(Decoder);
        }
        /// <summary>发送消息</summary>
        public void SendMessage(MemoryStreamEncoder Encoder) {
            // Without an adaptor, the message is dropped and only an error is logged.
            if (NetAdaptor != null) {
                NetAdaptor.SendMessage(Encoder);
            }
            else {
                Peldevio.PeldevioDebug.Error(LOG_SCOPE, "Send message fail, NetAdaptor is null");
            }
        }

        /// <summary>让实体同步到脏标记数据到服务器</summary>
        public void MakeEntityClean(Entity Ent) {
            // After the protocol byte, an update holds the type byte, the 64-bit ID, a logic byte
            // fixed at 0, then the property data. If BuildUpdateMessage finds nothing to send, the
            // partly written encoder is abandoned, since the next GetStreamEncoder rewinds it.
            MemoryStreamEncoder encoder = GetStreamEncoder();
            // 消息开始
            encoder.EncodeByte((byte)EEntityStrategyID.EESID_ENTITY_UPDATE);
            // 实体ID
            encoder.EncodeUInt64(Ent.ID.GetID());
            // 逻辑策略
            encoder.EncodeByte(0);
            // 实体数据
            if (Ent.BuildUpdateMessage(encoder)) {
                // Dirty bits are cleared as soon as the changes are encoded, so the next
                // MakeEntityClean sends only later changes.
                Ent._ClearDirtyBitArray();
                SendMessage(encoder);
                // 实体发包事件
                if (OnEntityCommitUpdate != null) {
                    OnEntityCommitUpdate(Ent);
                }
            }
        }
        /// <summary>发送实体事件</summary>
        public void TriggerEntityEvent(Entity Ent, EntityEvent EntEvent) {
            // After the protocol byte, an event holds the type byte, the 64-bit entity ID, the
            // event's class ID as an unsigned short, then the event's own serialized data.
            MemoryStreamEncoder encoder = GetStreamEncoder();
            // 消息开始
            encoder.EncodeByte((byte)EEntityStrategyID.EESID_ENTITY_EVENT);
            // 实体ID
            encoder.EncodeUInt64(Ent.ID.GetID());
            // 实体事件
            encoder.EncodeUShort((ushort)EntEvent.GetClassID());
            EntEvent.Serialize(encoder);
            SendMessage(encoder);
            // 发送实体事件回调
            if (OnSendEvent != null) {
                OnSendEvent(Ent, EntEvent);
            }
        }

        /// <summary>设置输出数据流头部预留长度</summary>
        public void SetOutputStreamHeaderSize(int Value) {
            // Reserves this many bytes at the start of the encoder's stream; GetStreamEncoder
            // starts each message after them and never writes them.
            m_OutputStreamHeaderSize = Value;
        }
        //======================================================
        // 内部操作区
        //======================================================
        /// <summary>获取数据编码器</summary>
        public MemoryStreamEncoder GetStreamEncoder() {
            // Each call rewinds the one shared encoder to just after the reserved header and
            // writes the protocol byte. A message must therefore be fully built and sent before
            // the next call overwrites it.
            m_Encoder.TargetStream.Seek(m_OutputStreamHeaderSize, System.IO.SeekOrigin.Begin);

            m_Encoder.EncodeByte((byte)EProtocolType.EPT_ENTITY);
            return m_Encoder;
        }

        //======================================================
        // 处理接受到的数据
        //======================================================
        // 处理消息
        private void _InternalHandleMessage(StreamDecoder Decoder) {
            // 拆开消息 确认魔法数字
            int magicNumber = Decoder.DecodeByte();
            // Messages with another protocol byte or an unknown type are ignored without logging.
            if (magicNumber == (int)EProtocolType.EPT_ENTITY) {
                int messageType = Decoder.DecodeByte();
                if (messageType == (int)EEntityStrategyID.EESID_ENTITY_CREATE) {
                    // 实体创建
                    _HandleEntityCreate(Decoder);
                }
                else if (messageType == (int)EEntityStrategyID.EESID_ENTITY_UPDATE) {
                    // 实体更新
                    _HandleEntityUpdate(Decoder);
                }
                else if (messageType == (int)EEntityStrategyID.EESID_ENTITY_DESTROY) {
                    // 实体销毁
                    _HandleEntityDestroy(Decoder);
                }
                else if (messageType == (int)EEntityStrategyID.EESID_ENTITY_EVENT) {
                    // 实体事件
                    _HandleEntityEvent(Decoder);
                }
                else if (messageType == (int)EEntityStrategyID.EESID_ENTITY_SYSTEM_DISCONNECTED) {
                    _HandleSystemDisconnected(Decoder);
                }
                else if (messageType == (int)EEntityStrategyID.EESID_ENTITY_SYSTEM_CONNECTED) {
                    _HandleSystemConnected(Decoder);
                }
            }
        }
        // 处理实体创建
        private void _HandleEntityCreate(StreamDecoder Decoder) {
            // A create holds the 64-bit ID, the class ID, a logic byte, then property data in
            // ParseUpdateMessage's layout.
            EntityID id = new EntityID(Decoder.DecodeUInt64());
            ushort classId = Decoder.DecodeUShort();
            byte logicStragery = Decoder.DecodeByte();
            // A duplicate ID is logged and its property data left unread; the existing entity
            // keeps its state.
            if (!HasEntity(id)) {
                Entity ent = Peldevio.ClassLibrary<Entity>.Create(classId);
                ent.ID = id;
                // 解析实体数据
                ent.ParseUpdateMessage(Decoder);
                // Both bit sets are cleared after parsing, so a new entity starts with nothing
                // marked written or pending. AddEntity then attaches the framework and raises
                // OnEntityCreate.
                ent._ClearWrittenBitArray();
                ent._ClearDirtyBitArray();
                // 加入实体
                AddEntity(ent);
            }
            else {
                PeldevioDebug.Error(LOG_SCOPE, "Entity already exist, ID = " + id.GetID() + " ClassID = " + classId);
            }
        }
        // 处理实体更新
        private void _HandleEntityUpdate(StreamDecoder Decoder) {
            EntityID id = new EntityID(Decoder.DecodeUInt64());
            byte logicStragery = Decoder.DecodeByte();
            Entity ent = GetEntity(id);
            if (ent != null) {
                // 解析实体数据
                ent.ParseUpdateMessage(Decoder);
                // 回调
                if (OnEntityUpdate != null) {
                    // Handlers run while the written bits still mark which properties this update
                    // set, so they can test IsWritten; the bits are cleared right after.
                    OnEntityUpdate(ent);
                }
                ent._ClearWrittenBitArray();
            }
            else {
                PeldevioDebug.Error(LOG_SCOPE, "Entity update fail, entity is not found, ID = " + id.GetID());
            }
        }
        // 处理实体销毁
        private void _HandleEntityDestroy(StreamDecoder Decoder) {
            EntityID id = new EntityID(Decoder.DecodeUInt64());
            // RemoveEntity raises OnEntityDestroy and detaches the framework through the removal
            // hook; an unknown ID is only logged.
            if (!RemoveEntity(id)) {
                PeldevioDebug.Error(LOG_SCOPE, "Entity destroy fail, entity is not found, ID = " + id.GetID());
            }
        }
        // 处理实体事件
        private void _HandleEntityEvent(StreamDecoder Decoder) {
            EntityID id = new EntityID(Decoder.DecodeUInt64());
            ushort eventClassId = Decoder.DecodeUShort();
            Entity ent = GetEntity(id);
            if (ent != null) {
                // The event object comes from the class library by its class ID. When that lookup
                // returns null, the event is dropped without logging and its data is left unread.
                EntityEvent entEvent = Peldevio.ClassLibrary<EntityEvent>.GetProxyObject(eventClassId);
                if (entEvent != null) {
                    entEvent.Deserialize(Decoder);
                    if (OnReceiveEvent != null) {
                        OnReceiveEvent(ent, entEvent);
                    }
                }
            }
            else {
                PeldevioDebug.Error(LOG_SCOPE, "Entity receive event fail, entity is not found, ID = " + id.GetID() + " Event ID = " + eventClassId);
            }
        }
        // 处理系统断线
        private void _HandleSystemDisconnected(StreamDecoder Decoder) {
            // Reads nothing further from the decoder and only raises OnSystemDisconnectEvent.
            if (OnSystemDisconnectEvent != null) {
                OnSystemDisconnectEvent();
            }
        }
        // 处理系统连线
        private void _HandleSystemConnected(StreamDecoder Decoder) {
            if (OnSystemConnectEvent != null) {
                OnSystemConnectEvent();
            }
        }
    }
}
