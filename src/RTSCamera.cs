/*
 * Moves and turns this camera each frame from touch and scroll-wheel input. Update builds a
 * wished-for position (m_OrbitTarget) and rotation (m_OrbitCamRotation), then eases the transform
 * toward them. Zoom comes from the scroll axis plus a smoothed pinch signal from FivePointerTwist,
 * and pushes the target along the view direction. One-finger drags slide the target over the
 * ground, and two fingers also orbit it around a pivot found by raycasting from the screen centre.
 * All of this is skipped while a building is held or an in-game window is open, and any camera
 * move notifies TouchManager and blocks building touches.
 */
using UnityEngine;

#pragma warning disable 0109, 0219

public class RTSCamera : MonoBehaviour
{
    /// <summary>
    /// Smoothed pinch signal: each frame it becomes the average of itself and 0.07 times
    /// FivePointerTwist. A steady outward pinch gives 0.035, then 0.0525, and tends toward 0.07;
    /// once the pinch stops it halves toward zero.
    /// </summary>
    float m_Zoom = 0f;

    float m_Speed0;
    float m_Speed1;

    Vector2 m_Fresh = new Vector2(0.0f, 0.0f);
    Vector2 m_Old = new Vector2(0.0f, 0.0f);

    public GameObject CameraHolder = null;
    Vector3 m_TargetHolderPos = Vector3.zero;


    Vector3 m_LookAtPos = new Vector3(-30f, 0f, -13f);
    Vector3 m_FavoriteCenter = new Vector3(0f, 0f, 0f);

    public int DragSpeed = 220;
    public int OrbitSpeed = 300;
    public int ZoomSpeed = 300;


    public float minPinchSpeed = 12.0f;
    public float varianceInDistances = 10.0f;

    public float m_MinDistanceBlah = 8.0f;
    public float m_MaxDistance = 85f;
    public float m_MinHeight = 1.0f;
    public float m_MaxHeight = 999f;
    /// <summary>
    /// Share of DragSpeed, OrbitSpeed and ZoomSpeed used near m_MinDistanceBlah; each speed is
    /// lerped from this share up to its full value as the distance grows.
    /// </summary>
    public float m_SpeedFactorAtMin = 0.3f;
    /// <summary>
    /// Distance from the wished-for position to the pivot, refreshed whenever a new pivot is taken;
    /// it scales zoom and drag speed.
    /// </summary>
    float m_OrbitCurrDistance = 30;
    /// <summary>
    /// Pitch limits in degrees for orbiting, keeping the view between nearly level and 80 degrees
    /// downward.
    /// </summary>
    float m_OrbitMinRotX = 1;
    float m_OrbitMaxRotX = 80;
    Vector3 m_OrbitTarget = Vector3.zero;
    /// <summary>
    /// Orbit pivot in world space; a zero vector means none is chosen, which makes the next touch
    /// frame raycast a new one.
    /// </summary>
    Vector3 m_OrbitMouseDownPos = Vector3.zero;
    Quaternion m_OrbitCamRotation = Quaternion.identity;
    int m_OrbitTouchCount = 0;

    float m_OrbitCurrRotation_X_Axis;
    float m_OrbitCurrRotation_Y_Axis;
    /// <summary>
    /// Set once a pinch zoom is clearly under way, so two-finger orbiting stays off until the
    /// finger count changes or all fingers lift.
    /// </summary>
    bool m_PreventClick = false;
    /// <summary>
    /// Seeds the orbit state from the scene: aims at the found object's position (or the default
    /// m_LookAtPos), then copies the resulting angles, position and rotation so the first Update
    /// has nothing to ease toward.
    /// </summary>
    void Awake()
    {
        if (CameraHolder != null)
            m_TargetHolderPos = CameraHolder.transform.localPosition;


        GameObject favCenter = GameObject.Find(StringTable.LookupString(-1075568022));
        if (favCenter)
            m_LookAtPos = favCenter.transform.position;

        transform.LookAt(m_LookAtPos);

        m_OrbitCurrRotation_Y_Axis = transform.eulerAngles.y;
        m_OrbitCurrRotation_X_Axis = transform.eulerAngles.x;

        m_OrbitTarget = transform.position;
        m_OrbitCamRotation = transform.rotation;
    }

