using UnityEngine;
using System;

[System.Serializable]
public class TrainMessagePage : UIPageBase
{
	/// <summary>
	/// UpdateMessage rejects content that splits into more than this many lines.
	/// </summary>
	const int m_nContentLabelMaxNum = 3; // 对话文字行数

	const string m_sPanelID = "MessageGroup/TrainMessagePanel"; // panel
	const string m_sNextBtnPanelID = "TrainNextBtnPanel";
	const string m_sNextBtnID = "NextButton";
	const string m_sContentLabelPanelID = "ContentLabelPanel";
	const string m_sContentLabelID = "ContentLabel";
	const string m_sTitlePanelID = "TitlePanel";
	const string m_sTitleLabelID = "TitleLabel";

	/// <summary>
	/// TrainEffectUI subscribes its next-button handler under this id.
	/// </summary>
	public const string m_sNextBtnEventID = m_sNextBtnPanelID + "." + m_sNextBtnID;

	static string LOG_SCOP = "TrainMessagePage";

	UIPanel[] m_ContentLabelPanelList = new UIPanel[m_nContentLabelMaxNum];
	UILabel[] m_ContentLabelList = new UILabel[m_nContentLabelMaxNum];
	UIButton m_NextBtn = null;
	UILabel m_TitleLabel = null;

	/// <summary>
	/// In char mode a finished line gets this label width. In pixel mode a finished line gets
	/// double it as clip width.
	/// </summary>
	float m_fMessageOriginWidth = 720;
	/// <summary>
	/// At 400 per second and 60 frames per second, the visible width grows by about 6.7 per frame.
	/// </summary>
	float m_fFadeinSpeed = 400f; // 速度， 每秒宽度改变量
	/// <summary>
	/// The width restarts at 20 rather than 0 after each finished line.
	/// </summary>
	float m_fFadeinVisibleWidth = 0f; // 当前可以见区域长度
	int m_nFadeinVisibleLine = 0; // 当前可见行数
	bool m_bForceFinishFadein = false;

	bool m_bDebugLog = false;

	/// <summary>
	/// The index is appended to the panel path, so 2 looks up "MessageGroup/TrainMessagePanel2".
	/// </summary>
	public TrainMessagePage(int nIndex)
	{
		m_nCommonIndex = nIndex;
	}

	public override void ShowUI()
	{
		base.ShowUI();
		// The button stays hidden until a fade method reports completion.
		ShowNextBtn(false);
	}

	public override void HideUI()
	{
		base.HideUI();
		// Clearing the flag here lets the next message animate instead of appearing at once.
		m_bForceFinishFadein = false;
	}

	// 初始化
	public bool Init()
	{
		string sPanelID = m_sPanelID + m_nCommonIndex;
		if (!FindPanel(out m_BasePanel, sPanelID)) {
			return false;
		}

		UIPanel NextBtnPanel = null;
		if (!FindChildPanel(m_BasePanel, out NextBtnPanel, m_sNextBtnPanelID)) {
			return false;
		}
		if (!FindChildButton(NextBtnPanel, out m_NextBtn, m_sNextBtnID)) {
			return false;
		}

		UIPanel TitlePanel = null;
		if (!FindChildPanel(m_BasePanel, out TitlePanel, m_sTitlePanelID)) {
			return false;
		}
		if (!FindChildLabel(TitlePanel, out m_TitleLabel, m_sTitleLabelID)) {
			return false;
		}
		
		for (int i = 0; i < m_nContentLabelMaxNum; ++i) {
			string sContentLabelPanel = m_sContentLabelPanelID + i;
			if (!FindChildPanel(m_BasePanel, out m_ContentLabelPanelList[i], sContentLabelPanel)) {
				return false;
			}
			
			if (!FindChildLabel(m_ContentLabelPanelList[i], out m_ContentLabelList[i], m_sContentLabelID)) {
				return false;
			}
		}
		
		return true;
	}
	
	public UIPanel GetPanel()
	{
		return m_BasePanel;
	}

