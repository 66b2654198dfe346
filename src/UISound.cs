/*
 * Plays button click sounds. Each frame, on release of the primary mouse button, it reads the UI
 * camera's selected object and picks a sound from words in that object's name. The sound plays
 * through AudioManager with the UICamera object as its source. Name checks run from most to least
 * specific, and the first match wins. While m_DebugSkipPlaySound is true, Update returns at once
 * and no sound plays.
 */
using UnityEngine;
using System;
using Audio;

public class UISound : MonoBehaviour
{
	const String LOG_SCOP = "UISound";
	
	const String m_sOkBtnSoundName = "a01SoundPrefab";
	const String m_sCancelBtnSoundName = "a02SoundPrefab";
	const String m_sBuyBtnSoundName = "a04SoundPrefab";
	
	private bool m_ShowLog = false;
	
	private bool m_DebugSkipPlaySound = true;
	
	// Use this for initialization
	void Start ()
	{
		if (m_ShowLog)
		{
			Peldevio.PeldevioDebug.Log( LOG_SCOP, "Start" );
		}
	}
	
	void OnDestroy ()
	{
		if (m_ShowLog)
		{
			Peldevio.PeldevioDebug.Log( LOG_SCOP, " OnDestroy" );
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_DebugSkipPlaySound)
		{
			return;
		}
		if (Input.GetMouseButtonUp(0))
		{
			// With no UICamera object in the scene there is no sound source, so the click is
			// ignored.
			GameObject _RootSoundObj = GameObject.Find("UICamera");
			if (_RootSoundObj == null)
			{
				return;
			}
			
			GameObject _SelectObj = UICamera.selectedObject;
			if (_SelectObj == null)
			{
				if (m_ShowLog)
				{
					Peldevio.PeldevioDebug.Log( LOG_SCOP, " Update: not select" );
				}
	  			return;
			}
			// Checked before the generic Button case because BuyButton and SellButton also contain
			// Button; both get the buy sound.
			if (_SelectObj.name.Contains("BuyButton")||
				_SelectObj.name.Contains("SellButton"))
			{
				if (m_ShowLog)
				{
					Peldevio.PeldevioDebug.Log( LOG_SCOP, " Update: BuyButton" );
				}
				
				// A new sensor is built for each click, with the camera object set as the source
				// of the sound.
				AudioEnvironmentSensor _EnvSensor = new AudioEnvironmentSensor();
				_EnvSensor.SourceGameObject = _RootSoundObj;
				AudioManager.GetInstance().PlayAudio(_EnvSensor,m_sBuyBtnSoundName);
				if (m_ShowLog)
				{
					Peldevio.PeldevioDebug.Log( LOG_SCOP, " Update: BuyButton end" );
				}
				return;
			}
			// Back, cancel and no buttons share the cancel sound; a name like CancelButton would
			// otherwise fall into the OK case below.
			if (_SelectObj.name.Contains("BackButton") ||
				_SelectObj.name.Contains("CancelButton") ||
				_SelectObj.name.Contains("NoButton") )
			{
				if (m_ShowLog)
				{
					Peldevio.PeldevioDebug.Log( LOG_SCOP, " Update: BackButton" );
				}
				
				AudioEnvironmentSensor _EnvSensor = new AudioEnvironmentSensor();
				_EnvSensor.SourceGameObject = _RootSoundObj;
				AudioManager.GetInstance().PlayAudio(_EnvSensor,m_sCancelBtnSoundName);
				if (m_ShowLog)
				{
					Peldevio.PeldevioDebug.Log( LOG_SCOP, " Update: BackButton end" );
				}
				return;
			}
			// Any other name containing Button gets the OK sound; a selected object without that
			// word plays nothing.
			if (_SelectObj.name.Contains("Button"))
			{
				if (m_ShowLog)
				{
					Peldevio.PeldevioDebug.Log( LOG_SCOP, " Update: Button" );
				}
				
				AudioEnvironmentSensor _EnvSensor = new AudioEnvironmentSensor();
				_EnvSensor.SourceGameObject = _RootSoundObj;
				AudioManager.GetInstance().PlayAudio(_EnvSensor,m_sOkBtnSoundName);
				if (m_ShowLog)
				{
					Peldevio.PeldevioDebug.Log( LOG_SCOP, " Update: Button end" );
				}
				return;
			}
		}
	}
}
