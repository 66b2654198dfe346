/*
 * Defines the replicated entity. Each Entity has an EntityID and two 96-slot bit sets that record,
 * per property index, whether the last incoming update wrote the value and whether a local change
 * is still waiting to be sent. BuildUpdateMessage and ParseUpdateMessage share one layout: a count
 * byte, then an index and a typed value for each property, driven by the property list each entity
 * exposes. EntityContainer stores entities by their 64-bit ID value, with add/remove hooks that
 * EntityFramework overrides to attach itself. Entity forwards MakeClean and TriggerEvent to that
 * framework. EntityEvent and EntityNetworkAdaptor are abstract bases for events and transport.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Peldevio;

namespace Peldevio
{
    public class Entity : BaseClass
    {
        #region Definitation
        /// <summary>
        /// One bit per property index. It is set when an incoming update wrote the property, and
        /// the framework clears it after handling a create or update.
        /// </summary>
        protected BitArray m_WrittenBitArray = new BitArray(MAX_ENTITY_PROPERTY);
        /// <summary>
        /// One bit per property index. It is set while the property has a local change still to be
        /// sent; BuildUpdateMessage reads it, and MakeEntityClean clears it after encoding.
        /// </summary>
        protected BitArray m_DirtyBitArray = new BitArray(MAX_ENTITY_PROPERTY);
        private const string LOG_SCOPE = "Entity";
        public const byte UD_OWNER = 0;
        public const byte UD_SHARE = 1;
        public const byte UD_OWNER_CREATE = 2;
        public const byte UD_SHARE_CREATE = 3;
        public const byte UD_INVALID = 255;
        #region Property Flag Type
        /// <summary>
        /// Values compared against PropertyDetail.Flag. Only EPO_OWNER_READ_WRITE and EPO_SHARE
        /// properties are ever sent by BuildUpdateMessage.
        /// </summary>
        public const int EPO_SERVER = 0;
        public const int EPO_OWNER_READ = 1;
        public const int EPO_OWNER_READ_WRITE = 2;
        public const int EPO_SHARE = 3;
        public const int EPO_SHARE_READ = 4;
        /// <summary>
        /// Both bit sets are sized from this, so property indexes must stay within 0 to 95.
        /// </summary>
        public const int MAX_ENTITY_PROPERTY = 96;
        #endregion
        #endregion
        #region Framework
        /// <summary>
        /// Set by EntityFramework when the entity is added and cleared when it is removed;
        /// MakeClean and TriggerEvent depend on it.
        /// </summary>
        private EntityFramework m_Framework = null;
        #endregion

        #region Constructor
        public Entity()
        {
            ID = new EntityID();
        }

        public EntityFramework GetFramework()
        {
            return m_Framework;
        }
        public void SetFramework(EntityFramework Framework)
        {
            m_Framework = Framework;
        }

        public static void UpdatePropertyIndex()
        {
        }

        public static int GetStaticClassID()
        {
            return 1;
        }
        public override int GetClassID()
        {
            return GetStaticClassID();
        }

        // entity id
        public EntityID ID { get; set; }
        // UserData
        public object UserData { get; set; }

        #endregion

        ~Entity()
        {
        }

        /// <summary>
        /// Sends this entity's pending changes through its framework. An entity not held by a
        /// framework only logs an error, and its dirty bits stay set.
        /// </summary>
        public void MakeClean()
        {
            if (GetFramework() != null)
                GetFramework().MakeEntityClean(this);
            else
                PeldevioDebug.Error(LOG_SCOPE, "Entity make clean fail, entity framework is null");
        }

        /// <summary>
        /// Sends EntEvent for this entity through the framework; without a framework, the event is
        /// dropped with an error log.
        /// </summary>
        public void TriggerEvent(EntityEvent EntEvent)
        {
            if (GetFramework() != null)
                GetFramework().TriggerEntityEvent(this, EntEvent);
            else
                PeldevioDebug.Error(LOG_SCOPE, "Entity TriggerEvent fail, entity framework is null");
        }

        /// <summary>
        /// A property is sent only when its flag is EPO_OWNER_READ_WRITE or EPO_SHARE and its dirty
        /// bit is set. Properties with any other flag are never sent, whether dirty or not.
        /// </summary>
        private bool IsPropertyNeedUpdate(int Index)
        {
            PropertyDetail PropertyDetail = GetPropertyList().GetPropertyDetail(Index);
            PeldevioDebug.Assert(PropertyDetail != null);
            switch (PropertyDetail.Flag)
            {
                case EPO_OWNER_READ_WRITE:
                case EPO_SHARE:
                    {
                        return IsDirty(Index);
                    }
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Writes the dirty, sendable properties as a count byte followed by, for each one, its
        /// index byte and its value. It returns false and writes nothing when none qualify. Two
        /// passes are needed because the count comes before the entries. Example: dirty properties
        /// 2 (UINT) and 5 (BOOL true) give the count 2, index 2, the UINT value, index 5, then byte
        /// 1.
        /// </summary>
        public bool BuildUpdateMessage(StreamEncoder Encoder)
        {
            byte NeedUpdateProperties = 0;
            for (int i = 0; i < GetPropertyList().GetPropertyCount(); ++i)
            {
                if (IsPropertyNeedUpdate(i))
                {
                    ++NeedUpdateProperties;
                }
            }
            if (NeedUpdateProperties == 0)
                return false;

            Encoder.EncodeByte(NeedUpdateProperties); // write the number of properties.
            for (int i = 0; i < GetPropertyList().GetPropertyCount(); ++i)
            {
                if (IsPropertyNeedUpdate(i))
                {
                    // Write ID
                    Encoder.EncodeByte((byte)i);
                    PropertyDetail PropertyDetail = GetPropertyList().GetPropertyDetail(i);
                    switch (PropertyDetail.TypeID)
                    {
                        case EDefaultProperty.EPT_BOOL:
                            {
                                // Booleans go out as a single byte, 1 for true and 0 for false;
                                // ParseUpdateMessage treats any nonzero byte as true.
                                bool Value = PropertyDetail.GetValue<bool>(this);
                                if (Value)
                                    Encoder.EncodeByte(1);
                                else
                                    Encoder.EncodeByte(0);
                            }
                            break;
                        case EDefaultProperty.EPT_BYTE:
                            {
                                Encoder.EncodeByte(PropertyDetail.GetValue<byte>(this));
                            }
                            break;
                        case EDefaultProperty.EPT_USHORT:
                            {
                                Encoder.EncodeUShort(PropertyDetail.GetValue<UInt16>(this));
                            }
                            break;
                        case EDefaultProperty.EPT_SHORT:
                            {
                                Encoder.EncodeShort(PropertyDetail.GetValue<Int16>(this));
                            }
                            break;
                        case EDefaultProperty.EPT_UINT:
                            {
                                Encoder.EncodeUInt(PropertyDetail.GetValue<UInt32>(this));
                            }
                            break;
                        case EDefaultProperty.EPT_INT:
                            {
                                Encoder.EncodeInt(PropertyDetail.GetValue<Int32>(this));
                            }
                            break;
                        case EDefaultProperty.EPT_UINT64:
                            {
                                Encoder.EncodeUInt64(PropertyDetail.GetValue<UInt64>(this));
                            }
                            break;
                        case EDefaultProperty.EPT_INT64:
                            {
                                Encoder.EncodeInt64(PropertyDetail.GetValue<Int64>(this));
                            }
                            break;
                        case EDefaultProperty.EPT_FLOAT:
                            {
                                Encoder.EncodeFloat(PropertyDetail.GetValue<float>(this));
                            }
                            break;
                        case EDefaultProperty.EPT_STDSTRING:
                            {
                                Encoder.EncodeString(PropertyDetail.GetValue<String>(this));
                            }
                            break;
                        default:
                            {
                                PeldevioDebug.Assert(false, "not support property!");
                            }
                            break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Applies an update in BuildUpdateMessage's layout to this entity's properties, marking
        /// each received index as written.
        /// </summary>
        public void ParseUpdateMessage(StreamDecoder Decoder)
        {
            byte BegProCount = Decoder.DecodeByte();
            for (byte i = 0; i < BegProCount; ++i)
            {
                int Index = (int)Decoder.DecodeByte();
                PropertyDetail PropertyDetail = GetPropertyList().GetPropertyDetail(Index);
                // An unknown index stops parsing at once and leaves the remaining entries unread,
                // because their value sizes can't be known without the property's type.
                if (PropertyDetail != null)
                {
                    // The dirty bit is saved before the value is set and restored afterwards.
                    // Applying a received value therefore leaves the property's pending-send state
                    // unchanged, whatever SetValue does to that bit.
                    bool Written = IsDirty(Index);

                    _MarkWritten(Index);
                    switch (PropertyDetail.TypeID)
                    {
                        case EDefaultProperty.EPT_BOOL:
                            {
                                byte Value = Decoder.DecodeByte();
                                if (Value == 0)
                                {
                                    PropertyDetail.SetValue<bool>(this, false);
                                }
                                else
                                {
                                    PropertyDetail.SetValue<bool>(this, true);
                                }
                            }
                            break;
                        case EDefaultProperty.EPT_BYTE:
                            {
                                PropertyDetail.SetValue<byte>(this, Decoder.DecodeByte());
                            }
                            break;
                        case EDefaultProperty.EPT_USHORT:
                            {
                                PropertyDetail.SetValue<UInt16>(this, Decoder.DecodeUShort());
                            }
                            break;
                        case EDefaultProperty.EPT_SHORT:
                            {
                                PropertyDetail.SetValue<Int16>(this, Decoder.DecodeShort());
                            }
                            break;
                        case EDefaultProperty.EPT_UINT:
                            {
                                PropertyDetail.SetValue<UInt32>(this, Decoder.DecodeUInt());
                            }
                            break;
                        case EDefaultProperty.EPT_INT:
                            {
                                PropertyDetail.SetValue<Int32>(this, Decoder.DecodeInt());
                            }
                            break;
                        case EDefaultProperty.EPT_UINT64:
                            {
                                PropertyDetail.SetValue<UInt64>(this, Decoder.DecodeUInt64());
                            }
                            break;
                        case EDefaultProperty.EPT_INT64:
                            {
                                PropertyDetail.SetValue<Int64>(this, Decoder.DecodeInt64());
                            }
                            break;
                        case EDefaultProperty.EPT_FLOAT:
                            {
                                PropertyDetail.SetValue<float>(this, Decoder.DecodeFloat());
                            }
                            break;
                        case EDefaultProperty.EPT_STDSTRING:
                            {
                                PropertyDetail.SetValue<String>(this, Decoder.DecodeString());
                            }
                            break;
                        default:
                            {
                                PeldevioDebug.Assert(false, "not support property!");
                            }
                            break;
                    }
                    m_DirtyBitArray.Set(Index, Written);
                }
                else
                {
                    PeldevioDebug.Error(LOG_SCOPE, "Property count out of range! Type " + GetType().ToString()
                        + " EntityID " + ID.GetID());
                    break;
                }
            }
        }

        public bool IsDirty(int Index)
        {
            return m_DirtyBitArray.Get(Index);
        }

        public bool IsWritten(int Index)
        {
            return m_WrittenBitArray.Get(Index);
        }

        public void _MarkDirty(int Index)
        {
            PeldevioDebug.Assert(Index >= 0 && Index < MAX_ENTITY_PROPERTY);
            m_DirtyBitArray.Set(Index, true);
        }
        public void _MarkWritten(int Index)
        {
            PeldevioDebug.Assert(Index >= 0 && Index < MAX_ENTITY_PROPERTY);
            m_WrittenBitArray.Set(Index, true);
        }
        public void _ClearDirty(int Index)
        {
            PeldevioDebug.Assert(Index >= 0 && Index < MAX_ENTITY_PROPERTY); 
            m_DirtyBitArray.Set(Index, false);
        }
        public void _ClearWritten(int Index)
        {
            PeldevioDebug.Assert(Index >= 0 && Index < MAX_ENTITY_PROPERTY);
            m_WrittenBitArray.Set(Index, false); 
        }
        /// <summary>
        /// Clears every pending-change bit; MakeEntityClean calls it once the update has been
        /// encoded.
        /// </summary>
        public void _ClearDirtyBitArray()
        {
            m_DirtyBitArray.SetAll(false);
        }
        /// <summary>
        /// Clears every written bit; the framework calls it after handling an incoming create or
        /// update, so the next update starts with no bits set.
        /// </summary>
        public void _ClearWrittenBitArray()
        {
            m_WrittenBitArray.SetAll(false);
        }
    }

    public class EntityClassLibrary : ClassLibrary<Entity>
    {
        public EntityClassLibrary()
        {

        }
    }

    /// <summary>
    /// Holds entities keyed by their EntityID.GetID() value, so two EntityID objects with the same
    /// value address the same entity.
    /// </summary>
    public class EntityContainer
    {
        public Dictionary<UInt64, Entity> Container
        {
            get; 
            set;
        }
        public EntityContainer()
        {
            Container = new Dictionary<UInt64, Entity>();
        }
        protected virtual void _OnEntityAdded(Entity Instance)
        { 
        }
        protected virtual void _OnEntityRemoved(Entity Instance) 
        { 
        }
        public bool HasEntity(EntityID ID)
        {
            return Container.ContainsKey(ID.GetID());
        }
        /// <summary>
        /// Adds only when no entity with the same ID value is present. A duplicate returns false
        /// and does not run _OnEntityAdded.
        /// </summary>
        public bool AddEntity(Entity Instance)
        {
            if (HasEntity(Instance.ID) == false)
            {
                Container.Add(Instance.ID.GetID(), Instance);
                _OnEntityAdded(Instance);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns null when no entity has this ID value.
        /// </summary>
        public Entity GetEntity(EntityID ID)
        {
            Entity Ent = null;
            Container.TryGetValue(ID.GetID(), out Ent);
            return Ent;
        }
        public bool RemoveEntity(EntityID ID)
        {
            Entity Instance = GetEntity(ID);
            if (Instance == null) return false;
            // The hook runs before the entity leaves the dictionary, so hook code can still find
            // it through GetEntity.
            _OnEntityRemoved(Instance);
            return Container.Remove(ID.GetID());
        }
        public bool RemoveEntity(Entity Instance)
        {
            return RemoveEntity(Instance.ID);
        }
        /// <summary>
        /// Empties the dictionary without calling _OnEntityRemoved, so no removal hooks run for the
        /// cleared entities.
        /// </summary>
        public void ClearAll()
        {
            Container.Clear();
        }
    }

    /// <summary>
    /// Base for events attached to an entity. EntityFramework calls Serialize when sending and
    /// Deserialize when receiving, so the two methods must write and read the same layout.
    /// </summary>
    public abstract class EntityEvent : BaseClass
    {
        private const int ENTITY_EVENT_ID = 3;

        public const int ENTITY_EVENT_BEGIN = ENTITY_EVENT_ID;

        public abstract void Serialize(StreamEncoder Encoder);

        public abstract void Deserialize(StreamDecoder Decoder);

        protected EntityEvent() { }
        public static int GetStaticClassID() { return ENTITY_EVENT_ID; }
        public override int GetClassID() { return GetStaticClassID(); }
    }

    public class EventClassLibrary : ClassLibrary<EntityEvent>
    {
        public EventClassLibrary()
        {

        }
    }

    /// <summary>
    /// Transport behind EntityFramework; the framework passes its outgoing encoders to SendMessage.
    /// </summary>
    public abstract class EntityNetworkAdaptor
    {
        protected EntityNetworkAdaptor() { }
        public abstract void HandleMessage(StreamDecoder Decoder);
        public abstract void SendMessage(MemoryStreamEncoder Encoder);
    }
}