    void Update()
    {
        // Capping at 0.1 s keeps a long frame from causing a big jump and keeps the dt*10 easing
        // factors below at most 1.
        float _cappedDeltaTime = Mathf.Min(0.1f, Time.deltaTime);

        // Zoom------------------------------------------------------
        float curr_five_pointer_zoom = FivePointerTwist() * 0.07f;
        m_Zoom = (m_Zoom + curr_five_pointer_zoom) * 0.5f;
        float zoom = Input.GetAxis(StringTable.LookupString(-1075541167)) * 16f * ZoomSpeed * _cappedDeltaTime;

        {
            float currDistance = m_OrbitCurrDistance;
            currDistance = Mathf.Max(m_MinDistanceBlah, Mathf.Min(m_MaxDistance, currDistance));
            // Worked example with the defaults: a distance of 30 gives t = (30 - 8) / 77 ≈ 0.29
            // and a speed of Lerp(90, 300, 0.29) ≈ 150, so zoom slows down up close.
            float m_CurrZoomSpeed = Mathf.Lerp(ZoomSpeed * m_SpeedFactorAtMin, ZoomSpeed, Mathf.InverseLerp(m_MinDistanceBlah, m_MaxDistance, currDistance));
            zoom += m_Zoom * m_CurrZoomSpeed * 10.0f * _cappedDeltaTime;
            // Limits one frame's move along the view to 5 units either way.
            zoom = Mathf.Clamp(zoom, -5f, 5f);
        }

        if (zoom != 0)
        {
            Vector3 v = GetComponent<Camera>().transform.forward * zoom;
            float currDist = Vector3.Distance(transform.position + v, m_LookAtPos);

            bool canZoom = true;
            // Zooming out is refused when the step would put the camera more than m_MaxDistance
            // from m_LookAtPos.
            if (zoom < 0 && currDist > m_MaxDistance)
                canZoom = false;
            if (zoom > 0)
            {
                // Zooming in is refused when something under the screen centre is closer than
                // m_MinDistanceBlah; with no hit the distance stays at m_MaxDistance and zoom goes
                // ahead.
                Ray ray = GetComponent<Camera>().ScreenPointToRay(new Vector2(Screen.width / 2, Screen.height / 2));
                float distance = m_MaxDistance;
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, distance))
                    distance = hit.distance;

                if (distance < m_MinDistanceBlah)
                    canZoom = false;
            }

