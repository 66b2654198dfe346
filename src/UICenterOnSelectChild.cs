/*
 * Scrolls a UIGrid's draggable panel so one child lands at the panel's top or centre, and records
 * that child as SelectObject. RecenterSelect caches the enclosing UIDraggablePanel and computes a
 * world-space target from the clip range. It then picks a child, switches on its UIToggle and
 * starts a SpringPanel.
 */
using UnityEngine;

/// <summary>
/// 这个类是观察前玩家列表上对NGUI的UIGrid和UIDraggablePanel两个组件的两点扩展：
/// 1、点选列表条目后，自动会将其滚动到列表的最顶部或中央
/// 2、外界可以方便地获取当前选中的那一项GameObject
/// </summary>
public class UICenterOnSelectChild : MonoBehaviour
{
	public delegate void OnCenteredFinished();

	// 选中项条目的位置类型
	public enum EPositionType
	{
		EPT_CENTER = 0,
		EPT_TOP = 1,
	}

	public EPositionType PositionType = EPositionType.EPT_TOP;

	// 定位到中心的速度因子
    public float springStrength = 8f;
	// 定位完成后的回调
    public SpringPanel.OnFinished onFinished;
	public OnCenteredFinished onOnCenteredFinished = null;
	UIDraggablePanel mDrag;
	GameObject mSelectObject;

	public GameObject SelectObject
	{
		get { return mSelectObject; }
	}
	/// <summary>
	/// 定位的核心功能，当UIGrid收缩列表项后，Reposition会调用这个方法
	/// </summary>
	public void RecenterSelect()
	{
		// 如果当前为null，则寻找自身的UIDraggablePanel组件
		if (mDrag == null) mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (mDrag.panel == null) return;

		Vector4 dragPanelRange = mDrag.panel.clipRange;
		Transform dragTrans = mDrag.panel.cachedTransform;
		Vector3 toObjectPos = dragTrans.localPosition;
		// 计算出目标顶部位置能定位同时又要出现滚动条的极限值  
		if (PositionType == EPositionType.EPT_TOP)
		{
			// In top mode the target sits half a cell below the clip's top edge. For example,
			// clipRange y 0, height 600 and cellHeight 100 give y + 300 - 50 = 250.
			float hh = GetComponent<UIGrid>().cellHeight / 2f;
			toObjectPos.x += dragPanelRange.x;
			toObjectPos.y += dragPanelRange.y + dragPanelRange.w / 2f - hh;
			toObjectPos = dragTrans.parent.TransformPoint(toObjectPos);
		}
		else
		{
			toObjectPos.x += dragPanelRange.x;
			toObjectPos.y += dragPanelRange.y;
			toObjectPos = dragTrans.parent.TransformPoint(toObjectPos);
		}

		// The comparison point, used only for centre-mode distances, is shifted by the current
		// momentum scaled by a tenth of momentumAmount.
		Vector3 otherToBottom = toObjectPos - mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f);

		// 重置拖拽面板上的动量，以免一会发生干扰
		mDrag.currentMomentum = Vector3.zero;

		// 查找离拖拽面板最近的子节点并进行定位
		float mShortestDistance = float.MaxValue;
		Transform mSelectChildTransform = null;
		Transform panelTrans = transform;
		// The first child is the default pick, and in top mode with no toggled child it stays the
		// pick.
		if (panelTrans.childCount > 0)
		{
			mSelectChildTransform = panelTrans.GetChild(0);
		}

		for (int i = 0, count = panelTrans.childCount; i < count; ++i)
		{
			Transform child = panelTrans.GetChild(i);
			// 检查UIToggle是否完成设置为，如果已经完成则直接使用而不再进行靠近位置查找
			UIToggle childToggle = child.GetComponent<UIToggle>();
			// A child whose toggle is already on wins outright and ends the search.
			if (childToggle != null && childToggle.value)
			{
				mSelectChildTransform = child;
				break;
			}

			if (PositionType == EPositionType.EPT_CENTER)
			{
				float sqrtDistance = Vector3.SqrMagnitude(child.position - otherToBottom);
				if (sqrtDistance < mShortestDistance)
				{
					mShortestDistance = sqrtDistance;
					mSelectChildTransform = child;
				}
			}
		}

		// 定位
		if (mSelectChildTransform != null)
		{
			mSelectObject = mSelectChildTransform.gameObject;
			UIToggle toggle = mSelectObject.GetComponent<UIToggle>();
			if (null != toggle)
			{
				if (!toggle.value)
					toggle.value = true;
			}

			// Both points are taken into the panel's local space. Moving the panel by minus their
			// difference brings the chosen child onto the target.
			Vector3 dragCenter = dragTrans.InverseTransformPoint(mSelectChildTransform.position);
			Vector3 localPos = dragTrans.InverseTransformPoint(toObjectPos);
			Vector3 pickCenter = dragCenter - localPos;

			// X轴和Y轴谁是0它就不移动，这样可以方便推出定位
			if (mDrag.scale.x == 0.0f)
			{
				pickCenter.x = 0f;
			}
			if (mDrag.scale.y == 0.0f)
			{
				pickCenter.y = 0f;
			}
			if (mDrag.scale.z == 0.0f)
			{
				pickCenter.z = 0f;
			}
			SpringPanel sp = SpringPanel.Begin(mDrag.gameObject, dragTrans.localPosition - pickCenter, springStrength);
			sp.onFinished = onFinished;
		}
		else
		{
			mSelectObject = null;
		}

		// Called right after the spring starts, whether or not a child was found; onFinished is
		// the callback handed to the spring itself.
		if (onOnCenteredFinished != null)
		{
			onOnCenteredFinished();
		}
	}
}
