/*
 * Plays a splash sequence over child UITextures numbered 1 to nMax. Each image fades in over 1.5
 * seconds and fades out, then the next one fades in. The last image waits for any key, fades out,
 * and sets bFinish. bFinish is also set at once if no matching texture exists.
 */
using UnityEngine;
using System;

public class TweenStartImage : MonoBehaviour
{
	public bool		bFinish;
	TweenAlpha		CurTweenAlpha;
	int				nCur = 1;
	public int		nMax = 2;

    void Start()
    {
		UITexture NowSprite = GetCurSprit();
		if(null == NowSprite)
		{
			bFinish = true;
			return;
		}
		NowSprite.alpha = 0;
		CurTweenAlpha = TweenAlpha.Begin(NowSprite.gameObject, 1.5f, 1f);
		EventDelegate.Set(CurTweenAlpha.onFinished, OnTweenFinished);
	}

	/// <summary>
	/// An alpha of 1 means a fade-in just ended; anything lower means a fade-out ended.
	/// </summary>
	void OnTweenFinished()
	{
		if(nCur >= nMax)
		{
			if(CurTweenAlpha.alpha <= 0)
			{
				bFinish = true;
			}
			return;
		}
		if( CurTweenAlpha.alpha >= 1f )
		{
			CurTweenAlpha = TweenAlpha.Begin(UITweener.current.gameObject, 1.5f, 0f);
			EventDelegate.Set(CurTweenAlpha.onFinished, OnTweenFinished);
		}
		else
		{
            nCur++;
			UITexture NowSprite = GetCurSprit();
			if(null == NowSprite)
			{
				bFinish = true;
				return;
			}
			NowSprite.alpha = 0;
			CurTweenAlpha = TweenAlpha.Begin(NowSprite.gameObject, 1.5f, 1f);
			EventDelegate.Set(CurTweenAlpha.onFinished, OnTweenFinished);
		}
	}

	void Update()
	{
		if(nCur >= nMax)
		{
			if(CurTweenAlpha.alpha >= 1f && Input.anyKeyDown)
			{
				CurTweenAlpha = TweenAlpha.Begin(CurTweenAlpha.gameObject, 1.5f, 0f);
				EventDelegate.Set(CurTweenAlpha.onFinished, OnTweenFinished);
			}
		}
	}

	/// <summary>
	/// Returns the first child texture whose name contains nCur as text, or null.
	/// </summary>
	UITexture GetCurSprit()
	{
        UITexture[] Comps = base.gameObject.GetComponentsInChildren<UITexture>();
		foreach(var item in Comps)
		{
			if(item.name.Contains(nCur.ToString()))
			{
				return item;
			}
		}
		return null;
	}
}