            if (canZoom)
            {
                m_OrbitTarget += v;
                // Only a clear pinch blocks orbiting: m_Zoom must exceed 0.05, which takes two
                // outward frames. Wheel zoom alone does not block it.
                if (Mathf.Abs(m_Zoom) > 0.05f)
                    m_PreventClick = true;
            }
        }

        // Dragging

        Vector3 _camFwd = GetComponent<Camera>().transform.forward;
        _camFwd.y = 0;
        _camFwd.Normalize();

        Camera _myCam = GetComponent<Camera>();

        // Camera input is ignored while a building is held or any in-game window is shown.
        bool _doReorienting = true;
        if (BuildingManager.Instance)
            _doReorienting = !BuildingManager.Instance.isBuildingHeld;

        if (_doReorienting && GUIManager.Instance)
            _doReorienting = !GUIManager.Instance.AnyInGameWindowVisible();

        if (_doReorienting)
        {
            Vector3 _doAdditionalMove = Vector3.zero;

            if (Input.touchCount > 0)
            {
                float currDistance = m_OrbitCurrDistance;
                currDistance = Mathf.Max(m_MinDistanceBlah, Mathf.Min(m_MaxDistance, currDistance));
                // Same distance-based speed curve as zoom, applied to DragSpeed.
                float _dragSpeed = Mathf.Lerp(DragSpeed * m_SpeedFactorAtMin, DragSpeed, Mathf.InverseLerp(m_MinDistanceBlah, m_MaxDistance, currDistance));
                Touch touch = Input.GetTouch(0);
                Vector2 _touchDrag2d = touch.deltaPosition / 100f;
                // "forward" holds the camera's right axis, and "right" is that axis turned 90
                // degrees in the ground plane, which is the flat forward direction. The negative
                // signs make the ground follow the finger, so dragging up moves the target
                // backward.
                Vector3 forward = _myCam.transform.right;
                Vector3 right = new Vector3(-forward.z, 0, forward.x);
                _doAdditionalMove = forward * -_touchDrag2d.x * _dragSpeed * _cappedDeltaTime + right * -_touchDrag2d.y * _dragSpeed * _cappedDeltaTime;

                // A new pivot is taken on the first touch frame after a reset or whenever the
                // finger count changes. It is the point on the screen-centre ray at the first hit,
                // or m_MaxDistance out if nothing is hit.
                if (m_OrbitMouseDownPos.sqrMagnitude == 0 || Input.touchCount != m_OrbitTouchCount)
                {
                    Ray ray = _myCam.ScreenPointToRay(new Vector2(Screen.width / 2, Screen.height / 2));
                    float distance = m_MaxDistance;
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit, distance))
                        distance = hit.distance;

                    m_OrbitMouseDownPos = ray.origin + (ray.direction * distance);

                    m_OrbitCurrDistance = Vector3.Distance(m_OrbitTarget, m_OrbitMouseDownPos);
                    Debug.Log(StringTable.LookupString(-1075567939) + distance);
                }

                Debug.DrawLine(_myCam.transform.position, m_OrbitMouseDownPos, Color.red, 0f, true);
            }

            if (Input.touchCount > 1)
            {
                var touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Moved)
                {
                    // Orbit runs only when no pinch is under way; the pan move computed above is
                    // still added afterwards, so both apply in the same frame.
                    if (Mathf.Abs(m_Zoom) < .01f && !m_PreventClick)
                    {
                        var mora = Input.GetTouch(0);
                        Vector2 _touchMora2d = mora.deltaPosition / 100f;
                        float currDistance = Vector3.Distance(m_OrbitTarget, m_OrbitMouseDownPos);
                        currDistance = Mathf.Max(m_MinDistanceBlah, Mathf.Min(m_MaxDistance, currDistance));
                        float rotateSpeed = Mathf.Lerp(OrbitSpeed * m_SpeedFactorAtMin, OrbitSpeed, Mathf.InverseLerp(m_MinDistanceBlah, m_MaxDistance, currDistance));

                        m_OrbitCurrRotation_Y_Axis += _touchMora2d.x * rotateSpeed * 0.1f;
                        m_OrbitCurrRotation_X_Axis -= _touchMora2d.y * rotateSpeed * 0.1f;

                        m_OrbitCurrRotation_X_Axis = Mathf.Clamp(m_OrbitCurrRotation_X_Axis, m_OrbitMinRotX, m_OrbitMaxRotX);

                        m_OrbitCamRotation = Quaternion.Euler(m_OrbitCurrRotation_X_Axis, m_OrbitCurrRotation_Y_Axis, 0);

                        // Places the target currDistance behind the pivot along the new rotation,
                        // so the camera circles the pivot at a fixed range.
                        Vector3 rotDist = new Vector3(0, 0, -currDistance);
                        m_OrbitTarget = m_OrbitCamRotation * rotDist + m_OrbitMouseDownPos;

                        if (TouchManager.onTouchMovesCamera != null)
                            TouchManager.onTouchMovesCamera();

                        if (BuildingManager.Instance)
                            BuildingManager.Instance.canTouchBuilding = false;

                    }
                }
            }

            if (_doAdditionalMove.magnitude > 0.01f)
            {
                Vector3 clampedMove = _doAdditionalMove;
                m_OrbitTarget += clampedMove;

                if (TouchManager.onTouchMovesCamera != null)
                    TouchManager.onTouchMovesCamera();

                if (BuildingManager.Instance)
                    BuildingManager.Instance.canTouchBuilding = false;
            }

            // The height clamp applies to the target, so the eased position cannot settle outside
            // m_MinHeight to m_MaxHeight.
            m_OrbitTarget.y = Mathf.Clamp(m_OrbitTarget.y, m_MinHeight, m_MaxHeight);

            // Eases by a share of dt*10 each frame: about 0.17 at 60 fps, and a full snap when the
            // frame is capped at 0.1 s.
            transform.position = Vector3.Lerp(transform.position, m_OrbitTarget, _cappedDeltaTime * 10f);
            transform.rotation = Quaternion.Slerp(transform.rotation, m_OrbitCamRotation, _cappedDeltaTime * 10f);

            // When fingers lift or their count changes, orbiting is allowed again; the pivot is
            // dropped only if a pinch was still under way.
            if (Input.touchCount == 0 || Input.touchCount != m_OrbitTouchCount)
            {
                m_PreventClick = false;
                if (Mathf.Abs(m_Zoom) > .05f)
                    m_OrbitMouseDownPos = Vector3.zero;
            }
        }

        // Recorded every frame, even when input is ignored, so the comparisons above see the
        // previous frame's count.
        m_OrbitTouchCount = Input.touchCount;

        if (CameraHolder != null)
        {
            // Eases the holder's localPosition toward the value saved from its localPosition in
            // Awake, at the slower dt*3 rate.
            CameraHolder.transform.localPosition = Vector3.Lerp(CameraHolder.transform.localPosition, m_TargetHolderPos, _cappedDeltaTime * 3f);
        }
    }

    /// <summary>
    /// Returns 1 for a spreading two-finger pinch, -1 for a closing one and 0 otherwise. There must
    /// be exactly two touches, both moving, and the separation must change by more than
    /// varianceInDistances pixels since the last frame. Each finger must also move faster than
    /// minPinchSpeed pixels per second. Example: fingers 200 px apart moving to 215 px give a
    /// deltaDistance of 15, and 15 - 10 &gt; 0 returns 1 if both fingers are fast enough.
    /// </summary>
    float FivePointerTwist()
    {
        float deltaDistance;

        if (Input.touchCount == 2)
        {
            var touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Moved)
            {
                var mora = Input.GetTouch(1);
                if (mora.phase == TouchPhase.Moved)
                {
                    m_Fresh = Input.GetTouch(0).position - Input.GetTouch(1).position;
                    // Last frame's positions are rebuilt by subtracting each touch's
                    // deltaPosition.
                    m_Old = (Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition) -
                        (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition);

                    deltaDistance = m_Fresh.magnitude - m_Old.magnitude;

                    m_Speed0 = Input.GetTouch(0).deltaPosition.magnitude / Input.GetTouch(0).deltaTime;
                    m_Speed1 = Input.GetTouch(1).deltaPosition.magnitude / Input.GetTouch(1).deltaTime;

                    if (deltaDistance + varianceInDistances < 0 && m_Speed0 > minPinchSpeed && m_Speed1 > minPinchSpeed)
                        return -1f;
                    if (deltaDistance - varianceInDistances > 0 && m_Speed0 > minPinchSpeed && m_Speed1 > minPinchSpeed)
                        return 1f;
                }
            }
        }

        return 0f;
    }

}
