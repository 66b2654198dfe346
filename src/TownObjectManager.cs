/*
 * Builds a carousel of nine town billboards and turns it one step at a time on the A and S keys or
 * horizontal drags, while Z or long vertical drags switch between zoomed-out and zoomed-in
 * cameras. Update advances a fractional rotation each frame and, at a full step, moves the centre
 * index with wrap-around. _UpdateTownDisplay then hides every billboard and re-places only the
 * window around the centre. The zoom state sets how many billboards show and how far apart they
 * sit.
 */
using UnityEngine;
using System.Collections;

public class TownObjectManager : MonoBehaviour { 

    private const int TOWN_DISPLAY_COUNT = 5;
    private const int TOWN_OBJECT_COUNT = 9;
    /// <summary>
    /// Added to m_CurrentRotateAngle each frame, so one step to the next billboard takes about
    /// twenty frames.
    /// </summary>
    private const float TOWN_ROTATE_SPEED = 0.05f;

    //ZOOM_OUT ground properties
    private const float ZOOM_OUT_ROTATE_SCALE = 3.5f;
    private const int ZOOM_OUT_TOWN_DISPLAY_COUNT = 5;

    //Zoom_In ground properties
    private const float ZOOM_IN_ROTATE_SCALE = 2.7f;
    private const int ZOOM_IN_TOWN_DISPLAY_COUNT = 3;

    private enum EZoom_State
    {
        EZS_NULL,
        EZS_IN,
        EZS_OUT,
    }

    private EZoom_State m_ZoomState = EZoom_State.EZS_OUT;

    private enum ERotateType
    {
        ERT_NULL,
        ERT_RIGHT,
        ERT_LEFT,
    }

    private ArrayList m_TownObjectList = new ArrayList();
    private float m_CurrentRotateAngle = 0;
    /// <summary>
    /// Texture-offset totals for the two background layers; they are never reset, so the
    /// backgrounds keep their scrolled position across steps.
    /// </summary>
    private float m_CurrentFarRotateAngle = 0;
    private float m_CurrentNearRotateAngle = 0;
    /// <summary>
    /// Index into m_TownObjectList of the centre billboard; 8 is the last of the nine created in
    /// Start.
    /// </summary>
    private int m_CenterIndex = 8;
    /// <summary>
    /// ERT_NULL means idle; keys only start a rotation from idle, while drags may set it at any
    /// time.
    /// </summary>
    private ERotateType m_RotateType = ERotateType.ERT_NULL;
    /// <summary>
    /// Divides the spacing: neighbours sit 360 / (count * scale) degrees apart, so with nine
    /// billboards 3.5 gives about 11.4 degrees.
    /// </summary>
    private float m_RotateScale = ZOOM_OUT_ROTATE_SCALE;
    private int m_TownDisplayCount = ZOOM_OUT_TOWN_DISPLAY_COUNT;

    private GameObject m_FarBackGroundObject;
    private GameObject m_NearBackGroundObject;

    private GameObject m_ZoomInObject;
    private GameObject m_ZoomoutObject;

    private UIPanel m_UIPanel;

	// Use this for initialization

    void Start()
    {
        //Init town object
        for (int i = 0; i < TOWN_OBJECT_COUNT; ++i)
        {
            CreateTownObject(i + 1);
        }

        m_FarBackGroundObject = GameObject.Find("FarBackGround");
        m_NearBackGroundObject = GameObject.Find("NearBackGround");
        m_ZoomInObject = GameObject.Find("ZoomInPoint");
        m_ZoomoutObject = GameObject.Find("ZoomOutPoint");

        GameObject _MainCameraObject = GameObject.FindGameObjectWithTag("MainCamera");
        _MainCameraObject.transform.position = m_ZoomoutObject.transform.position;
        _MainCameraObject.transform.rotation = m_ZoomoutObject.transform.rotation;

        _UpdateTownDisplay();

        UIEventManager.OnDragEvent.GetEvent("Main").OnEvent += new UIEventOneParameter<Vector2>.OnEventHandler(OnDragEvent);
        UIEventManager.OnPressEvent.GetEvent("Main").OnEvent += new UIEventOneParameter<bool>.OnEventHandler(OnPressEvent);

        GameObject _UIObject = GameObject.Find("TownObject1UI");
        if (_UIObject != null)
        {
            m_UIPanel = _UIObject.GetComponent<UIPanel>();
            m_UIPanel.enabled = false;
        }
    }

