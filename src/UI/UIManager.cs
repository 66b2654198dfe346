/*
 * Static helpers for NGUI widgets and GameObjects. Panels are hidden by moving them sideways
 * rather than deactivating them: ShowUIPanel writes the local x, and ToggleUIPanel and
 * IsUIPanelVisible read it back, with exactly 0 meaning shown. Sprite helpers load an atlas
 * through Resources, check that the sprite exists, and then assign it. SetButtonPic and
 * EnabledButton first find a button's background child and then pass it to SetSpritePic. Other
 * helpers read ids and indexes from a UICustomData component on an object or its parents, and the
 * main object and UI camera are found by name once and kept in static fields.
 */
using UnityEngine;
using Peldevio;

namespace UI
{
    public class UIManager: MonoBehaviour
    {
		//---- 常量 ---
        public const string m_InvalidSpriteName = "NONE";
        /// <summary>
        /// Two spellings of the background child's name. SetButtonPic and EnabledButton try this
        /// one first and fall back to the next.
        /// </summary>
        public const string m_ButtonBackGroundPicID = "Background";
		public const string m_ButtonBackGroundPicID2 = "BackGround";
		/// <summary>
		/// Returned by the custom-data lookups when no id is found. GetParentCustomDataIDAtAll
		/// compares against it, so a stored id of -1 cannot be told apart from a missing one.
		/// </summary>
		public const int m_nInvalidIndex = -1;
		private const string LOG_SCOP = "UIManager";
		/// <summary>
		/// Names passed to GameObject.Find by GetMainObject and GetUICamera.
		/// </summary>
		private static string m_sMainObjectName = "Main";
		private static string m_sUICameraName = "UICamera";
		//---- 变量 ------
		private static GameObject m_MainObject = null;
		/// <summary>
		/// Cached results of those lookups, filled on the first call that finds the object.
		/// </summary>
		private static GameObject m_UICamera = null;
		/// <summary>
		/// While false, the three trace logs in ShowUIPanel are skipped; nothing in this class sets
		/// it to true.
		/// </summary>
		private static bool m_ShowLog = false;
		
        /// <summary>
        /// 显示或不显示UI,起到显示隐藏面板作用
        /// </summary>
        public static void ShowUIPanel(GameObject UIGameObject, bool bShow) {
			if(true==m_ShowLog)
			{
			PeldevioDebug.Log(LOG_SCOP, "ShowUIPanel, UIGameObject:"+UIGameObject.name+", bShow:"+bShow);
			}
            if (null == UIGameObject) {
                PeldevioDebug.Error(LOG_SCOP, "ShowUIPanel: UIGameObject is null");
                return;
            }

			// Vector3 is a struct, so the position is copied, changed and written back. Only x is
			// replaced; y and z keep their values.
			Vector3 _TempTrans = UIGameObject.transform.localPosition;
			if(true==m_ShowLog)
			{
			PeldevioDebug.Log(LOG_SCOP, "ShowUIPanel, UIGameObject:"+UIGameObject.name+", _TempTrans:"+_TempTrans);
			}
			if(bShow)
			{		
				// Exactly 0 is the shown position that ToggleUIPanel and IsUIPanelVisible test
				// for.
				_TempTrans.x = 0f;
			}
			else
			{
				// Pushes the panel 10000 local units aside. For example (120, 50, 0) becomes
				// (10000, 50, 0); the old x of 120 is lost, so showing it again puts it at x = 0.
				_TempTrans.x = 10000f;
			}
			UIGameObject.transform.localPosition = _TempTrans;

			if(true==m_ShowLog)
			{
			PeldevioDebug.Log(LOG_SCOP, "ShowUIPanel, UIGameObject:"+UIGameObject.name+", _TempTrans:"+_TempTrans);
			}

        }