	public void UpdateMessage(string sTitle, string sContent)
	{
		if (m_bDebugLog) {
			EditorLog.Log(LOG_SCOP, "UpdateMessage: sTitle=" + sTitle + ", sContent=" + sContent);
		}
		// —Label标题
		string sTitleTemp = sTitle;
		m_TitleLabel.text = sTitleTemp;
		
		//—Label内容
		string sContentTemp = StringFunction.ReplaceNewLineChar(sContent);
		// The content is split on '\n' into at most three label lines.
		string[] msgArray = StringFunction.SplitStringByChar(sContentTemp, '\n', 0);
		if (m_bDebugLog) {
			EditorLog.Log(LOG_SCOP, "UpdateMessage: Length=" + msgArray.Length);
		}
		
		// A failure here has already set the title and leaves the old content labels and reveal
		// state untouched.
		if ((msgArray.Length == 0) || (msgArray.Length > m_nContentLabelMaxNum)) {
			EditorLog.Error(LOG_SCOP, "UpdateMessage: Length fail, sTitle=" + sTitle + ", sContent=" + sContent);
			return;
		}
		
		for (int i = 0; i < m_nContentLabelMaxNum; ++i) {
			if (i < msgArray.Length) {
				// For example, "A\nB" fills labels 0 and 1 and clears label 2.
				m_ContentLabelList[i].text = msgArray[i];
			} else {
				m_ContentLabelList[i].text = string.Empty;
			}
			// All lines start transparent so the reveal begins from nothing.
			m_ContentLabelList[i].alpha = 0f;
		}
		
		//--初始化淡入效果
		m_fFadeinVisibleWidth = 0f; // 当前可以见区域长度
		// Resetting the line and width is what restarts the animation for the new text.
		m_nFadeinVisibleLine = 0; // 当前可见行数
	}

	/// <summary>
	/// Char-mode reveal: the current line's label width grows from 0. Each line finishes when the
	/// width passes 720, which takes about 1.8 s for the first line (720/400) and 1.75 s for later
	/// ones (from 20). All three lines are walked even for a one-line message.
	/// </summary>
	public bool MessageFadeinByChar()
	{
		if (m_BasePanel == null) {
			return false;
		}
		// A hidden page returns false, so it never stops the shared timer.
		if (!m_BasePanel.gameObject.activeSelf) {
			return false;
		}
		
		// 强制完成
		if (m_bForceFinishFadein) {
			// 每行逐次显示
			for (int i = 0; i < m_nContentLabelMaxNum; ++i) {
				UILabel ContentLabel = m_ContentLabelList[i];
				if (ContentLabel == null) {
					return false;
				}
				ContentLabel.alpha = 1f;
				ContentLabel.width = (int)m_fMessageOriginWidth;
			}
			ShowNextBtn(true);
			return true;
		}
		
		m_fFadeinVisibleWidth += Time.deltaTime * m_fFadeinSpeed;
		// 判断当前行是该行是否显示完成
		if (m_fFadeinVisibleWidth > m_fMessageOriginWidth) {
			// After the third line passes the width, the line counter reaches 3 and the method
			// returns true.
			m_fFadeinVisibleWidth = 20;
			++m_nFadeinVisibleLine;
			
			// 所有行都显示完成
			if (m_nFadeinVisibleLine >= m_nContentLabelMaxNum) {
				ShowNextBtn(true);
				return true;
			}
		}
	
		// 每行逐次显示
		for (int i = 0; i < m_nContentLabelMaxNum; ++i) {
			// 判断控件是否ok
			UILabel ContentLabel = m_ContentLabelList[i];
			if (ContentLabel == null) {
				return false;
			}
			
			// 选择透明度及显示范围
			if (i < m_nFadeinVisibleLine) {
				// Earlier lines are snapped to full width only once, while their alpha is still 0.
				if (ContentLabel.alpha == 0f) {
					ContentLabel.alpha = 1f; // 完全显示
					ContentLabel.width = (int)m_fMessageOriginWidth;
				}
			} else if (i == m_nFadeinVisibleLine) {
				ContentLabel.alpha = 1f; // 完全显示
				ContentLabel.width = (int)m_fFadeinVisibleWidth; // 可见范围
			} else {
				// Lines below the current one stay hidden.
				if (ContentLabel.alpha == 1f) {
					ContentLabel.alpha = 0f; // 不显示
				}
			}
		}
		return false;
	}