    void OnDestroy()
    {
        // Removal with a new delegate works because delegates compare equal by target and method.
        UIEventManager.OnDragEvent.GetEvent("Main").OnEvent -= new UIEventOneParameter<Vector2>.OnEventHandler(OnDragEvent);
        UIEventManager.OnPressEvent.GetEvent("Main").OnEvent -= new UIEventOneParameter<bool>.OnEventHandler(OnPressEvent);
    }

    void CreateTownObject(int index)
    {
        string _ResourcesName = "TownSystem/TownObject";
        Object _ResourcesObject = Resources.Load(_ResourcesName);
        // On load failure nothing is added, so the list may hold fewer than nine billboards, which
        // changes the spacing and wrap arithmetic.
        if (_ResourcesObject == null)
        {
            Debug.LogWarning("_ResourcesObject == null");
            return;
        }

        GameObject _TownObject = Instantiate(_ResourcesObject) as GameObject;
      
        m_TownObjectList.Add(_TownObject);

        Transform _PlaneTransform = _TownObject.transform.FindChild("Plane");
        if (_PlaneTransform == null)
        {
            return;
        }

        Texture _Texture = Resources.Load("TownSystem/n" + index) as Texture;
        _PlaneTransform.renderer.material.mainTexture = _Texture;

    }

	// Update is called once per frame
	void Update () {

        // Keys are checked in an else-if chain, so at most one of A, S or Z acts per frame; A and
        // S are ignored while a step is in progress.
        if ((Input.GetKeyDown(KeyCode.A)) && m_RotateType == ERotateType.ERT_NULL)
        {
            m_RotateType = ERotateType.ERT_LEFT;
        }
        else if ((Input.GetKeyDown(KeyCode.S)) && m_RotateType == ERotateType.ERT_NULL)
        {
            m_RotateType = ERotateType.ERT_RIGHT;
        }
        else if(Input.GetKeyDown(KeyCode.Z))
        {
            _ChangeZoomstate();
        }

    	if (m_RotateType != ERotateType.ERT_NULL)
    	{
            if (m_RotateType == ERotateType.ERT_LEFT)
    		{
    			m_CurrentRotateAngle -= TOWN_ROTATE_SPEED;
                // The layers move at different rates, 0.0025 and 0.01 per frame, so the far one
                // scrolls more slowly.
                m_CurrentFarRotateAngle -= 0.0025f;
                m_CurrentNearRotateAngle -= 0.01f;
            }
    		else if (m_RotateType == ERotateType.ERT_RIGHT)
    		{
    			m_CurrentRotateAngle += TOWN_ROTATE_SPEED;
                m_CurrentFarRotateAngle += 0.0025f;
                m_CurrentNearRotateAngle += 0.01f;
    		}

            // About twenty frames of 0.05 reach a full step; left raises the centre index and
            // right lowers it, both wrapping around the list.
            if (Mathf.Abs(m_CurrentRotateAngle) >= 1)
            {
                m_CurrentRotateAngle = 0;
                if (m_RotateType == ERotateType.ERT_LEFT)
                {
                    m_CenterIndex += 1;
                    if (m_CenterIndex >= m_TownObjectList.Count)
                    {
                        m_CenterIndex = 0;
                    }
                }
                else if (m_RotateType == ERotateType.ERT_RIGHT)
                {
                    m_CenterIndex -= 1;
                    if (m_CenterIndex < 0)
                    {
                        m_CenterIndex = m_TownObjectList.Count - 1;
                    }
                }


                m_RotateType = ERotateType.ERT_NULL;
            }

            _UpdateTownDisplay();
            // The far offset is negated, so the two layers scroll in opposite texture directions.
            m_FarBackGroundObject.renderer.material.mainTextureOffset = new Vector2(-m_CurrentFarRotateAngle, 0);
            m_NearBackGroundObject.renderer.material.mainTextureOffset = new Vector2(m_CurrentNearRotateAngle, 0);
    	}

    }