        /// <summary>
        ///切换UI显示与不显示状态
        /// </summary>
        public static void ToggleUIPanel(GameObject UIGameObject) {
            if (null == UIGameObject) {
                PeldevioDebug.Error(LOG_SCOP, "ToggleUIPanel: UIGameObject is null");
                return;
            }

            float x = UIGameObject.transform.localPosition.x;
            // A panel at x = 0 counts as shown and is hidden; any other x counts as hidden and is
            // shown. For example, x = 10000 gives bShow = true, and so does a panel sitting at x =
            // 30.
            bool bShow = !(0 == x);
            ShowUIPanel(UIGameObject, bShow);
        }
		
		public static bool IsUIPanelVisible(GameObject UIGameObject)
		{
			if (null == UIGameObject) {
                PeldevioDebug.Error(LOG_SCOP, "IsUIPanelVisible: UIGameObject is null");
                return false;
            }
			
            // Exact float comparison, so a panel at x = 0.5 is reported as hidden.
            if (0 == UIGameObject.transform.localPosition.x) 
			{
				return true;
			}
			return false;
		}
		
		 /// <summary>
        /// 显示或不显示UI,起到显示隐藏面板作用
        /// </summary>
        public static void ShowUIByAlpha(UIWidget WidgetObject, bool bShow) {
            if (null == WidgetObject) {
                PeldevioDebug.Error(LOG_SCOP, "ShowUIByAlpha: WidgetObject is null");
                return;
            }
			
			if(bShow)
			{
				WidgetObject.alpha = 255;
			}
			else
			{
				WidgetObject.alpha = 0;
			}
			
        }
		
		
		public static bool IsUIVisibleByAlpha(UIWidget WidgetObject)
		{
			if (null == WidgetObject) {
                PeldevioDebug.Error(LOG_SCOP, "IsUIVisibleByAlpha: WidgetObject is null");
                return false;
            }
            // Only an alpha of exactly 0 counts as hidden; any other value, including 255 from
            // ShowUIByAlpha, counts as visible.
            if (0 == WidgetObject.alpha) 
			{
				return false;
			}
			return true;
		}
		

        /// <summary>
        ///菜单面板是否有效
        /// </summary>
        public static bool IsUIActive(GameObject UIGameObject) {
            // A null object counts as inactive, and unlike most helpers here no error is logged.
            if (null == UIGameObject) {
                return false;
            }
            // activeSelf is the object's own flag, so this can return true while an inactive
            // parent keeps it hidden in the scene.
            return UIGameObject.activeSelf;            
        }

        /// <summary>
        ///切换到菜单面板
        /// </summary>
        public static void SetUIActive(GameObject UIGameObject, bool bActive) {
            // Null is ignored silently. The overloads below do the same for a panel or button
            // component by switching its GameObject.
            if (UIGameObject == null) {
                return;
            }
            UIGameObject.SetActive(bActive);
        }
		
        public static void SetUIActive(UIPanel UIGameObject, bool bActive) {
            if (UIGameObject == null) {
                return;
            }
			if(UIGameObject.gameObject == null)
			{
				return;
			}
            UIGameObject.gameObject.SetActive(bActive);
        }
		
	    public static void SetUIActive(UIButton UIGameObject, bool bActive) {
            if (UIGameObject == null) {
                return;
            }
			if(UIGameObject.gameObject == null)
			{
				return;
			}
            UIGameObject.gameObject.SetActive(bActive);
        }

        /// <summary>
        /// 设置图片
        /// </summary>
        public static bool SetSpritePic(UISprite Icon, string sAtlas, string sSprite) {
            if (null == Icon) {
                PeldevioDebug.Error(LOG_SCOP, "SetSpritePic: Icon is null");
                return false;
            }

            // Loads the atlas by resource path. A missing asset, or one that is not a UIAtlas,
            // leaves null through the as cast.
            UIAtlas _UIAtlas = Resources.Load(sAtlas, typeof(UIAtlas)) as UIAtlas;
            if (_UIAtlas == null) {
                PeldevioDebug.Error(LOG_SCOP, "SetSpritePic: _UIAtlas is null, sAtlas=" + sAtlas);
                return false;
            }
            // When the atlas has no sprite of that name, the atlas is still assigned, the sprite
            // name becomes the "NONE" marker, and false is returned.
            if (_UIAtlas.GetSprite(sSprite) == null)
            {
                PeldevioDebug.Error(LOG_SCOP, "SetSpritePic: sprite not found, sAtlas=" + sAtlas + ", sSprite=" + sSprite);
                Icon.atlas = _UIAtlas; //设置
                Icon.spriteName = m_InvalidSpriteName;
                return false;
            }

            Icon.atlas = _UIAtlas;
            Icon.spriteName = sSprite; 

            return true;
        }

