/*
 * Pages a UIPanel sideways in fixed steps. Awake takes the horizontal range from the local x of
 * the child MyUIDragPanelContents objects and marks as centered the child at the panel's negated
 * x. Press records the touch point on a plane facing the panel. Drag measures movement on that
 * plane and turns a move of more than 2 units into a 512-unit distance and a direction. LateUpdate
 * moves the panel at m_Speed units per second until that distance is used up, then re-picks the
 * centered child and calls onDragFinished. Drags are ignored while a direction is set.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
[ExecuteInEditMode]
public class MyUIDraggablePanel : MonoBehaviour
{
    public enum DragDirection
    {
        None, 
        Left, 
        Right, 
    }

    public delegate void OnDragFinished();

    public bool m_bStopDrag;    //강제로 정지시키고싶을때 쓸 플래그
    public DragDirection m_DragDirection = DragDirection.None;    //정지해서 가만히 있는상태
    /// <summary>
    /// Units per second used in LateUpdate; at 20, one 512-unit page takes about 25.6 seconds.
    /// </summary>
    public float m_Speed = 20;
    /// <summary>
    /// Only half of it is used, as the allowed overshoot past m_Left and m_Right; the page step
    /// itself is the 512 in Drag.
    /// </summary>
    public float m_Length = 512;
    /// <summary>
    /// Signed distance still to travel: positive moves the panel toward lower x (Right), negative
    /// toward higher x (Left).
    /// </summary>
    public float m_RemainDistance = 0;
    public float m_Left = 0.0f;
    public float m_Right = 0.0f;

    public GameObject mCenteredObject;
    public MyUIDraggablePanel.OnDragFinished onDragFinished;

    public GameObject centeredObject { get { return mCenteredObject; } }
    public UIPanel panel { get { return mPanel; } }

    Transform mTrans;
    UIPanel mPanel;
    Plane mPlane;
    Vector3 mLastPos;
    bool mDragStarted = false;
    /// <summary>
    /// -10 means no touch owns the drag; the first dragging touch takes it, and its own release
    /// clears it.
    /// </summary>
    int mDragID = -10;
    Vector2 mDragStartOffset = Vector2.zero;

    void Awake()
    {
        mTrans = transform;
        mPanel = GetComponent<UIPanel>();

        Transform tr = null;
		
        MyUIDragPanelContents[] panels = mPanel.GetComponentsInChildren<MyUIDragPanelContents>();
        
        foreach( MyUIDragPanelContents childpnl in panels )
        {
            if( childpnl.transform.localPosition.x < m_Left )
            {
                m_Left = childpnl.transform.localPosition.x;
            }
            
            if( childpnl.transform.localPosition.x > m_Right )
            {
                m_Right = childpnl.transform.localPosition.x;
            }
            
            Transform child = childpnl.transform;
            // Exact float match with the negated panel x, so the child now shown at the panel
            // origin is chosen; with the panel at -512, a child at 512 matches.
            if( child.localPosition.x == mTrans.localPosition.x*-1 )
            {
                tr = child;
            }
        }
 
        // Negated so that m_Left and m_Right are in panel-position terms. For example, children at 0 and 1024
        // give m_Left 0 and m_Right -1024.
        m_Left *= -1;
        m_Right *= -1;

        if( tr != null )
        {
            mCenteredObject = tr.gameObject;
        }
    }
	
    void OnDestroy() 
    {}
    
    void Start()
    {
    }

    public void Press(bool pressed)
    {
        if(pressed)
        {
            mDragStarted = false;
            mDragStartOffset = Vector2.zero;
        }
        
        if(enabled && NGUITools.GetActive(gameObject))
        {
            if (!pressed && mDragID == UICamera.currentTouchID) mDragID = -10;
            if (pressed)
            {
                mLastPos = UICamera.lastHit.point;
                // Later drag rays are cast onto this plane through the hit point, so offsets are
                // measured in the panel's own plane.
                mPlane = new Plane(mTrans.rotation * Vector3.back, mLastPos);
            }
        }
    }

    public void Drag()
    {
        if ( enabled && NGUITools.GetActive(gameObject) && m_DragDirection == DragDirection.None && m_bStopDrag == false && UICamera.currentTouch != null ) 
        {
            if (mDragID == -10) mDragID = UICamera.currentTouchID;
            UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;

            if (!mDragStarted)
            {
                mDragStarted = true;
                // Subtracting the movement made before the drag began puts the first ray at the
                // press point, so the first offset is near zero.
                mDragStartOffset = UICamera.currentTouch.totalDelta;
            }
            
            Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos - mDragStartOffset);
            float dist = 0f;
            if (mPlane.Raycast(ray, out dist))
            {
                Vector3 currentPos = ray.GetPoint(dist);
                Vector3 offset = currentPos - mLastPos;
                mLastPos = currentPos;

                // Moves within 2 units either way change nothing. Once a direction is set, Drag
                // does nothing more until LateUpdate clears it, so one swipe gives one page.
                if( offset.x < -2.0f )
                {
                    m_RemainDistance += 512;
                    m_DragDirection = DragDirection.Right;
                }

                if( offset.x > 2.0f )
                {
                    m_RemainDistance -= 512;
                    m_DragDirection = DragDirection.Left;
                }
            }
        }
    }

    void LateUpdate()
    {
        // 멈춘 상태면 Late Update는 무시
        if (m_DragDirection == DragDirection.None) return;
        
        float absDelta = Time.deltaTime;

        // Overshoot pull-back replaces any pending step: with m_Left 0 and the panel at x 300
        // (past 256), the remaining distance becomes 300 in direction Right, which brings x back
        // to 0.
        if( mTrans.localPosition.x > m_Left + m_Length/2 )
        {
            m_RemainDistance = (mTrans.localPosition.x - m_Left);
            m_DragDirection = DragDirection.Right;
        }
        // Mirror case: with m_Right -1024 and x -1300 (below -1280), the remaining distance is
        // -276 in direction Left, which brings x back to -1024.
        if( mTrans.localPosition.x < m_Right - m_Length/2 )
        {
            m_RemainDistance = (mTrans.localPosition.x - m_Right);
            m_DragDirection = DragDirection.Left;
        }

        float speed = m_Speed * absDelta;

        if( m_DragDirection == DragDirection.Right && m_RemainDistance > 0.0f )
        {
            // Clamping lets the last frame land with exactly zero remaining, which the equality
            // test below depends on.
            if( speed > m_RemainDistance )
            {
                speed = m_RemainDistance;
            }

            Vector3 pos = new Vector3(speed, 0);
			
            mTrans.localPosition -= pos;

            m_RemainDistance -= speed;
        }
        else if( m_DragDirection == DragDirection.Left && m_RemainDistance  < 0.0f )
        {
            if( speed > m_RemainDistance*-1 )
            {
                speed = m_RemainDistance*-1;
            }

            Vector3 pos = new Vector3(speed, 0);

            mTrans.localPosition += pos;

            m_RemainDistance += speed;
        }

        if( m_RemainDistance == 0 )
        {
            m_DragDirection = DragDirection.None;

            Transform tr = null;

            MyUIDragPanelContents[] panels = mPanel.GetComponentsInChildren<MyUIDragPanelContents>();

            foreach( MyUIDragPanelContents childpnl in panels)
            {
                Transform child = childpnl.transform;
                // Unlike Awake, this allows 2 units of tolerance. If several children match, the
                // last one wins; if none match, the previous centered object stays.
                if( child.localPosition.x - mTrans.localPosition.x*-1 <= 2.0f )
                {
                    if( child.localPosition.x - mTrans.localPosition.x*-1 >= -2.0f )
                    {
                        tr = child;
                    }
                }
            }

            if( tr != null )
            {
                mCenteredObject = tr.gameObject;
            }

            if( onDragFinished != null )
            {
                // Raised on every arrival, including the end of an overshoot pull-back.
                onDragFinished();
            }
        }
    }
}
