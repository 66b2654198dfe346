using UnityEngine;

/// <summary>
/// Put on the grid inside a UIDraggablePanel. When a drag ends it springs the panel so that the
/// child nearest the panel's centre sits in the centre, and keeps that child as centeredObject.
/// </summary>
public class UICenterOnMoveChild : MonoBehaviour
{
	public delegate void OnCenteredFinished();

	// Speed factor of the spring that moves the panel to the child.
	public float springStrength = 8f;
	// Called after each recentring that found a child, so centeredObject is set when it runs.
	public OnCenteredFinished onOnCenteredFinished = null;
	UIDraggablePanel mDrag;

	public GameObject centeredObject { get; private set; }

	/// <summary>
	/// Centres once as soon as the grid is enabled, so centeredObject has a value before the first
	/// drag, and takes over the panel's drag-finished callback.
	/// </summary>
	void OnEnable()
	{
		Recenter();
		mDrag.onDragFinished = OnDragFinished;
	}

	void OnDragFinished()
	{
		Recenter();
	}

	public void Recenter()
	{
		if (mDrag == null) mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (mDrag.panel == null) return;

		// The centre of the panel's clip area, in world space, as UICenterOnSelectChild finds it.
		Vector4 dragPanelRange = mDrag.panel.clipRange;
		Transform dragTrans = mDrag.panel.cachedTransform;
		Vector3 center = dragTrans.localPosition;
		center.x += dragPanelRange.x;
		center.y += dragPanelRange.y;
		center = dragTrans.parent.TransformPoint(center);

		// The search aims at where the drag is heading rather than where the panel is now, and the
		// momentum is then cleared so it does not fight the spring.
		Vector3 target = center - mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f);
		mDrag.currentMomentum = Vector3.zero;

		float mShortestDistance = float.MaxValue;
		Transform mClosest = null;
		Transform trans = transform;
		for (int i = 0, count = trans.childCount; i < count; ++i)
		{
			Transform child = trans.GetChild(i);
			float sqrtDistance = Vector3.SqrMagnitude(child.position - target);
			if (sqrtDistance < mShortestDistance)
			{
				mShortestDistance = sqrtDistance;
				mClosest = child;
			}
		}

		// With no children nothing is centred and the callback is not called.
		if (mClosest == null)
		{
			centeredObject = null;
			return;
		}

		centeredObject = mClosest.gameObject;

		// The spring moves the panel back by the child's offset from the centre, in panel space.
		// An axis the panel does not drag along is left alone.
		Vector3 offset = dragTrans.InverseTransformPoint(mClosest.position) - dragTrans.InverseTransformPoint(center);
		if (mDrag.scale.x == 0.0f)
		{
			offset.x = 0f;
		}
		if (mDrag.scale.y == 0.0f)
		{
			offset.y = 0f;
		}
		if (mDrag.scale.z == 0.0f)
		{
			offset.z = 0f;
		}
		SpringPanel.Begin(mDrag.gameObject, dragTrans.localPosition - offset, springStrength);

		if (onOnCenteredFinished != null)
		{
			onOnCenteredFinished();
		}
	}
}
