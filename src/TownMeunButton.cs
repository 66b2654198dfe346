/*
 * Lays out a row of three town-menu buttons from one menu name. Start turns off the UIButtonOffset
 * on each button. UpdateButton makes all three visible at x 0, 235 and 470 with their count badges
 * hidden. It then chooses sprite names and positions from the digit in the name, and hides any
 * button left without a name.
 */
using UnityEngine;
using System;

public class TownMeunButton : MonoBehaviour{
	public UIButton m_Button1;
	public UIButton m_Button2;
	public UIButton m_Button3;
	// Use this for initialization
	void Start () {
		DisableUIButtonOffset(m_Button1);
		DisableUIButtonOffset(m_Button2);
		DisableUIButtonOffset(m_Button3);
	}

	/// <summary>
	/// Does nothing for an unassigned button or for one without a UIButtonOffset.
	/// </summary>
	private void DisableUIButtonOffset(UIButton Btn)
	{
		if(null == Btn)
		{
			return;
		}
		UIButtonOffset ButtonOffset = Btn.GetComponent<UIButtonOffset>();
		if(null != ButtonOffset)
		{
			ButtonOffset.enabled = false;
		}
	}

	/// <summary>
	/// A positive count shows every child of the badge and writes the number into the first UILabel
	/// beneath it. Zero or a negative count hides all the children, so no "0" badge appears.
	/// </summary>
	private void SetCountLabel(GameObject Obj, int nCount)
	{
		if( nCount > 0 )
		{
			NGUITools.SetActiveChildren(Obj,true);
			UILabel Lab = Obj.GetComponentInChildren<UILabel>();
			if(null != Lab)
			{
				Lab.text = nCount.ToString();
			}
		}
		else
		{
			NGUITools.SetActiveChildren(Obj,false);
		}
	}

	/// <summary>
	/// Name must not be null. A name containing "Begin" or "End" hides the whole row and skips all
	/// layout.
	/// </summary>
	public void UpdateButton(string Name)
	{

		if(Name.Contains("Begin") || 
           Name.Contains("End"))
		{
            m_Button1.gameObject.SetActive(false);
            m_Button2.gameObject.SetActive(false);
            m_Button3.gameObject.SetActive(false);
			return;
		}
        m_Button1.gameObject.SetActive(true);
		m_Button2.gameObject.SetActive(true);
		m_Button3.gameObject.SetActive(true);
        
		string LeftName = string.Empty;
		string CenterName = string.Empty;
		string RightName = string.Empty;
		Vector3 left = new Vector3(0f, 0f, 0f);
		Vector3 center = new Vector3(235f, 0f, 0f);
		Vector3 right = new Vector3(470f, 0f, 0f);

		// Badges are hidden again on each call so a count from an earlier menu does not linger;
		// only the digit 5 branch turns them back on.
		Transform TransCountRootLeft = m_Button1.transform.FindChild("CountRoot");
		if(null != TransCountRootLeft)
		{
			NGUITools.SetActiveChildren(TransCountRootLeft.gameObject,false);
		}
        
		Transform TransCountRootCenter = m_Button2.transform.FindChild("CountRoot");
		if(null != TransCountRootCenter)
		{
			NGUITools.SetActiveChildren(TransCountRootCenter.gameObject,false);
		}

        Transform TransCountRootRight = m_Button3.transform.FindChild("CountRoot");
        if (null != TransCountRootRight)
		{
			NGUITools.SetActiveChildren(TransCountRootRight.gameObject,false);
		}

		// The digit checks are separate ifs, so when a name holds several digits, a later branch
		// overwrites what it sets and keeps the rest. With none of the digits, all three names
		// stay empty and every button ends up hidden.
		if(Name.Contains("1"))
		{
			LeftName = "Subject";
			CenterName = "CurrentEvent";
            RightName = "Funny";
		}
		if(Name.Contains("2"))
		{
			LeftName = "TeamWork";
            CenterName = "Pk";

            // With two buttons, left and centre move to 60 and 350. The right button keeps x 470
            // but is hidden, because RightName stays empty.
            left = new Vector3(60f, 0f, 0f);
            center = new Vector3(350f, 0f, 0f);
		}
		if(Name.Contains("3"))
		{
			LeftName = "Bag";
            CenterName = "Store";

            left = new Vector3(60f, 0f, 0f);
            center = new Vector3(350f, 0f, 0f);
		}
		if(Name.Contains("4"))
		{
			LeftName = "Scholarship";
            CenterName = "Achievement";
			RightName = "Rank";
		}
		if(Name.Contains("5"))
		{
			LeftName = "Friend";
            CenterName = "Mail";

            left = new Vector3(60f, 0f, 0f);
            center = new Vector3(350f, 0f, 0f);
			if(null != TransCountRootLeft)
			{
				if(null != Game.GetInstance())
				{
					SetCountLabel(TransCountRootLeft.gameObject,Game.GetInstance().GetGameClient().Society.WaitAgreedCount);
				}
			}

			if(null != TransCountRootCenter)
			{
				if(null != Game.GetInstance())
				{
					int nNum = 0;

					nNum = Game.GetInstance().GetGameClient().Mail.GetUnreadMailCount();
					// The centre badge adds unread mails and unread gifts; for example, 2 mails
					// and 1 gift show 3.
					nNum += Game.GetInstance().GetGameClient().Mail.GetUnreadGiftCount();

					SetCountLabel(TransCountRootCenter.gameObject,nNum);
				}
			}
		}
		if(Name.Contains("6"))
		{
			LeftName = "Options";
            // A lone Options button takes x 235, the default centre slot.
            left = new Vector3(235f, 0f, 0f);
		}
        m_Button1.transform.localPosition = left;
        m_Button2.transform.localPosition = center;
        m_Button3.transform.localPosition = right;

		// Only children whose name contains "NameSprite" get the sprite; an empty name hides the
		// button instead.
		if(LeftName != string.Empty)
		{
            UISprite[] Comps = m_Button1.GetComponentsInChildren<UISprite>();
            foreach (var item in Comps)
            {
                if (item.name.Contains("NameSprite"))
                {
                    item.spriteName = LeftName;
                }
            }
		}
		else
		{
            m_Button1.gameObject.SetActive(false);
		}
		
		if(CenterName!= string.Empty)
		{            
			UISprite[] Comps = m_Button2.GetComponentsInChildren<UISprite>();
			foreach(var item in Comps)
			{
				if(item.name.Contains("NameSprite"))
				{
					item.spriteName =CenterName;
				}
			}
		}
		else
		{
            m_Button2.gameObject.SetActive(false);
		}		
		
		if(RightName != string.Empty)
		{
            UISprite[] Comps = m_Button3.GetComponentsInChildren<UISprite>();
			foreach(var item in Comps)
			{
				if(item.name.Contains("NameSprite"))
				{
					item.spriteName = RightName;
				}
			}
		}
		else
		{
            m_Button3.gameObject.SetActive(false);
		}
    }
}
