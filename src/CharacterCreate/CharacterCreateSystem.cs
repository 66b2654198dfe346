/*
 * Builds a character-creation catalogue from game tables and drives a preview avatar as the player
 * cycles through body, face, hair, helmet and weapon options. OnInit parses the create-character
 * table into per-item-type dictionaries numbered from 1, writes each category's count into the
 * shared CharacterParameter as its maximum, and fills first- and last-name pools. Each selection
 * property wraps its value into 1..max, stores it in the parameter and calls
 * _ChangeBodyPartAndMaterial, which looks up the part, pushes its texture names to the
 * AvatarManage and records its display name. SetAvatarManage must be called before selections can
 * alter the avatar; until then the number is stored but the change is only logged as an error.
 * OnRelease clears the catalogue and selections so a later OnInit parses again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Peldevio;
using EntityLibrary;
using TableKey = Peldevio.TableKey;

namespace CharacterCreate
{
    /// <summary>
    /// One selectable option within a category, built by _ParserCreateCharacterTable from an item's
    /// equipment detail and stored under its 1-based number in m_EItemTypeDictionary.
    /// </summary>
    public class PartData
    {
        /// <summary>
        /// Full 32-bit item ID from the table; GetItemID returns it narrowed to 16 bits.
        /// </summary>
        public uint m_ItemID = 0;
        /// <summary>
        /// The parser always leaves this empty; only the log lines read it.
        /// </summary>
        public string m_sModelName = string.Empty;
        public string m_sTextureName = string.Empty;
        /// <summary>
        /// Optional second texture; _ChangeBodyPartAndMaterial applies it after the primary one,
        /// and only when it is non-empty.
        /// </summary>
        public string m_sTextureName2 = string.Empty;
        /// <summary>
        /// Display name copied into CharacterParameter when this part is chosen.
        /// </summary>
        public string m_sName = string.Empty;
    }

    public class CharacterCreateSystem
    {
        /// <summary>
        /// Prefix passed to every PeldevioDebug call from this class.
        /// </summary>
        const string LOG_SCOPE = "CharacterCreateSystem    ";

        /// <summary>
        /// Target of all visual changes; while null, the selection setters and Rotation log an
        /// error and change nothing on screen, though the setters still store the number.
        /// </summary>
        private AvatarManage m_AvatarManage = null;
        /// <summary>
        /// Becomes true only at the end of a parse in which every table row resolved and all five
        /// required categories were found, so after a failed parse the next OnInit tries again.
        /// </summary>
        private bool m_bInit = false;
        /// <summary>
        /// Gates only the verbose Log calls; Error calls are always emitted.
        /// </summary>
        private bool m_ShowLog = false;

        /// <summary>
        /// Shared with callers through GetCharacterParameter, which returns this same instance.
        /// </summary>
        private CharacterParameter m_CharacterParameter = new CharacterParameter();
        /// <summary>
        /// Item type to (option number to part). Numbers in each inner dictionary run 1..Count
        /// without gaps in table order, which the wrap-around setters and RandomValue rely on.
        /// </summary>
        private Dictionary<EItemType, Dictionary<UInt16, PartData>> m_EItemTypeDictionary = new Dictionary<EItemType, Dictionary<ushort, PartData>>();
        /// <summary>
        /// Filled by InitRandomName from rows whose Type is false; m_LastName takes the rows whose
        /// Type is true.
        /// </summary>
        private ArrayList m_FirstName = new ArrayList();
        private ArrayList m_LastName = new ArrayList();

        //-----------------------------------------------------------------------------
        public CharacterCreateSystem()
        {

        }

        //-----------------------------------------------------------------------------
        public void OnInit()
        {
            // Once a parse has succeeded, further calls do nothing, including reloading the name
            // pools.
            if (m_bInit == false)
            {
                // Parsing runs first because it sets the per-category maximums that the selection
                // setters wrap against.
                _ParserCreateCharacterTable();
                InitRandomName();
            }
        }

        //-----------------------------------------------------------------------------
        public void OnRelease()
        {
            // CharacterParameter.Init resets selections and names but not the Max fields, so those
            // keep the last parsed counts until the next parse; the name pools are left as they
            // are, and InitRandomName clears them before refilling.
            m_EItemTypeDictionary.Clear();
            m_CharacterParameter.Init();
            m_bInit = false;
            m_AvatarManage = null;
        }

        //-----------------------------------------------------------------------------
        public void SetAvatarManage(AvatarManage PlayAvatarManage)
        {
            // Must happen before any setter, RandomValue or Rotation can change the preview.
            m_AvatarManage = PlayAvatarManage;
        }

        //-----------------------------------------------------------------------------
        void Start()
        {
            m_AvatarManage = null;
            m_EItemTypeDictionary.Clear();
            m_CharacterParameter.Init();
        }

        //-----------------------------------------------------------------------------
        void Update()
        {

        }

        #region SET
        //-----------------------------------------------------------------------------
        // NickName
        public string NickName
        {
            get
            {
                return m_CharacterParameter.m_sNickName;
            }
            set
            {
                m_CharacterParameter.m_sNickName = value;
            }
        }
        //-----------------------------------------------------------------------------
        // Hair
        public UInt16 Hair
        {
            // Wraps out-of-range input: 0 becomes m_shHairMax and anything above the max becomes
            // 1, so stepping past either end cycles. With a max of 3, setting 4 stores 1 and
            // setting 0 stores 3.
            set
            {
                m_CharacterParameter.m_shHair = value;

                if (m_CharacterParameter.m_shHair < 1)
                {
                    m_CharacterParameter.m_shHair = m_CharacterParameter.m_shHairMax;
                }
                if (m_CharacterParameter.m_shHair > m_CharacterParameter.m_shHairMax)
                {
                    m_CharacterParameter.m_shHair = 1;
                }

                // The stored number is kept even if this call fails for a missing avatar or part.
                _ChangeBodyPartAndMaterial(EItemType.EIT_HAIR, m_CharacterParameter.m_shHair);
            }
            get
            {
                return m_CharacterParameter.m_shHair;
            }
        }
        /// <summary>
        /// Filled only when a hair change reaches the avatar; empty after Init.
        /// </summary>
        public string GetHairName
        {
            get
            {
                return m_CharacterParameter.m_sHairName;
            }
        }
        //-----------------------------------------------------------------------------
        // Face
        public UInt16 Face
        {
            // Same wrap as Hair, against m_shFaceMax.
            set
            {
                m_CharacterParameter.m_shFace = value;

                if (m_CharacterParameter.m_shFace < 1)
                {
                    m_CharacterParameter.m_shFace = m_CharacterParameter.m_shFaceMax;
                }
                if (m_CharacterParameter.m_shFace > m_CharacterParameter.m_shFaceMax)
                {
                    m_CharacterParameter.m_shFace = 1;
                }
                _ChangeBodyPartAndMaterial(EItemType.EIT_FACE, m_CharacterParameter.m_shFace);
            }
            get
            {
                return m_CharacterParameter.m_shFace;
            }
        }
        public string GetFaceName
        {
            get
            {
                return m_CharacterParameter.m_sFaceName;
            }
        }

        //-----------------------------------------------------------------------------
        // Body
        public UInt16 Body
        {
            // Same wrap as Hair, against m_shBodyMax.
            set
            {
                m_CharacterParameter.m_shBody = value;

                if (m_CharacterParameter.m_shBody < 1)
                {
                    m_CharacterParameter.m_shBody = m_CharacterParameter.m_shBodyMax;
                }
                if (m_CharacterParameter.m_shBody > m_CharacterParameter.m_shBodyMax)
                {
                    m_CharacterParameter.m_shBody = 1;
                }
                _ChangeBodyPartAndMaterial(EItemType.EIT_BODY, m_CharacterParameter.m_shBody);
            }
            get
            {
                return m_CharacterParameter.m_shBody;
            }
        }
        public string GetBodyName
        {
            get
            {
                return m_CharacterParameter.m_sBodyName;
            }
        }

        //-----------------------------------------------------------------------------
        // Helmet
        public UInt16 Helmet
        {
            // Same wrap as Hair, against m_shHelmetMax; the helmet is looked up under item type
            // EIT_HEAD.
            set
            {
                m_CharacterParameter.m_shHelmet = value;

                if (m_CharacterParameter.m_shHelmet < 1)
                {
                    m_CharacterParameter.m_shHelmet = m_CharacterParameter.m_shHelmetMax;
                }
                if (m_CharacterParameter.m_shHelmet > m_CharacterParameter.m_shHelmetMax)
                {
                    m_CharacterParameter.m_shHelmet = 1;
                }

                _ChangeBodyPartAndMaterial(EItemType.EIT_HEAD, m_CharacterParameter.m_shHelmet);
            }
            get
            {
                return m_CharacterParameter.m_shHelmet;
            }
        }
        public string GetHelmetName
        {
            get
            {
                return m_CharacterParameter.m_sHelmetName;
            }
        }

        //-----------------------------------------------------------------------------
        // Weapon
        public UInt16 Weapon
        {
            // Same wrap as Hair, against m_shWeaponMax.
            set
            {
                m_CharacterParameter.m_shWeapon = value;

                if (m_CharacterParameter.m_shWeapon < 1)
                {
                    m_CharacterParameter.m_shWeapon = m_CharacterParameter.m_shWeaponMax;
                }
                if (m_CharacterParameter.m_shWeapon > m_CharacterParameter.m_shWeaponMax)
                {
                    m_CharacterParameter.m_shWeapon = 1;
                }

                _ChangeBodyPartAndMaterial(EItemType.EIT_WEAPON, m_CharacterParameter.m_shWeapon);
            }
            get
            {
                return m_CharacterParameter.m_shWeapon;
            }
        }
        public string GetWeaponName
        {
            get
            {
                return m_CharacterParameter.m_sWeaponName;
            }
        }
        #endregion

        // SendToServer
        public void SendToServer() {
            Game.GetInstance().GetGameClient();
        }

        // RandomValue
        public void RandomValue() {
            // The locals below share names with the selection properties, which is why the final
            // assignments go through this.
            if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "RandomValue"); }

            Dictionary<UInt16, PartData> Body = null;
            Dictionary<UInt16, PartData> Face = null;
            Dictionary<UInt16, PartData> Hair = null;
            Dictionary<UInt16, PartData> Weapon = null;
            Dictionary<UInt16, PartData> Helmet = null;

            // All five categories must exist before anything changes; at the first missing one it
            // logs and returns with no selection altered.
            if (m_EItemTypeDictionary.TryGetValue(EItemType.EIT_BODY, out Body) == false)
            {
                PeldevioDebug.Error(LOG_SCOPE, "TryGetValue == null, EItemType.EIT_BODY");
                return;
            }
            if (m_EItemTypeDictionary.TryGetValue(EItemType.EIT_FACE, out Face) == false)
            {
                PeldevioDebug.Error(LOG_SCOPE, "TryGetValue == null, EItemType.EIT_FACE");
                return;
            }
            if (m_EItemTypeDictionary.TryGetValue(EItemType.EIT_HAIR, out Hair) == false)
            {
                PeldevioDebug.Error(LOG_SCOPE, "TryGetValue == null, EItemType.EIT_HAIR");
                return;
            }
            if (m_EItemTypeDictionary.TryGetValue(EItemType.EIT_WEAPON, out Weapon) == false)
            {
                PeldevioDebug.Error(LOG_SCOPE, "TryGetValue == null, EItemType.EIT_WEAPON");
                return;
            }
            if (m_EItemTypeDictionary.TryGetValue(EItemType.EIT_HEAD, out Helmet) == false)
            {
                PeldevioDebug.Error(LOG_SCOPE, "TryGetValue == null, EItemType.EIT_HEAD");
                return;
            }

            // Each category must also hold at least one part, or the draw below would be
            // Random.Range(1, 1).
            if (Body.Count.Equals(0))
            {
                PeldevioDebug.Error(LOG_SCOPE, "_BodyPartDataDictionary.Count.Equals(0)");
                return;
            }
            if (Face.Count.Equals(0))
            {
                PeldevioDebug.Error(LOG_SCOPE, "_FacePartDataDictionary.Count.Equals(0)");
                return;
            }
            if (Hair.Count.Equals(0))
            {
                PeldevioDebug.Error(LOG_SCOPE, "_HairPartDataDictionary.Count.Equals(0)");
                return;
            }
            if (Weapon.Count.Equals(0))
            {
                PeldevioDebug.Error(LOG_SCOPE, "_WeaponPartDataDictionary.Count.Equals(0)");
                return;
            }
            if (Helmet.Count.Equals(0))
            {
                PeldevioDebug.Error(LOG_SCOPE, "_HelmetPartDataDictionary.Count.Equals(0)");
                return;
            }

            // Integer Random.Range excludes its upper bound, so Count + 1 yields 1..Count; with 4
            // bodies the call is Range(1, 5) and returns 1 to 4. Assigning through the properties
            // runs the wrap and the avatar update for each category in turn.
            this.Body = (UInt16)UnityEngine.Random.Range(1, Body.Count + 1);
            this.Face = (UInt16)UnityEngine.Random.Range(1, Face.Count + 1);
            this.Hair = (UInt16)UnityEngine.Random.Range(1, Hair.Count + 1);
            this.Weapon = (UInt16)UnityEngine.Random.Range(1, Weapon.Count + 1);
            this.Helmet = (UInt16)UnityEngine.Random.Range(1, Helmet.Count + 1);
        }

        // Rotation
        public void Rotation(float fValue) {
            if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "Rotation, fValue:" + fValue); }

            if (m_AvatarManage == null)
            {
                PeldevioDebug.Error(LOG_SCOPE, "m_AvatarManage == null");
                return;
            }

            // Only yaw changes: the current Euler x and z are kept and fValue degrees are added to
            // y, relative to the parent transform.
            Quaternion TempRotation = m_AvatarManage.transform.localRotation;
            m_AvatarManage.transform.localRotation = Quaternion.Euler(new Vector3(TempRotation.eulerAngles.x, TempRotation.eulerAngles.y + fValue, TempRotation.eulerAngles.z));
        }

        /// <summary>
        /// Returns the live instance, so edits by a caller change this system's state, and later
        /// selections show up in objects already handed out.
        /// </summary>
        public CharacterParameter GetCharacterParameter() {
            return m_CharacterParameter;
        }

        /// <summary>
        /// Looks up the item ID for a category's option number, returning 0 when either the
        /// category or the number is absent, so 0 doubles as the not-found value.
        /// </summary>
        public UInt16 GetItemID(EItemType MyItemType, UInt16 NUM)
        {
            if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "GetItemID, EItemType:" + MyItemType + ", NUM:" + NUM); }

            Dictionary<UInt16, PartData> _Data = null;

            if (m_EItemTypeDictionary.TryGetValue(MyItemType, out _Data) == false)
            {
                PeldevioDebug.Error(LOG_SCOPE, "GetItemID, _Data == false, MyItemType:" + MyItemType);
                return 0;
            }

            PartData _PartData = null;
            if (_Data.TryGetValue(NUM, out _PartData) == false)
            {
                PeldevioDebug.Error(LOG_SCOPE, "GetItemID, _Data == false, MyItemType:" + MyItemType + ", NUM:" + NUM);
                return 0;
            }
            // The stored ID is 32-bit and the cast keeps only its low 16 bits; 70000 would come
            // back as 4464.
            return (UInt16)_PartData.m_ItemID;
        }

        public string GetRandomName()
        {
            // The upper bound is exclusive, so both indices fall inside their lists; they are
            // drawn before the empty check below, which then discards them.
            UInt16 _usFirstNameRandom = (UInt16)UnityEngine.Random.Range(0, m_FirstName.Count);
            UInt16 _usLastNameRandom = (UInt16)UnityEngine.Random.Range(0, m_LastName.Count);
            if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "GetRandomName, _usFirstNameRandom:" + _usFirstNameRandom + ", _usLastNameRandom:" + _usLastNameRandom); }

            string _RandomName = string.Empty;
            if (m_FirstName.Count.Equals(0) || m_LastName.Count.Equals(0))
            {
                if (m_FirstName.Count.Equals(0)) { PeldevioDebug.Error(LOG_SCOPE, "GetRandomName, m_FirstName.Count.Equals(0)"); }
                if (m_LastName.Count.Equals(0)) { PeldevioDebug.Error(LOG_SCOPE, "GetRandomName, m_LastName.Count.Equals(0)"); }
                return string.Empty;
            }
            // First and last names are joined with no separator.
            _RandomName = m_FirstName[_usFirstNameRandom].ToString() + m_LastName[_usLastNameRandom].ToString();
            return _RandomName;
        }
        //-----------------------------------------------------------------------------
        void InitRandomName()
        {
            if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "InitRandomName"); }

            m_FirstName.Clear();
            m_LastName.Clear();

            // Each row goes into exactly one pool according to its Type flag; clearing first keeps
            // repeated calls from duplicating names.
            foreach (KeyValuePair<TableKey, Randomname> ItemTempInfo in TableManager.GetRandomnameTable().m_Container)
            {
                if (ItemTempInfo.Value.Type == false)
                {
                    m_FirstName.Add(ItemTempInfo.Value.Name);
                }
                else
                {
                    m_LastName.Add(ItemTempInfo.Value.Name);
                }
            }
        }

        //-----------------------------------------------------------------------------
        void _ChangeBodyPartAndMaterial(EItemType MyItemType, UInt16 NUM)
        {
            // Resolves the category, then the number, sends the primary texture name to
            // AvatarManage.ChangeElement, records the display name in CharacterParameter, and
            // finally sends the second texture if present. Any failed lookup returns before the
            // avatar is touched.
            if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "_ChangeBodyPartAndMaterial, EItemType:" + MyItemType + ", NUM:" + NUM); }
            if (m_AvatarManage == null)
            {
                PeldevioDebug.Error(LOG_SCOPE, "_ChangeBodyPartAndMaterial, m_AvatarManage == null");
                return;
            }

            Dictionary<UInt16, PartData> _Data = null;

            if (m_EItemTypeDictionary.TryGetValue(MyItemType, out _Data) == false)
            {
                PeldevioDebug.Error(LOG_SCOPE, "_ChangeBodyPartAndMaterial, _Data == false, MyItemType:" + MyItemType);
                return;
            }

            PartData _PartData = null;
            if (_Data.TryGetValue(NUM, out _PartData) == false)
            {
                PeldevioDebug.Error(LOG_SCOPE, "_ChangeBodyPartAndMaterial, _Data == false, MyItemType:" + MyItemType + ", NUM:" + NUM);
                return;
            }

            if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "_ChangeBodyPartAndMaterial, Name:" + _PartData.m_sName + ", TextureName:" + _PartData.m_sTextureName + ", TextureName2:" + _PartData.m_sTextureName2 + ", ModelName:" + _PartData.m_sModelName); }

            // An empty name or texture is only reported; processing continues, so ChangeElement
            // may still receive an empty string.
            if (_PartData.m_sName.Equals(string.Empty))
            {
                PeldevioDebug.Error(LOG_SCOPE, "_ChangeBodyPartAndMaterial, Name is empty");
            }
            if (_PartData.m_sTextureName.Equals(string.Empty))
            {
                PeldevioDebug.Error(LOG_SCOPE, "_ChangeBodyPartAndMaterial, m_sTextureName is empty");
            }

            // The five selectable categories take the same steps but write different name fields;
            // EIT_FUNCTION and any other type apply no primary texture and record no name.
            switch (MyItemType)
            {
                case EItemType.EIT_BODY:
                    {
                        m_AvatarManage.ChangeElement(_PartData.m_sTextureName);
                        m_CharacterParameter.m_sBodyName = _PartData.m_sName;
                    }
                    break;
                case EItemType.EIT_FACE:
                    {
                        m_AvatarManage.ChangeElement(_PartData.m_sTextureName);
                        m_CharacterParameter.m_sFaceName = _PartData.m_sName;
                    }
                    break;
                case EItemType.EIT_HAIR:
                    {
                        m_AvatarManage.ChangeElement(_PartData.m_sTextureName);
                        m_CharacterParameter.m_sHairName = _PartData.m_sName;
                    }
                    break;
                case EItemType.EIT_FUNCTION:
                    {
                        PeldevioDebug.Error(LOG_SCOPE, "_ChangeBodyPartAndMaterial, MyItemType is not exist, MyItemType:" + MyItemType);
                    }
                    break;
                case EItemType.EIT_HEAD:
                    {
                        m_AvatarManage.ChangeElement(_PartData.m_sTextureName);
                        m_CharacterParameter.m_sHelmetName = _PartData.m_sName;
                    }
                    break;
                case EItemType.EIT_WEAPON:
                    {
                        m_AvatarManage.ChangeElement(_PartData.m_sTextureName);
                        m_CharacterParameter.m_sWeaponName = _PartData.m_sName;
                    }
                    break;
                default:
                    {
                        PeldevioDebug.Error(LOG_SCOPE, "_ChangeBodyPartAndMaterial, MyItemType is not exist, MyItemType:" + MyItemType);
                    }
                    break;
            }
            // Runs for every type, including those that reached the error branches above.
            if (!_PartData.m_sTextureName2.Equals(string.Empty))
            {
                m_AvatarManage.ChangeElement(_PartData.m_sTextureName2);
            }
        }

        //-----------------------------------------------------------------------------
        void _ShowMapData()
        {
            // Logs every category and part; with m_ShowLog false it only walks the dictionaries.
            if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "_ShowMapData"); }

            foreach (KeyValuePair<EItemType, Dictionary<ushort, PartData>> EItemTypeKeyValue in m_EItemTypeDictionary)
            {
                foreach (KeyValuePair<ushort, PartData> ItemKeyValue in EItemTypeKeyValue.Value)
                {
                    if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "_ShowMapData, Num:" + ItemKeyValue.Key + ", Name:" + ItemKeyValue.Value.m_sName + ", TextureName:" + ItemKeyValue.Value.m_sTextureName + ", TextureName:" + ItemKeyValue.Value.m_sTextureName2 + ", ModelName:" + ItemKeyValue.Value.m_sModelName); }
                }
            }
        }

        //-----------------------------------------------------------------------------
        void _ParserCreateCharacterTable()
        {
            if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "_ParserCreateCharacterTable"); }

            // Cleared so a re-parse rebuilds the catalogue from scratch instead of numbering after
            // old entries.
            m_EItemTypeDictionary.Clear();

            // _ParserCreateCharacterTable
            int _iCreateCharacterTableContainerCount = TableManager.GetCreateCharacterTable().m_Container.Count;
            if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "_ParserCreateCharacterTable, _ParserCreateCharacterTable Count:" + _iCreateCharacterTableContainerCount); }

            foreach (KeyValuePair<TableKey, CreateCharacter> _Data in TableManager.GetCreateCharacterTable().m_Container)
            {
                // Each row names one item; its template gives the category, and its equipment
                // detail gives the textures and name.
                UInt32 _ItemID = _Data.Value.ItemID;

                ItemTemplate _ItemTemplate = TableManager.GetItemTemplate(_ItemID);
                EquipmentDetail _EquipmentDetail = TableManager.GetEquipmentDetail(_ItemID);
                // A single unresolved item aborts the whole parse: the categories built so far
                // remain, but no maximums are set and m_bInit stays false.
                if (_ItemTemplate == null || _EquipmentDetail == null)
                {
                    PeldevioDebug.Error(LOG_SCOPE, "_ParserCreateCharacterTable, _ItemID:" + _ItemID);
                    if (_ItemTemplate == null) { PeldevioDebug.Error(LOG_SCOPE, "_ParserCreateCharacterTable, _ItemTemplate == null"); }
                    if (_EquipmentDetail == null) { PeldevioDebug.Error(LOG_SCOPE, "_ParserCreateCharacterTable, _EquipmentDetail == null"); }
                    return;
                }

                // The template's numeric Type is cast straight to EItemType, so rows of any type
                // are stored, not only the five the setters use.
                EItemType _ItemType = (EItemType)_ItemTemplate.Type;
                string _sModelName = string.Empty;
                string _sTextureName = _EquipmentDetail.TextureName;
                string _sTextureName2 = _EquipmentDetail.TextureName2;
                string _sName = _EquipmentDetail.Name;

                if (m_EItemTypeDictionary.ContainsKey(_ItemType))
                {
                    // 現在型態存在
                    Dictionary<UInt16, PartData> _NextData = null;
                    if (!m_EItemTypeDictionary.TryGetValue(_ItemType, out _NextData))
                    {
                        PeldevioDebug.Error(LOG_SCOPE, "_ParserCreateCharacterTable, m_EItemTypeDictionary.TryGetValue() == false" + _ItemID);
                        continue;
                    }

                    // The next number is one past the current count, giving 1, 2, 3 per category
                    // in enumeration order; the third hair row gets key 3.
                    int _NextDataCountToNumber = _NextData.Count + 1;
                    PartData _PartData = new PartData();
                    _PartData.m_sModelName = _sModelName;
                    _PartData.m_sTextureName = _sTextureName;
                    _PartData.m_sTextureName2 = _sTextureName2;
                    _PartData.m_sName = _sName;
                    _PartData.m_ItemID = _ItemID;
                    _NextData.Add((UInt16)_NextDataCountToNumber, _PartData);

                    if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "_ParserCreateCharacterTable, _ItemType:" + _ItemType.ToString() + ", [" + _NextDataCountToNumber + "] , ModelName:" + _sModelName + ", _sTextureName:" + _sTextureName + ", _sTextureName2:" + _sTextureName2  + ", _sName:" + _sName); }
                    m_EItemTypeDictionary[_ItemType] = _NextData;
                }
                else
                {
                    // 現在型態不存在，需要新增型態
                    Dictionary<UInt16, PartData> _NextData = new Dictionary<UInt16, PartData>();

                    PartData _PartData = new PartData();
                    _PartData.m_sModelName = _sModelName;
                    _PartData.m_sTextureName = _sTextureName;
                    _PartData.m_sTextureName2 = _sTextureName2;
                    _PartData.m_sName = _sName;
                    _PartData.m_ItemID = _ItemID;
                    // A new category's first part is numbered 1.
                    _NextData.Add(1, _PartData);

                    if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "_ParserCreateCharacterTable, _ItemType:" + _ItemType.ToString() + ", [" + 1 + "] , ModelName:" + _sModelName + ", _sTextureName:" + _sTextureName + ", _sTextureName2:" + _sTextureName2 + ", _sName:" + _sName); }
                    m_EItemTypeDictionary.Add(_ItemType, _NextData);
                }
            }

            // All five categories the setters use must be present; if any is missing, the method
            // returns before the maximums and m_bInit are set.
            if (!m_EItemTypeDictionary.ContainsKey(EItemType.EIT_BODY)) { PeldevioDebug.Error(LOG_SCOPE, "m_EItemTypeDictionary.ContainsKey(EItemType.EIT_BODY) == false"); return; }
            if (!m_EItemTypeDictionary.ContainsKey(EItemType.EIT_FACE)) { PeldevioDebug.Error(LOG_SCOPE, "m_EItemTypeDictionary.ContainsKey(EItemType.EIT_FACE) == false"); return; }
            if (!m_EItemTypeDictionary.ContainsKey(EItemType.EIT_HAIR)) { PeldevioDebug.Error(LOG_SCOPE, "m_EItemTypeDictionary.ContainsKey(EItemType.EIT_HAIR) == false"); return; }
            if (!m_EItemTypeDictionary.ContainsKey(EItemType.EIT_WEAPON)) { PeldevioDebug.Error(LOG_SCOPE, "m_EItemTypeDictionary.ContainsKey(EItemType.EIT_WEAPON) == false"); return; }
            if (!m_EItemTypeDictionary.ContainsKey(EItemType.EIT_HEAD)) { PeldevioDebug.Error(LOG_SCOPE, "m_EItemTypeDictionary.ContainsKey(EItemType.EIT_HEAD) == false"); return; }

            // Each maximum is the part count, which equals the highest key because numbering has
            // no gaps.
            m_CharacterParameter.m_shBodyMax = (UInt16)m_EItemTypeDictionary[EItemType.EIT_BODY].Count;
            m_CharacterParameter.m_shFaceMax = (UInt16)m_EItemTypeDictionary[EItemType.EIT_FACE].Count;
            m_CharacterParameter.m_shHairMax = (UInt16)m_EItemTypeDictionary[EItemType.EIT_HAIR].Count;
            m_CharacterParameter.m_shWeaponMax = (UInt16)m_EItemTypeDictionary[EItemType.EIT_WEAPON].Count;
            m_CharacterParameter.m_shHelmetMax = (UInt16)m_EItemTypeDictionary[EItemType.EIT_HEAD].Count;
            // Set last, so it is true only once the maximums are filled in.
            m_bInit = true;
            if (m_ShowLog) { PeldevioDebug.Log(LOG_SCOPE, "m_shBodyMax:" + m_CharacterParameter.m_shBodyMax + ", m_shFaceMax:" + m_CharacterParameter.m_shFaceMax + ", m_shHairMax:" + m_CharacterParameter.m_shHairMax + ", m_shWeaponMax:" + m_CharacterParameter.m_shWeaponMax + ", m_shHelmetMax:" + m_CharacterParameter.m_shHelmetMax); }
        }
    }
}