	// 对话淡入, 使用uiview
	public bool MessageFadeinByPixel()
	{
		if (m_BasePanel == null) {
			return false;
		}
		
		if (!m_BasePanel.gameObject.activeSelf) {
			return false;
		}
		
		// 强制完成
		if (m_bForceFinishFadein) {
			if (m_bDebugLog) {
				EditorLog.Log(LOG_SCOP, "MessageFadeinByPixel, m_bForceFinishFadein");
			}
			// 每行逐次显示
			for (int i = 0; i < m_nContentLabelMaxNum; ++i) {
				UIPanel ContentLabelPanel = m_ContentLabelPanelList[i];
				if (ContentLabelPanel == null) {
					return false;
				}
				
				UILabel ContentLabel = m_ContentLabelList[i];
				if (ContentLabel == null) {
					return false;
				}
				ContentLabel.alpha = 1f;
				
				// 范围扩大2倍, 否则会Clip文字
				Vector4 vOldRange = ContentLabelPanel.clipRange;
				// A finished line gets a clip width of 1440, double the original width.
				vOldRange.z = m_fMessageOriginWidth * 2;
				ContentLabelPanel.clipRange = vOldRange;
				
				if (m_bDebugLog) {
					EditorLog.Log(LOG_SCOP, "MessageFadeinByPixel: force restore, _vOldRange.z=" + vOldRange.z);
				}
			}
			ShowNextBtn(true);
			return true;
		}
		
		float fStringWidth = 0f;
		if ((m_nFadeinVisibleLine >= 0) && (m_nFadeinVisibleLine < m_nContentLabelMaxNum)) {
			// For example, a string measured at 300 gives a target of 500, so the first line takes
			// 1.25 s at 400 per second.
			fStringWidth = UI.UIManager.CalcStringWidth(m_ContentLabelList[m_nFadeinVisibleLine]);
			fStringWidth += 200; // 超给一点
			if (m_bDebugLog) {
				EditorLog.Log(LOG_SCOP, "MessageFadeinByPixel, line=" + m_nFadeinVisibleLine + ", _fStringWidth=" + fStringWidth);
			}
		} else {
			if (m_bDebugLog)
			{
				EditorLog.Log(LOG_SCOP, "MessageFadeinByPixel: fail, m_nFadeinVisibleLine=" + m_nFadeinVisibleLine);
			}
		}

		m_fFadeinVisibleWidth += Time.deltaTime * m_fFadeinSpeed;
		// 判断当前行是该行是否显示完成
		if (m_fFadeinVisibleWidth > fStringWidth) {
			if (m_bDebugLog) {
				EditorLog.Log(LOG_SCOP, "MessageFadeinByPixel: eol, m_fFadeinVisibleWidth="
					+ m_fFadeinVisibleWidth);
			}
			
			m_fFadeinVisibleWidth = 20f; // 这个值对应 UIPanel.clipRange.z 的1/2值
			++m_nFadeinVisibleLine;
			
			// 所有行都显示完成
			if (m_nFadeinVisibleLine >= m_nContentLabelMaxNum) {
				if (m_bDebugLog)
				{
					EditorLog.Log(LOG_SCOP, "MessageFadeinByPixel: eof, m_nFadeinVisibleLine=" + m_nFadeinVisibleLine);
				}
				ShowNextBtn(true);
				return true;
			}
		}
		
		// 每行逐次显示
		for (int i = 0; i < m_nContentLabelMaxNum; ++i) {
			// 判断控件是否ok
			UIPanel ContentLabelPanel = m_ContentLabelPanelList[i];
			if (ContentLabelPanel == null) {
				return false;
			}
			
			UILabel ContentLabel = m_ContentLabelList[i];
			if (ContentLabel == null) {
				return false;
			}
			
			if (m_bDebugLog) {
				EditorLog.Log(LOG_SCOP, "MessageFadeinByPixel: for _nLine="
					 + i + ", _nLine=" + i + ", m_nFadeinVisibleLine=" + m_nFadeinVisibleLine);
			}
			
			// 选择透明度及显示范围
			if (i < m_nFadeinVisibleLine) {
				if (ContentLabel.alpha == 0f) {
					if (m_bDebugLog){
						EditorLog.Log(LOG_SCOP, "MessageFadeinByPixel: for alpha = 0");
					}
					ContentLabel.alpha = 1f; // 完全显示
					// 范围扩大2倍, 否则会Clip文字
					Vector4 vOldRange = ContentLabelPanel.clipRange;
					vOldRange.z = m_fMessageOriginWidth * 2;
					ContentLabelPanel.clipRange = vOldRange;
					
					if (m_bDebugLog) {
						EditorLog.Log(LOG_SCOP, "MessageFadeinByPixel: restore, _vOldRange.z=" + vOldRange.z);
					}
				}
			} else if (i == m_nFadeinVisibleLine) {
				if (m_bDebugLog) {
					EditorLog.Log(LOG_SCOP, "MessageFadeinByPixel: for current");
				}
				ContentLabel.alpha = 1f; // 完全显示
				
				// 范围扩大2倍, 否则会Clip文字
				Vector4 vOldRange = ContentLabelPanel.clipRange;
				// The clip width is twice the visible width, so a visible width of 100 gives a
				// clip width of 200.
				vOldRange.z = m_fFadeinVisibleWidth * 2;
				ContentLabelPanel.clipRange = vOldRange;
				
				if (m_bDebugLog) {
					EditorLog.Log(LOG_SCOP, "MessageFadeinByPixel: fade, _vOldRange.z=" + vOldRange.z);
				}
			} else {
				if (m_bDebugLog) {
					EditorLog.Log(LOG_SCOP, "MessageFadeinByPixel: for after");
				}
				// Lines below the current one are hidden until the reveal reaches them.
				if (ContentLabel.alpha == 1f) {
					ContentLabel.alpha = 0f; // 不显示
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// The flag only takes effect on the next fade call, which fills every line and returns true.
	/// </summary>
	public void ForceFinishFadein()
	{
		m_bForceFinishFadein = true;
	}
	
	public void ShowNextBtn(bool bShow)
	{
		// Called from ShowUI with false and from both fade methods with true.
		UI.UIManager.SetUIActive(m_NextBtn, bShow);
	}
}