        /// <summary>
        /// Uses the atlas already on Icon. Icon.atlas must be set beforehand, since it is read here
        /// without a check.
        /// </summary>
        public static bool SetSpritePic(UISprite Icon, string sSprite) {
            if (null == Icon) {
                PeldevioDebug.Error(LOG_SCOP, "SetSpritePic: Icon is null");
                return false;
            }

            if (Icon.atlas.GetSprite(sSprite) == null)
            {
                PeldevioDebug.Error(LOG_SCOP, "SetSpritePic: sprite not found, sAtlas=" + Icon.atlas.name +", sSprite=" + sSprite);
                Icon.spriteName = m_InvalidSpriteName;
                return false;
            }
            Icon.spriteName = sSprite;
            return true;
        }

        /// <summary>
        /// Runs the same load and lookup as SetSpritePic without changing any widget, so a caller
        /// can test a sprite before using it.
        /// </summary>
        public static bool CheckAtlasSprite(string sAtlas, string sSprite) {
            UIAtlas _UIAtlas = Resources.Load(sAtlas, typeof(UIAtlas)) as UIAtlas;
            if (_UIAtlas == null) {
                PeldevioDebug.Error(LOG_SCOP, "CheckAtlasSprite: _UIAtlas is null, sAtlas=" + sAtlas);
                return false;
            }
            if (_UIAtlas.GetSprite(sSprite) == null) {
                PeldevioDebug.Error(LOG_SCOP, "CheckAtlasSprite: sprite not found, sAtlas=" + sAtlas + ", sSprite=" + sSprite);
                return false;
            }
            return true;
        }

	    /// <summary>
        /// 设置按钮背景图片
        /// </summary>
        public static void SetButtonPic(GameObject Btn, string sSprite) {
            if (null == Btn) {
                PeldevioDebug.Error(LOG_SCOP, "SetButtonPic: Btn is null");
                return;
            }

            UISprite _BGPic = null;
            // Looks for a child by name; implicit bool conversion on a Unity object treats a
            // missing child as false.
            Transform _BGTrans = Btn.transform.FindChild(m_ButtonBackGroundPicID);
            if (_BGTrans) {
                _BGPic = _BGTrans.GetComponent<UISprite>();
            }
            // Falls back to the second spelling when the first child is missing or has no UISprite
            // on it.
            if (null == _BGPic) {
                _BGTrans = Btn.transform.FindChild(m_ButtonBackGroundPicID2);
                if (_BGTrans) {
                    _BGPic = _BGTrans.GetComponent<UISprite>();
                }
            }
            if (null == _BGPic) {
                PeldevioDebug.Error(LOG_SCOP, "SetButtonPic: _BGPic is null");
                return;
            }

            // The sprite comes from the background's current atlas, and the bool result is
            // ignored.
            SetSpritePic(_BGPic, sSprite);
        }