    void _UpdateTownDisplay()
    {
        GameObject _MainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        GameObject _TownObject = null;
        int _Index = 0;
        // A window of m_TownDisplayCount slots centred on m_CenterIndex; with centre 8 and five
        // shown, i runs 6 to 10 and maps to indices 6, 7, 8, 0, 1.
        int _BeginIndex = m_CenterIndex - m_TownDisplayCount / 2;
        int _EndIndex = _BeginIndex + m_TownDisplayCount;

        for (int i = 0; i < m_TownObjectList.Count; ++i)
        {
            _TownObject = m_TownObjectList[i] as GameObject;
            Transform _PlaneTransform = _TownObject.transform.FindChild("Plane");
            _PlaneTransform.renderer.enabled = false;

        }

        for (int i = _BeginIndex; i < _EndIndex; ++i)
        {
            _Index = i;
            // Wraps by one lap only, which holds while the window is no larger than the list.
            if (i < 0)
            {
                _Index = m_TownObjectList.Count + i;
            }
            else if (i >= m_TownObjectList.Count)
            {
                _Index = i - m_TownObjectList.Count;
            }

            _TownObject = m_TownObjectList[_Index] as GameObject;

            Transform _PlaneTransform = _TownObject.transform.FindChild("Plane");
            _PlaneTransform.forward = _MainCamera.transform.up;
            _PlaneTransform.position = m_NearBackGroundObject.transform.position;

            // The angle uses the unwrapped i, so slots stay evenly spaced across the wrap; zoomed
            // out with nine billboards, slot i = 9 sits about 11.4 degrees past centre, plus the
            // current fraction of a step.
            float _AngleScale = 360 / (m_TownObjectList.Count * m_RotateScale);
            float _RotateAngle = _AngleScale * (i - m_CenterIndex);


            _RotateAngle += _AngleScale * m_CurrentRotateAngle;
            _PlaneTransform.Rotate(0, 180, _RotateAngle);

            // After turning by the slot angle, the plane is pushed 80 units along its rotated up
            // from the near background's position, which places it on an arc. It is then re-aimed
            // against the camera's up, moved 45 units along its new up, and flipped.
            _PlaneTransform.position = _PlaneTransform.transform.position - _PlaneTransform.transform.up * 80f;
            _PlaneTransform.forward = -_MainCamera.transform.up;
            _PlaneTransform.position += _PlaneTransform.transform.up * 45f;
            _PlaneTransform.up = -_PlaneTransform.up;
            _PlaneTransform.Rotate(0, 180, 0);
            _PlaneTransform.renderer.enabled = true;
        }
    }
    float m_DragX;
    float m_DragY;
    private void OnPressEvent(bool Press)
    {
        if (Press)
        {
            m_DragX = 0;
            m_DragY = 0;
        }
    }

    public void OnDragEvent(Vector2 Delta)
    {
        m_DragX += Delta.x;
        m_DragY += Delta.y;

        // Horizontal drag past 30 sets the direction even mid-step, and positive X selects left,
        // which raises the centre index.
        if (m_DragX > 30)
        {
            m_RotateType = ERotateType.ERT_LEFT;
            m_DragX = 0;
        }
        else if(m_DragX < -30) 
        {
            m_RotateType = ERotateType.ERT_RIGHT;
            m_DragX = 0;
        }

        // A vertical drag of more than 100 either way toggles the zoom; the total resets so a
        // continued drag can toggle again.
        if (m_DragY > 100)
        {
            _ChangeZoomstate();
            m_DragY = 0;
        }
        else if(m_DragY < -100)
        {
            _ChangeZoomstate();
            m_DragY = 0;
        }
    }

    void _InitDisplayData()
    {
        GameObject _MainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        _MainCamera.transform.position = m_NearBackGroundObject.transform.position;
        //Init different state data
        if (m_ZoomState == EZoom_State.EZS_IN)
        {
            // Zoom-in shows three billboards about 14.8 degrees apart and enables the town UI
            // panel.
            m_RotateScale = ZOOM_IN_ROTATE_SCALE;
            m_TownDisplayCount = ZOOM_IN_TOWN_DISPLAY_COUNT;
            if (m_UIPanel != null)
            {
                m_UIPanel.enabled = true;
            }

            _MainCamera.transform.position = m_ZoomInObject.transform.position;
            // Only the position differs between the two states; both take the zoom-out point's
            // rotation.
            _MainCamera.transform.rotation = m_ZoomoutObject.transform.rotation;
        }
        else if (m_ZoomState == EZoom_State.EZS_OUT)
        {
            m_RotateScale = ZOOM_OUT_ROTATE_SCALE;
            m_TownDisplayCount = ZOOM_OUT_TOWN_DISPLAY_COUNT;
            if (m_UIPanel != null)
            {
                m_UIPanel.enabled = false;
            }

            _MainCamera.transform.position = m_ZoomoutObject.transform.position;
            _MainCamera.transform.rotation = m_ZoomoutObject.transform.rotation;
        }

    }

    void _ChangeZoomstate()
    {
        if (m_ZoomState == EZoom_State.EZS_IN)
        {
            m_ZoomState = EZoom_State.EZS_OUT;
        }
        else if (m_ZoomState == EZoom_State.EZS_OUT)
        {
            m_ZoomState = EZoom_State.EZS_IN;
        }

        // Display data must be set first so the redraw uses the new display count and spacing.
        _InitDisplayData();

        //Update town object display
        _UpdateTownDisplay();
    }
}
