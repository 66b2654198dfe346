using UnityEngine;

/// <summary>
/// 在带有此组件的 GameObject 的指定 Sprite 的 gameObject 上挂上标记
/// 需要手动添加脚本引用：MarkSprite 到独立使用的标记 Sprite 上。
/// </summary>
public class UIMarkObject : MonoBehaviour {

	private bool m_Marked;
	public bool Marked
	{
		get
		{
			return m_Marked;
		}
		set
		{
			// The marker's active state changes only when the value actually changes, so setting
			// the same value again does nothing.
			if(m_Marked != value)
			{
				m_Marked = value;
				if(MarkSprite!=null)
				{
					MarkSprite.gameObject.SetActive(value);
				}
			}
		}
	}
	
	public UISprite MarkSprite;
	// Use this for initialization
	void Start () {
		// This applies the initial state, since setting false before Start does not fire the
		// setter.
		if(MarkSprite!=null)
				{
					MarkSprite.gameObject.SetActive(m_Marked);
				}
	}

}
