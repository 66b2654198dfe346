/*
 * Frame-driven countdown. EnableTimer arms it with a wait and a loop flag. The caller then polls
 * TickTimer once per frame, which adds Time.deltaTime and returns true on the frame the wait is
 * reached, then stops unless looping.
 */
using UnityEngine;
using System;


namespace UI
{
	public class UITimer
	{
		const String LOG_SCOP = "UITimer";
	 
		private bool m_bEnableTimer = false;
		private float m_fTimer = 0.0f;
		private float m_fWaitSec = 1.0f;
		private bool m_bLoop = false;
		
		private bool m_bDebugLog = false;
		
		public void EnableTimer( bool bEnable, float fWaitSec = 1.0f, bool bLoop = false )
		{
			if (m_bDebugLog)
			{
				Peldevio.PeldevioDebug.Log( LOG_SCOP, "EnableTimer, bEnable="+bEnable );
			}
			if (bEnable)
			{
				m_bEnableTimer = true;
				m_fTimer = 0.0f;
				
				m_fWaitSec = fWaitSec;
				m_bLoop = bLoop;
			}
			else
			{
				m_bEnableTimer = false;
			}
		}
		
		/// <summary>
		/// Same as EnableTimer, but every argument must be given.
		/// </summary>
		public void Enable( bool bEnable, float fWaitSec, bool bLoop )
		{
			EnableTimer(bEnable, fWaitSec, bLoop);
		}
		
		public bool TickTimer()
		{
			if (m_bEnableTimer)
			{
				m_fTimer += Time.deltaTime;
				if (m_fTimer>=m_fWaitSec)
				{
					if (m_bDebugLog)
					{
						Peldevio.PeldevioDebug.Log( LOG_SCOP, "TickTimer, finish" );
					}
					// Subtracting keeps the overshoot, so with a 1.0 wait a tick that reaches 1.03
					// leaves 0.03 toward the next loop; at most one firing is reported per call.
					m_fTimer -= m_fWaitSec;
					if (!m_bLoop)
					{
						m_bEnableTimer = false;
					}
					return true;
				}
			}
			return false;
		}
		
		public bool IsEnable()
		{
			return m_bEnableTimer;
		}
	}
}