        public static void EnabledButton(GameObject Btn, bool bEnable) {
            if (null == Btn) {
                PeldevioDebug.Error(LOG_SCOP, "EnabledButton: Btn is null");
                return;
            }

            UISprite _BGPic = null;
            Transform _BGTrans = Btn.transform.FindChild(m_ButtonBackGroundPicID);
            if (_BGTrans) {
                _BGPic = _BGTrans.GetComponent<UISprite>();
            }
            if (null == _BGPic) {
                _BGTrans = Btn.transform.FindChild(m_ButtonBackGroundPicID2);
                if (_BGTrans) {
                    _BGPic = _BGTrans.GetComponent<UISprite>();
                }
            }
            if (null == _BGPic) {
                PeldevioDebug.Error(LOG_SCOP, "EnabledButton: _BGPic is null");
                return;
            }

            string sNewSprite = string.Empty;
            // Sprite names end in a one-letter state code that is replaced by N (enabled) or D
            // (disabled). For example, "btnOkN" with bEnable false gives "btnOkD". An empty name
            // leaves sNewSprite empty.
            int nLen = _BGPic.spriteName.Length;
            if (nLen > 0)
            {
                sNewSprite = _BGPic.spriteName.Substring(0, nLen - 1);
                if(bEnable)//如果状态是可用，那么就要用N
                {
                    sNewSprite += "N";
                }
				else//否则就用D
				{
                    sNewSprite += "D";
				}
            }

            // If the N/D variant is not in the atlas, the sprite becomes "NONE", but the collider
            // below is still switched.
            SetSpritePic(_BGPic, sNewSprite);

            BoxCollider _BtnColider = Btn.GetComponent<BoxCollider>();
            if (null == _BtnColider) {
                PeldevioDebug.Error(LOG_SCOP, "EnabledButton: _BtnColider is null");
                return;
            }
            // NGUI delivers touches to objects through their colliders, so a disabled collider
            // stops clicks on the button.
            _BtnColider.enabled = bEnable;
        }

        /// <summary>
        /// 偏移UI
        /// </summary>
        public static void OffsetMoveUI(GameObject CurrentObj, Vector3 OffsetPos) {
            if (null == CurrentObj) {
                return;
            }
            // The offset is added in the parent's local space. For example, (10, 0, 0) plus (5,
            // -2, 0) gives (15, -2, 0).
            Vector3 localPos = CurrentObj.transform.localPosition;
            localPos += OffsetPos;
            CurrentObj.transform.localPosition = localPos;
        }

        /// <summary>
        /// 设置UI的X坐标,Y轴坐标，Z轴坐标
        /// </summary>
        public static void SetUIPositionX(GameObject CurrentObj, float fPosX) {
            if (null == CurrentObj) {
                return;
            }
            // Each setter replaces only the named axes and keeps the rest of localPosition.
            Vector3 PosVec = CurrentObj.transform.localPosition;
            PosVec.x = fPosX;

            CurrentObj.transform.localPosition = PosVec;
        }

        public static void SetUIPositionY(GameObject CurrentObj, float fPosY) {
            if (null == CurrentObj) {
                return;
            }
            Vector3 PosVec = CurrentObj.transform.localPosition;
            PosVec.y = fPosY;
            CurrentObj.transform.localPosition = PosVec;
        }

        public static void SetUIPositionZ(GameObject CurrentObj, float fPosZ) {
            if (null == CurrentObj) {
                return;
            }
            Vector3 PosVec = CurrentObj.transform.localPosition;
            PosVec.z = fPosZ;
            CurrentObj.transform.localPosition = PosVec;
        }

        public static void SetUIPosition(GameObject CurrentObj, float fPosX, float fPosY) {
            if (null == CurrentObj) {
                return;
            }
            Vector3 PosVec = CurrentObj.transform.localPosition;
            PosVec.x = fPosX;
            PosVec.y = fPosY;
            CurrentObj.transform.localPosition = PosVec;
        }

        /// <summary>
        /// 设置UI的X轴大小和Y轴大小
        /// </summary>
        public static void SetUISizeX(GameObject CurrentObj, float fX) {
            if (null == CurrentObj) {
                return;
            }
            // These size helpers change localScale, not widget dimensions. Only the named axes
            // change, and z scale is kept.
            Vector3 SizeVec = CurrentObj.transform.localScale;
            SizeVec.x = fX;
            CurrentObj.transform.localScale = SizeVec;
        }

