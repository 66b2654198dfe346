using UnityEngine;

// 任意 UI 元件上添加此Script Component
public class UISelectCenterContent : MonoBehaviour {

	// 一定要用OnClick，无法使用OnPress(为了按下的时候，可以响应点击事件)
    void OnClick()
    {
		UIToggle t = GetComponent<UIToggle>();
		// Recentring happens only when the toggle is now on; clicking turns it off too.
		if (!t.value)
		{
			return;
		}
		// 找到父物件上挂的 UICenterOnSelectChild Script Component
		UICenterOnSelectChild scd = NGUITools.FindInParents<UICenterOnSelectChild>(this.gameObject);

        if (null != scd)
        {
			// 对他的 RecenterSelect() 方法发出响应
            scd.RecenterSelect();
        }
    }

}
