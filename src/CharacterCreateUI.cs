/*
 * Drives the character creation screen as a MonoBehaviour. Start initialises CharacterCreateSystem
 * and subscribes the name and button handlers. Each Update opens the 2D panel and looks up the
 * anchors and labels, then builds the preview avatar once the avatar system is ready. The element
 * buttons step the body, face, hair, helmet and weapon indices held in the shared
 * CharacterCreateSystem and copy the resulting names into their labels. Confirm checks the
 * nickname and sends the selected item IDs to the game client. OnDestroy closes the opened UI and
 * removes every handler added in Register.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using EntityLibrary;
using Peldevio;
using CharacterCreate;


public class CharacterCreateUI : MonoBehaviour
{
	private const string LOG_SCOPE = "CharacterCreateUI";
	
	/// <summary>
	/// These are closed in OnDestroy, and Start destroys them if they are already set. Of these
	/// three, only the 2D panel is opened by InitUI.
	/// </summary>
	private GameObject m_CharacterCreate2DUIGameObject;
	private GameObject m_CharacterCreate3DUIGameObject;
	private GameObject m_LogoUIGameObject;
	/// <summary>
	/// Found by name in InitUI. The preview avatar lives on this object as an AvatarManage
	/// component.
	/// </summary>
	private GameObject m_PlayerAnchorObject;
	private GameObject m_PlayerPosAnchorObject;
	/// <summary>
	/// Null until Update builds the avatar. Once it is set, the avatar-building block in Update no
	/// longer runs.
	/// </summary>
	private AvatarManage m_PlayerAvatarManage;
	
	
	/// <summary>
	/// Each label is found by its hierarchy path in InitUI, and the element buttons write the
	/// current element name into it.
	/// </summary>
	private UILabel m_AttireValueLabel;
	private UILabel m_FaceValueLabel;
	private UILabel m_HairValueLabel;
	private UILabel m_HelmetValueLabel;
	private UILabel m_WeaponValueLabel;
	private UISprite m_BackgroundSlicedSprite;
	private UILabel m_NameLabel;
	
	/// <summary>
	/// Holds the nickname, the element indices and the avatar, and every handler in this class
	/// shares it.
	/// </summary>
	CharacterCreateSystem m_CharacterCreateSystem = new CharacterCreateSystem();
	  
	/// <summary>
	/// Off by default. When set, each lifecycle method and handler logs its name under LOG_SCOPE.
	/// </summary>
	bool m_ShowLog = false;
	/// <summary>
	/// Starts true, so InitUILabel runs on every Update. InitUILabel clears the flag only after it
	/// has filled the labels with element names.
	/// </summary>
	private bool m_bInitUILabelRequest = true;
	/// <summary>
	/// Set once in Update, after the avatar has been built and handed to the creation system.
	/// </summary>
	private bool m_bCreateAvatarOK = false;

	/// <summary>
	/// Unity's bool test on a GameObject is false both for null and for destroyed objects, so only
	/// UI that is still alive gets closed. UnRegister then detaches the handlers so that the event
	/// manager stops calling into this component.
	/// </summary>
	public void OnDestroy()
	{
		if(m_ShowLog)
			PeldevioDebug.Log(LOG_SCOPE , "OnDestroy");
		
		if(m_CharacterCreate2DUIGameObject)
		{
			Game.CloseUI(m_CharacterCreate2DUIGameObject);
		}
		if(m_CharacterCreate3DUIGameObject)
		{
			Game.Close3DUI(m_CharacterCreate3DUIGameObject);
		}
		if(m_LogoUIGameObject)
		{
			Game.CloseUI(m_LogoUIGameObject);
		}
		UnRegister();
	}
	
	//======================================================================
	public void Register()
	{
        // Each key subscribed here has a matching removal with the same key in UnRegister. When
        // adding or renaming a button, keep both lists in step, or a handler stays attached after
        // this component is destroyed.
        UIEventManager.OnTextEvent.GetEvent("Name.NameInput").OnEvent += OnInputName;
        UIEventManager.OnClickEvent.GetEvent("CharacterCreate2DUIPanel.BackButton").OnEvent += OnBackButton;
        UIEventManager.OnClickEvent.GetEvent("MenuPanel.ConfirmButton").OnEvent += OnConfirmButton;
        UIEventManager.OnClickEvent.GetEvent("MenuPanel.RandomButton").OnEvent += OnRandomButton;
        UIEventManager.OnClickEvent.GetEvent("Attire.LeftButton").OnEvent += OnAttireLeftButton;
        UIEventManager.OnClickEvent.GetEvent("Attire.RightButton").OnEvent += OnAttireRightButton;
        UIEventManager.OnClickEvent.GetEvent("Face.LeftButton").OnEvent += OnFaceLeftButton;
        UIEventManager.OnClickEvent.GetEvent("Face.RightButton").OnEvent += OnFaceRightButton;
        UIEventManager.OnClickEvent.GetEvent("Hair.LeftButton").OnEvent += OnHairLeftButton;
        UIEventManager.OnClickEvent.GetEvent("Hair.RightButton").OnEvent += OnHairRightButton;
        UIEventManager.OnClickEvent.GetEvent("Weapon.LeftButton").OnEvent += OnWeaponLeftButton;
        UIEventManager.OnClickEvent.GetEvent("Weapon.RightButton").OnEvent += OnWeaponRightButton;
        UIEventManager.OnClickEvent.GetEvent("Helmet.RightButton").OnEvent += OnHelmetRightButton;
        UIEventManager.OnClickEvent.GetEvent("Helmet.LeftButton").OnEvent += OnHelmetLeftButton;
		UIEventManager.OnClickEvent.GetEvent("RotationPanel.LeftButton").OnEvent += OnRotationPanelLeftButton;
		UIEventManager.OnClickEvent.GetEvent("RotationPanel.RightButton").OnEvent += OnRotationPanelRightButton;
   	}

	//======================================================================
	public void UnRegister()
	{
        // Mirrors Register key for key. It is called from OnDestroy.
        UIEventManager.OnTextEvent.GetEvent("Name.NameInput").OnEvent -= OnInputName;
        UIEventManager.OnClickEvent.GetEvent("CharacterCreate2DUIPanel.BackButton").OnEvent -= OnBackButton;
        UIEventManager.OnClickEvent.GetEvent("MenuPanel.ConfirmButton").OnEvent -= OnConfirmButton;
        UIEventManager.OnClickEvent.GetEvent("MenuPanel.RandomButton").OnEvent -= OnRandomButton;
        UIEventManager.OnClickEvent.GetEvent("Attire.LeftButton").OnEvent -= OnAttireLeftButton;
        UIEventManager.OnClickEvent.GetEvent("Attire.RightButton").OnEvent -= OnAttireRightButton;
        UIEventManager.OnClickEvent.GetEvent("Face.LeftButton").OnEvent -= OnFaceLeftButton;
        UIEventManager.OnClickEvent.GetEvent("Face.RightButton").OnEvent -= OnFaceRightButton;
        UIEventManager.OnClickEvent.GetEvent("Hair.LeftButton").OnEvent -= OnHairLeftButton;
        UIEventManager.OnClickEvent.GetEvent("Hair.RightButton").OnEvent -= OnHairRightButton;
        UIEventManager.OnClickEvent.GetEvent("Weapon.LeftButton").OnEvent -= OnWeaponLeftButton;
        UIEventManager.OnClickEvent.GetEvent("Weapon.RightButton").OnEvent -= OnWeaponRightButton;
        UIEventManager.OnClickEvent.GetEvent("Helmet.RightButton").OnEvent -= OnHelmetRightButton;
        UIEventManager.OnClickEvent.GetEvent("Helmet.LeftButton").OnEvent -= OnHelmetLeftButton;
		UIEventManager.OnClickEvent.GetEvent("RotationPanel.LeftButton").OnEvent -= OnRotationPanelLeftButton;
		UIEventManager.OnClickEvent.GetEvent("RotationPanel.RightButton").OnEvent -= OnRotationPanelRightButton;
	}
	
	//======================================================================	
	public void Update () 
	{
		// InitUI runs first on each frame, so the labels it finds are in place before InitUILabel
		// writes to them.
		InitUI();
		// The avatar is built later in this method. In the frame where it appears, InitUILabel has
		// already run with m_bCreateAvatarOK false and only blanked the labels. For example, if
		// the avatar is built in frame N, the labels get element names in frame N+1.
		if(m_bInitUILabelRequest)
			InitUILabel();
		
		// Waits for three things: the player anchor has been found, no avatar exists yet, and
		// AvatarManage reports it is ready. After m_PlayerAvatarManage is assigned, this block
		// never runs again.
		if(m_PlayerAnchorObject!=null && 
			m_PlayerAvatarManage==null &&
		   	AvatarManage.GetReadyToUse())
		{			
			//首次生成		
			if(m_PlayerAnchorObject.GetComponent("AvatarManage")==null)
			{
				// An AvatarManage already on the anchor is reused rather than a second one being
				// added.
				m_PlayerAnchorObject.AddComponent<AvatarManage>();
			}
			m_PlayerAvatarManage = m_PlayerAnchorObject.GetComponent<AvatarManage>();            
			//ChangeAvatar
			Dictionary<ElementCategoryKey , string> elementsList = new Dictionary<ElementCategoryKey,string>();
			// The preview starts from these fixed element identifiers. They are not read from the
			// indices held in CharacterCreateSystem.
			elementsList.Add(ElementCategoryKey.ECK_FACE, "HM01_FA01T01");
            elementsList.Add(ElementCategoryKey.ECK_BODY, "HM01_BY01T01");
            elementsList.Add(ElementCategoryKey.ECK_HAIR, "HM01_HA01T01");
            elementsList.Add(ElementCategoryKey.ECK_AT01, "HM01_AT0101T01"); 
            m_PlayerAvatarManage.ChangeAvatar("HM01" , elementsList);
            m_PlayerAvatarManage.PlayAnimation("SWORD_ALERT" , true);

			// Gives the creation system the avatar it works on.
			m_CharacterCreateSystem.SetAvatarManage( m_PlayerAvatarManage );

			// Marks the avatar as built, which lets InitUILabel set the starting indices on a
			// later frame.
			m_bCreateAvatarOK = true;
			
		}		
	}

    public void OnGUI()
    {
  
    }
    //======================================================================
	public void OnInputName(string str)
	{
		if(m_ShowLog)
			PeldevioDebug.Log(LOG_SCOPE , "OnInputName");
		
		// A name containing any filtered string is replaced by an empty string, and that empty
		// string is still stored and shown. A message box explains why, and OnConfirmButton will
		// then refuse the empty name.
		if (FilteringSystem.IsFilteringString(str))
		{
     		str = string.Empty;
			CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING,MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,StringTranslator.GetText("CHARACTER_NAME_LENGTH_TITLE"),StringTranslator.GetText("FILTERING"));	
		}
        m_CharacterCreateSystem.NickName = str;
        m_NameLabel.text = str; 
	}
	//======================================================================
	public void OnBackButton()
	{
		if(m_ShowLog)
			PeldevioDebug.Log(LOG_SCOPE , "OnBackButton");		
		
        // Resets both request flags on the login stage before logging out, reconnecting to the
        // gateway and switching to that stage.
        LoginStage.GetStage().m_bAotoLoginRequestion = false;
        LoginStage.GetStage().m_bSendLoginRequestion = false;
        
        LoginStage.LogoutAlviRo();
		//先shutdown (maybe异常走MENU) ，再链接 避免发生连洗包链接错误的问题
        Game.Address gatewayAddress = Game.GetInstance().GetGatewayAddress();
        Game.GetInstance().GetGameClient().Reconnect(gatewayAddress.IP, gatewayAddress.Port);
        
		Game.GetInstance().ChangeStage( LoginStage.GetStage() );    
	}
	
    //======================================================================
	public void OnConfirmButton()
	{
		if(m_ShowLog)
			PeldevioDebug.Log(LOG_SCOPE , "OnConfirmButton");
		// 检查暱稱長度
		if (m_CharacterCreateSystem.GetCharacterParameter().m_sNickName.Length < 1)
		{
			CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING,MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,StringTranslator.GetText("CHARACTER_NAME_LENGTH_TITLE"),StringTranslator.GetText("CHARACTER_NAME_EMPTY"));	
			return;
		}
		// 檢查暱稱字串長度，超過上限就返回
		if(m_CharacterCreateSystem.GetCharacterParameter().m_sNickName.Length > 6)
		{
			// Length counts UTF-16 characters. For example, "abcdefg" has length 7 and is refused
			// here, while a six-character name passes. On refusal only a message box is queued,
			// and no request is sent.
			CommonUIManager.GetInstance().AddMessageBoxQueue(MsgBoxUI.EFunctionType.EFT_NOTHING,MsgBoxUI.EMsgBoxStyle.EMBS_OK_CANCEL,StringTranslator.GetText("CHARACTER_NAME_LENGTH_TITLE"),StringTranslator.GetText("CHARACTER_NAME_LONG"));	
			return;
		}	
		
		// The wait UI is shown before the request goes out, and this method does not hide it
		// again.
		if (CommonUIManager.GetInstance().GetWaitUI()!=null)
			CommonUIManager.GetInstance().GetWaitUI().ShowUI();			
		
		// The character parameters hold per-category indices, and GetItemID turns each index into
		// the item ID that the request carries.
		string sNickName = m_CharacterCreateSystem.GetCharacterParameter().m_sNickName;
		ushort shHair  = m_CharacterCreateSystem.GetCharacterParameter().m_shHair;
		ushort shHelmet= m_CharacterCreateSystem.GetCharacterParameter().m_shHelmet;
		ushort shFace  = m_CharacterCreateSystem.GetCharacterParameter().m_shFace;
		ushort shWeapon= m_CharacterCreateSystem.GetCharacterParameter().m_shWeapon;
		ushort shBody  = m_CharacterCreateSystem.GetCharacterParameter().m_shBody;

		ushort shHairID   = m_CharacterCreateSystem.GetItemID(EItemType.EIT_HAIR,shHair);
		ushort shHelmetID = m_CharacterCreateSystem.GetItemID(EItemType.EIT_HEAD,shHelmet);
		ushort shFaceID   = m_CharacterCreateSystem.GetItemID(EItemType.EIT_FACE,shFace);
		ushort shWeaponID = m_CharacterCreateSystem.GetItemID(EItemType.EIT_WEAPON,shWeapon);
		ushort shBodyID   = m_CharacterCreateSystem.GetItemID(EItemType.EIT_BODY,shBody);

		if(m_ShowLog)
			PeldevioDebug.Log(LOG_SCOPE , "OnConfirmButton, _Name:"+sNickName+", _Hair:"+shHairID+", _Face:"+shFaceID+", _Head:"+shHelmetID+", _Body:"+shBodyID+", _Weapon:"+shWeaponID);

		// The arguments go in the order hair, face, helmet, body, weapon, which differs from the
		// order the values are read above. Keep that order matching the CreateCharacter
		// parameters.
		Game.GetInstance().GetGameClient().CreateCharacter(sNickName,
		                                                   shHairID,
		                                                   shFaceID,
		                                                   shHelmetID,
		                                                   shBodyID,
		                                                   shWeaponID);
	}

	//======================================================================
	public void OnRandomButton()
	{
		if(m_ShowLog)
			PeldevioDebug.Log(LOG_SCOPE , "OnRandomButton");
		
		// An empty result leaves the current name unchanged. Otherwise the label and the creation
		// system are updated together.
		string strName = m_CharacterCreateSystem.GetRandomName();
		if(!strName.Equals(string.Empty))
		{
			m_NameLabel.text = strName;
			m_CharacterCreateSystem.NickName = strName;
		}
		
		//////////////////////////////////////////////////////////////////////////
		////暫時隱藏圖執時沒有找到顯示相應二維圖示的位置
		bool bShowRandomPicture = false;
		if(bShowRandomPicture)
		{
			m_CharacterCreateSystem.RandomValue();
			
			m_AttireValueLabel.text = m_CharacterCreateSystem.Body.ToString();
			m_FaceValueLabel.text   = m_CharacterCreateSystem.Face.ToString();
			m_HairValueLabel.text   = m_CharacterCreateSystem.Hair.ToString();
			m_WeaponValueLabel.text = m_CharacterCreateSystem.Weapon.ToString();
		    m_HelmetValueLabel.text = m_CharacterCreateSystem.Helmet.ToString();
		}
	}
	//======================================================================
	public void OnAttireLeftButton()
	{
		if(m_ShowLog)
			PeldevioDebug.Log(LOG_SCOPE , "OnAttireLeftButton");
		
		// Steps the body index down, then reads GetBodyName after the change so the label shows
		// the name for the new index. Every element button below follows the same
		// step-then-refresh pattern.
		m_CharacterCreateSystem.Body--;
		
		m_AttireValueLabel.text = m_CharacterCreateSystem.GetBodyName.ToString();
	}
	//======================================================================
    public void OnAttireRightButton()
    {
        if (m_ShowLog)
            PeldevioDebug.Log(LOG_SCOPE, "OnAttireRightButton");

		// Steps the body index up. The label refresh reads the name for the new index.
		m_CharacterCreateSystem.Body++;
		m_AttireValueLabel.text = m_CharacterCreateSystem.GetBodyName.ToString();
	}
	//======================================================================
	public void OnFaceLeftButton()
	{
        if (m_ShowLog)
            PeldevioDebug.Log(LOG_SCOPE, "OnFaceLeftButton");

		m_CharacterCreateSystem.Face--;
		m_FaceValueLabel.text = m_CharacterCreateSystem.GetFaceName.ToString();
	}
	//======================================================================
	public void OnFaceRightButton()
	{
		if(m_ShowLog)
			PeldevioDebug.Log(LOG_SCOPE , "OnFaceRightButton");
		
		m_CharacterCreateSystem.Face++;
		m_FaceValueLabel.text = m_CharacterCreateSystem.GetFaceName.ToString();
	}
	//======================================================================
	public void OnHairLeftButton()
	{
		if(m_ShowLog)
			PeldevioDebug.Log(LOG_SCOPE , "OnHairLeftButton");
		
		m_CharacterCreateSystem.Hair--;
		m_HairValueLabel.text = m_CharacterCreateSystem.GetHairName.ToString();
	}
	//======================================================================
	public void OnHairRightButton()
	{
		if(m_ShowLog)
			PeldevioDebug.Log(LOG_SCOPE , "OnHairRightButton");
		
		m_CharacterCreateSystem.Hair++;
		m_HairValueLabel.text = m_CharacterCreateSystem.GetHairName.ToString();
	}
	//======================================================================
	public void OnWeaponLeftButton()
	{
		if(m_ShowLog)
			PeldevioDebug.Log(LOG_SCOPE , "OnWeaponLeftButton");
		
		m_CharacterCreateSystem.Weapon--;
		m_WeaponValueLabel.text = m_CharacterCreateSystem.GetWeaponName.ToString();
	}
	//======================================================================
	public void OnWeaponRightButton()
	{
		if(m_ShowLog)
			PeldevioDebug.Log(LOG_SCOPE , "OnWeaponRightButton");
		
		m_CharacterCreateSystem.Weapon++;
		m_WeaponValueLabel.text = m_CharacterCreateSystem.GetWeaponName.ToString();				
	}

	//======================================================================
	public void OnHelmetLeftButton()
	{
		if(m_ShowLog)
			PeldevioDebug.Log(LOG_SCOPE , "OnHelmetLeftButton");
		
		m_CharacterCreateSystem.Helmet--;
		m_HelmetValueLabel.text = m_CharacterCreateSystem.GetHelmetName.ToString();
	}
	//======================================================================
    public void OnHelmetRightButton()
    {
        if (m_ShowLog)
            PeldevioDebug.Log(LOG_SCOPE, "OnHelmetRghtButton");
		
		m_CharacterCreateSystem.Helmet++;
		m_HelmetValueLabel.text = m_CharacterCreateSystem.GetHelmetName.ToString();
	}
	//======================================================================
	public void OnRotationPanelLeftButton()
	{
		if(m_ShowLog)
			PeldevioDebug.Log(LOG_SCOPE , "OnRotationPanelLeftButton");		
		
		// Left and right pass the same step of 15 with opposite signs.
		m_CharacterCreateSystem.Rotation( 15 );
	}
	//======================================================================
	public void OnRotationPanelRightButton()
	{
		if(m_ShowLog)
			PeldevioDebug.Log(LOG_SCOPE , "OnRotationPanelRightButton");		
		
		m_CharacterCreateSystem.Rotation( -15 );
	}

	//======================================================================
	private void Awake() 
	{
		if(m_ShowLog)
			PeldevioDebug.Log(LOG_SCOPE , "Awake");		
	}
	//======================================================================
	private void Start()
	{
		if(m_ShowLog)
			PeldevioDebug.Log(LOG_SCOPE , "Start");		
		
		// Destroys any UI objects already held in the fields. Unity's null check treats a
		// destroyed object as null, so InitUI opens the 2D panel again on the next Update.
		if(m_LogoUIGameObject)
		{
			Destroy(m_LogoUIGameObject);
		}
		if(m_CharacterCreate2DUIGameObject)
		{
			Destroy(m_CharacterCreate2DUIGameObject);
		}
		if(m_CharacterCreate3DUIGameObject)
		{
			Destroy(m_CharacterCreate3DUIGameObject);
		}
		
		// The creation system is initialised before Register, so it is set up before any handler
		// is attached.
		m_CharacterCreateSystem.OnInit();
		
		Register();
	}
	
	//======================================================================
	private void InitUI()
	{
		// While a level is loading, nothing is opened or looked up, and the next Update tries
		// again.
		if(Application.isLoadingLevel)
			return;
		
		//=====================================================
		//第一次创建界面，有点淡入淡出的感觉，看着更舒服。
		bool bFadeInLogo = false;
		if(bFadeInLogo)
		{
			if(m_CharacterCreate2DUIGameObject==null)
			{
				m_CharacterCreate2DUIGameObject = Game.OpenUI("CharacterCreate2DUIPrefab" , false);
			}
			if(m_LogoUIGameObject==null)
			{
				m_LogoUIGameObject = Game.OpenUI("LogoUIPrefab" , true);
				
				UISprite[] uiSprite = m_LogoUIGameObject.GetComponentsInChildren<UISprite>();
				for(int i=0 ; i<uiSprite.Length ; ++i)
		        {
		            if ((uiSprite[i].name.Contains("BackgroundSlicedSprite")))
		            {
		                m_BackgroundSlicedSprite = uiSprite[i];
		            }				
		        }
			}	
			
			if(m_BackgroundSlicedSprite && m_LogoUIGameObject && m_LogoUIGameObject.activeSelf)
	        {
	            if (m_BackgroundSlicedSprite.alpha < 1.0f)
	            {

	                if (!m_CharacterCreate2DUIGameObject.activeSelf)
	                {
	                    float fAlpha = m_BackgroundSlicedSprite.alpha;
	                    fAlpha += 0.005f;
	                    m_BackgroundSlicedSprite.alpha = fAlpha;
	                }
	                else if (m_BackgroundSlicedSprite.alpha > 0)
	                {
	                    float fAlpha = m_BackgroundSlicedSprite.alpha;
	                    fAlpha -= 0.01f;
	                    m_BackgroundSlicedSprite.alpha = fAlpha;
	                }
	                else
	                {
	                    NGUITools.SetActive(m_LogoUIGameObject, false);
	                }
	            }
	            else if (!m_CharacterCreate2DUIGameObject.activeSelf)
	            {
					NGUITools.SetActive(m_CharacterCreate2DUIGameObject, true);
					m_CharacterCreate3DUIGameObject.SetActive(true);

	                float fAlpha = m_BackgroundSlicedSprite.alpha;
	                fAlpha -= 0.005f;
	                m_BackgroundSlicedSprite.alpha = fAlpha; 
	            }
	        }	
			
			if (m_BackgroundSlicedSprite.alpha >= 0f)
				return;
		}
		//直接创建界面
		else
		{
			if(m_CharacterCreate2DUIGameObject==null)
			{
				// Opened once, after which the field is non-null and later frames skip this.
				m_CharacterCreate2DUIGameObject = Game.OpenUI("CharacterCreate2DUIPrefab" , true);
			}
		}
		//=====================================================
		
		if (m_PlayerAnchorObject == null)
        {
			//PlayerAnchorObject
            m_PlayerAnchorObject = GameObject.Find("PlayerAnchor");
        }

        // Like the player anchor above, each lookup below runs only while its field is null.
        // GameObject.Find returns only active objects, so the search repeats every frame until the
        // object exists and then stops.
        if (m_PlayerPosAnchorObject == null)
        {
			//放置玩家的位置
            m_PlayerPosAnchorObject = GameObject.Find("PlayerPosAnchor");
        }

        if (m_NameLabel == null)
        {
            // A missing label object leaves the field null, to be retried on the next frame.
            GameObject uiLabelObject = GameObject.Find("NameInput/Label");
            if (uiLabelObject)
            {
                m_NameLabel = uiLabelObject.GetComponent<UILabel>();
            }
        }
		
		if(m_AttireValueLabel == null)
		{
			GameObject lableAttire = GameObject.Find("Attire/Value");
            if (lableAttire)
            	m_AttireValueLabel = lableAttire.GetComponent<UILabel>();
		}
		
		if(m_FaceValueLabel == null)
		{
			GameObject lableAttire = GameObject.Find("Face/Value");
            if (lableAttire)
            	m_FaceValueLabel = lableAttire.GetComponent<UILabel>();
		}
		
		if(m_HairValueLabel == null)
		{
			GameObject lableAttire = GameObject.Find("Hair/Value");
            if (lableAttire)
            	m_HairValueLabel = lableAttire.GetComponent<UILabel>();
		}
		
		if(m_HelmetValueLabel == null)
		{
			GameObject lableAttire = GameObject.Find("Helmet/Value");
            if (lableAttire)
            	m_HelmetValueLabel = lableAttire.GetComponent<UILabel>();
		}		
		
		if(m_WeaponValueLabel == null)
		{		
			GameObject lableAttire = GameObject.Find("Weapon/Value");
			if (lableAttire)
           		m_WeaponValueLabel = lableAttire.GetComponent<UILabel>();
		}
	}	
	
	//======================================================================
	private void InitUILabel()
	{
		// Blanks all six labels on every call until the avatar exists.
		m_NameLabel.text       = string.Empty;		
		m_AttireValueLabel.text= string.Empty;
		m_FaceValueLabel.text  = string.Empty;
		m_HairValueLabel.text  = string.Empty;
		m_HelmetValueLabel.text= string.Empty;
		m_WeaponValueLabel.text= string.Empty;
		
		if(m_bCreateAvatarOK)
		{
			// Once the avatar is built, this resets every element index to 1 and shows the
			// matching names. It then clears the request flag so that this block runs only once.
			m_CharacterCreateSystem.Body = 1;
			m_CharacterCreateSystem.Face = 1;
			m_CharacterCreateSystem.Hair = 1;
			m_CharacterCreateSystem.Helmet = 1;
			m_CharacterCreateSystem.Weapon = 1;	
			
			m_AttireValueLabel.text  = m_CharacterCreateSystem.GetBodyName.ToString();
			m_FaceValueLabel.text    = m_CharacterCreateSystem.GetFaceName.ToString();
			m_HairValueLabel.text    = m_CharacterCreateSystem.GetHairName.ToString();
			m_HelmetValueLabel.text  = m_CharacterCreateSystem.GetHelmetName.ToString();
			m_WeaponValueLabel.text  = m_CharacterCreateSystem.GetWeaponName.ToString();			
		
			m_bInitUILabelRequest = false;
		}
	}
}