        public static void SetUISizeY(GameObject CurrentObj, float fY) {
            if (null == CurrentObj) {
                return;
            }
            Vector3 SizeVec = CurrentObj.transform.localScale;
            SizeVec.y = fY;
            CurrentObj.transform.localScale = SizeVec;
        }

        public static void SetUISize(GameObject CurrentObj, float fX, float fY) {
            if (null == CurrentObj) {
                return;
            }
            Vector3 SizeVec = CurrentObj.transform.localScale;
            SizeVec.x = fX;
            SizeVec.y = fY;
            CurrentObj.transform.localScale = SizeVec;
        }

        public static void SetColiderSizeX(BoxCollider CurrentObj, float fX) {
            if (null == CurrentObj) {
                return;
            }
            // BoxCollider.size is in the collider's local space; only the named axis is replaced.
            Vector3 SizeVec = CurrentObj.size;
            SizeVec.x = fX;
            CurrentObj.size = SizeVec;
        }

        public static void SetColiderSizeY(BoxCollider CurrentObj, float fY) {
            if (null == CurrentObj) {
                return;
            }
            Vector3 SizeVec = CurrentObj.size;
            SizeVec.y = fY;
            CurrentObj.size = SizeVec;
        }

        /// <summary>
        /// Reads the custom data id of the immediate parent only, returning -1 when there is no
        /// object, no parent or no UICustomData.
        /// </summary>
        public static int GetParentCustomDataID(GameObject Obj) {
            if (null == Obj) {
                PeldevioDebug.Error(LOG_SCOP, "GetParentCustomDataID: Obj is null");
                return m_nInvalidIndex;
            }
            if (null == Obj.transform.parent) {
                return m_nInvalidIndex;
            }
            GameObject _Obj = Obj.transform.parent.gameObject;
            if (null == _Obj) {
                return m_nInvalidIndex;
            }
            UICustomData _Custom = _Obj.GetComponent<UICustomData>();
            if (null == _Custom) {
                return m_nInvalidIndex;
            }
            return _Custom.GetID();
        }
		
		/// <summary>
		/// Searches two levels up. For example, a button under a row with no data, under an item
		/// with id 7, first gets -1 from the row and then reads 7 from the item.
		/// </summary>
		public static int GetParentCustomDataIDAtAll(GameObject Obj) {
			
			int nTemptID = GetParentCustomDataID(Obj);
			if(nTemptID!=m_nInvalidIndex)
			{
				return nTemptID;
			}
			
            // Reached when the parent has no UICustomData or its id is -1.
            if (null == Obj.transform.parent) {
                return m_nInvalidIndex;
            }
			
            GameObject _Obj = Obj.transform.parent.gameObject;
            if (null == _Obj) {
                return m_nInvalidIndex;
            }
			
            // Passing the parent here makes the lookup read the grandparent.
            return GetParentCustomDataID(_Obj);
        }

        /// <summary>
        /// Obj must not be null; unlike the parent lookups, this one and the accessors below do not
        /// check it.
        /// </summary>
        public static int GetCustomDataID(GameObject Obj) {
            UICustomData _Custom = Obj.GetComponent<UICustomData>();
            if (null == _Custom) {
                return m_nInvalidIndex;
            }
            return _Custom.GetID();
        }

        public static void SetCustomDataID(GameObject Obj, int nID) {
            UICustomData _Custom = Obj.GetComponent<UICustomData>();
            if (null == _Custom) {
                PeldevioDebug.Error(LOG_SCOP, "SetCustomDataID");
                return;
            }
            _Custom.SetID(nID);
        }

        /// <summary>
        /// m_Index is a separate field from the id returned by GetID.
        /// </summary>
        public static int GetCustomDataIndex(GameObject Obj) {
            UICustomData _Custom = Obj.GetComponent<UICustomData>();
            if (null == _Custom) {
                return m_nInvalidIndex;
            }

            return _Custom.m_Index;
        }

        /// <summary>
        /// Reads UICustomData on the object the current NGUI touch refers to. It returns 0 rather
        /// than -1 when the component is absent, so a stored id of 0 looks the same as a missing
        /// one.
        /// </summary>
        public static int GetCurrentTouchCustomDataID() {
            UICustomData _Custom = UICamera.currentTouch.current.GetComponent<UICustomData>();
            if (null == _Custom) {
                PeldevioDebug.Error(LOG_SCOP, "GetCurrentTouchCustomDataID");
                return 0;
            }

            return _Custom.GetID();
        }
		
		public static int GetCurrentTouchCustomDataIndex() {
            UICustomData _Custom = UICamera.currentTouch.current.GetComponent<UICustomData>();
            if (null == _Custom) {
                PeldevioDebug.Error(LOG_SCOP, "GetCurrentTouchCustomDataIndex");
                return 0;
            }

            return _Custom.m_Index;
        }

        /// <summary>
        /// Although the parameter is called nID, it is written to m_Index; a missing component is
        /// ignored silently.
        /// </summary>
        public static void SetCustomDataIndex(GameObject Obj, int nID) {
            UICustomData _Custom = Obj.GetComponent<UICustomData>();
            if (null == _Custom) {
                return;
            }
            _Custom.m_Index = nID;
        }

        /// <summary>
        /// Returns false both when the component is missing and when its flag is off.
        /// </summary>
        public static bool GetCustomDataIsUseParentEventID(GameObject Obj) {
            UICustomData _Custom = Obj.GetComponent<UICustomData>();
            if (null == _Custom) {
                return false;
            }
            return _Custom.m_IsUseParentEventID;
        }

        public static UICustomData GetCustomData(GameObject Obj) {
            UICustomData _Custom = Obj.GetComponent<UICustomData>();
            if (null == _Custom) {
                return null;
            }
            return _Custom;
        }

        /// <summary>
        /// Only the presence of an EnableLongPress component is tested; none of its fields are
        /// read.
        /// </summary>
        public static bool IsEnableLongPress(GameObject Obj) {
            if (Obj == null) {
                return false;
            }
            EnableLongPress _Script = Obj.GetComponent<EnableLongPress>();
            if (_Script == null) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unity's overloaded null check treats a destroyed object as null, so after the cached
        /// object is destroyed the next call searches again. GameObject.Find only returns active
        /// objects.
        /// </summary>
        public static GameObject GetMainObject() {
            if (m_MainObject != null) {
                return m_MainObject;
            }
            m_MainObject = GameObject.Find(m_sMainObjectName);

            if (m_MainObject == null) {
                PeldevioDebug.Error(LOG_SCOP, "GetMainObject: m_MainObject = null");
                return null;
            }
            return m_MainObject;
        }

        /// <summary>
        /// Same lazy lookup and caching as GetMainObject, for the UI camera.
        /// </summary>
        public static GameObject GetUICamera() {
            if (m_UICamera != null) {
                return m_UICamera;
            }
            m_UICamera = GameObject.Find(m_sUICameraName);

            if (m_UICamera == null) {
                PeldevioDebug.Error(LOG_SCOP, "GetUICamera: m_UICamera = null");
                return null;
            }
            return m_UICamera;
        }

        /// <summary>
        /// printedSize is the rendered text size in the label's local units; a null label gives 0.
        /// </summary>
        public static float CalcStringWidth(UILabel LabelObj) {
            float fWidth = 0.0f;
            if (LabelObj == null) {
                PeldevioDebug.Error(LOG_SCOP, "CalcStringWidth: LabelObj = null");
                return fWidth;
            }

            fWidth = LabelObj.printedSize.x;
            return fWidth;
        }

        public static float CalcStringHeight(UILabel LabelObj) {
            float fHeight = 0.0f;
            if (LabelObj == null) {
                PeldevioDebug.Error(LOG_SCOP, "CalcStringHeight: LabelObj = null");
                return fHeight;
            }

            fHeight = LabelObj.printedSize.y;
            return fHeight;
        }

	    // Use this for initialization
	    void Start () {
	    
	    }
	
	    // Update is called once per frame
	    void Update () {
	    
	    }
    }
}
