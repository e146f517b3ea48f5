/*
 * Turns gesture events into camera moves on an RtsCamera on the same object. The event handlers
 * only store this frame's drag delta, finger count, pinch and rotate amounts. Update reads these
 * to pan, tilt, rotate and zoom the camera, then zeroes them, so a frame with no events moves
 * nothing. While any finger is down, the camera's dampening values are raised by a factor, and any
 * real move notifies TouchManager and blocks building touches.
 */
using UnityEngine;

#pragma warning disable 0618

[AddComponentMenu("Camera-Control/RtsCamera-Touch")]
public class RtsCameraTouch : MonoBehaviour
{
    public bool OneFingerPan = true;

    /// <summary>
    /// Multiplier applied to all four of the camera's dampening values while touches are active.
    /// </summary>
    public float DampeningCoeffWhenMoving = 2f;

    public bool DistanceDependantSpeed = true;
    /// <summary>
    /// Speed multipliers at the nearest and farthest distance; with both at 1, distance has no
    /// effect.
    /// </summary>
    public float MinimumCoefficient = 1f;
    public float MaximumCoefficient = 1f;

    public bool AllowPan;               //1 finger
    public bool PanBreaksFollow;        //1 finger
    public float PanSpeed;              //1 finger

    public bool AllowRotate;            //2 finger
    public float RotateSpeed;           //2 finger

    public bool AllowTilt;              //2 finger
    public float TiltSpeed;             //2 finger

    public bool AllowZoom;              //2 finger
    public float ZoomSpeed;             //2 finger

    public bool SimulateWithMouse;

    private RtsCamera rtsCam;
    private float moveX;
    private float moveY;
    private int touchCount;

    /// <summary>
    /// Pinch and rotate amounts from the latest events, already scaled and sign-flipped; they are
    /// cleared at the end of every Update.
    /// </summary>
    public float m_PinchMagnitude;
    public float m_RotateMagnitude;

    /// <summary>
    /// Dampening values read from the camera in Start, so the touch multiplier is applied to the
    /// original values each frame and never compounds.
    /// </summary>
    float savedMoveDampening;
    float savedRotationDampening;
    float savedZoomDampening;
    float savedTiltDampening;

    //----------------------------------------------------------------------------

    protected void Reset()
    {
        // Editor defaults; the saved dampenings of 5 are replaced in Start by the camera's own
        // values.
        OneFingerPan = true;

        AllowPan = true;
        PanBreaksFollow = true;
        PanSpeed = 50f;

        AllowRotate = true;
        RotateSpeed = 360f;

        AllowTilt = true;
        TiltSpeed = 200f;

        AllowZoom = true;
        ZoomSpeed = 500f;

        SimulateWithMouse = false;

        moveX = 0;
        moveY = 0;
        touchCount = Input.touchCount;
        m_PinchMagnitude = 0;
        m_RotateMagnitude = 0;

        savedMoveDampening = 5.0f;
        savedRotationDampening = 5.0f;
        savedZoomDampening = 5.0f;
        savedTiltDampening = 5.0f;
    }
    //----------------------------------------------------------------------------

    protected void Start()
    {
        rtsCam = gameObject.GetComponent<RtsCamera>();

        savedMoveDampening = rtsCam.MoveDampening;
        savedRotationDampening = rtsCam.RotationDampening;
        savedZoomDampening = rtsCam.ZoomDampening;
        savedTiltDampening = rtsCam.TiltDampening;
    }
    //----------------------------------------------------------------------------

    protected void Update()
    {
        if (rtsCam == null)
            return;

        bool moved = false;

        //----------------------------------------------------------------------------
        // calc how much speed we should be using based on how far from the bottom we are
        float minMaxDist;
        float currSpeedCoefficient = 1;
        if (DistanceDependantSpeed)
        {
            // Example: MinDistance 10, MaxDistance 110 and CurrDistance 60 give 50 / 100 = 0.5,
            // halfway between the two coefficients. Mathf.Lerp keeps t within 0 to 1.
            minMaxDist = rtsCam.CurrDistance - rtsCam.MinDistance;
            if (minMaxDist < 0)
            {
                minMaxDist = 0;
            }
            if (minMaxDist > rtsCam.MaxDistance)
            {
                minMaxDist = rtsCam.MaxDistance;
            }

            float t = minMaxDist / (rtsCam.MaxDistance - rtsCam.MinDistance);
            currSpeedCoefficient = Mathf.Lerp(MinimumCoefficient, MaximumCoefficient, t);
        }
        //----------------------------------------------------------------------------
        if (!rtsCam.FreezeForThisFrame && !rtsCam.Freeze)
        {
            // With the camera's Smoothing on, amounts are applied per frame without scaling;
            // otherwise they are scaled by real frame time, capped at 0.1 s.
            float deltaTime = 1f;
            if (!rtsCam.Smoothing)
                deltaTime = Mathf.Min(0.1f, RealTime.deltaTime);

            if (AllowZoom)
            {
                if (SimulateWithMouse)
                {
                    // Mouse simulation replaces the pinch amount with the scroll axis times 10.
                    m_PinchMagnitude = Input.GetAxis(StringTable.LookupString(-1075541167)) * 10;
                }

                if (Mathf.Abs(m_PinchMagnitude) > Mathf.Epsilon)
                {
                    float delta = m_PinchMagnitude;
                    rtsCam.Distance -= delta * ZoomSpeed * deltaTime;

                    moved = true;
                }
            }

            // OneFingerPan swaps which finger count pans and which one tilts and rotates.
            int oneFinger = OneFingerPan ? 1 : 2;
            int twoFinger = OneFingerPan ? 2 : 1;

            if (touchCount > 0)
            {
                if (AllowPan && touchCount == oneFinger)
                {
                    // Example: a 50-pixel drag gives a moveX of 1.0; with PanSpeed 50, a
                    // coefficient of 1 and unscaled deltaTime, the step of -50 is clamped to -5.
                    float x = Mathf.Clamp(-1 * moveX * PanSpeed * currSpeedCoefficient * deltaTime, -5f, 5f);
                    float z = Mathf.Clamp(-1 * moveY * PanSpeed * currSpeedCoefficient * deltaTime, -5f, 5f);

                    rtsCam.AddToPosition(x, 0, z);

                    // Steps of 0.1 or less still move the camera, but they neither end follow nor
                    // count as a move.
                    if (Mathf.Abs(x) > 0.1f || Mathf.Abs(z) > 0.1f)
                    {
                        if (PanBreaksFollow)
                            rtsCam.EndFollow();
                        moved = true;
                    }
                }
                else if (touchCount >= twoFinger)
                {
                    if (AllowTilt && Mathf.Abs(moveY) > Mathf.Epsilon)
                    {
                        float delta = moveY;
                        rtsCam.Tilt -= delta * TiltSpeed * deltaTime;

                        moved = true;
                    }

                    if (AllowRotate)
                    {
                        float delta = moveX;

                        // The larger of the horizontal drag and the rotate gesture wins, and the
                        // resulting angle is limited to 10 degrees per frame.
                        if (Mathf.Abs(m_RotateMagnitude) > Mathf.Abs(moveX))
                            delta = m_RotateMagnitude;

                        if (Mathf.Abs(delta) > Mathf.Epsilon)
                        {
                            float angle = Mathf.Clamp(delta * RotateSpeed * deltaTime, -10f, 10f);
                            rtsCam.Rotation += angle;

                            moved = true;
                        }
                    }
                }
            }
        }
        //----------------------------------------------------------------------------
        if (touchCount > 0)
        {
            // Raised while fingers are down and restored from the saved values once none are.
            rtsCam.MoveDampening = savedMoveDampening * DampeningCoeffWhenMoving;
            rtsCam.RotationDampening = savedRotationDampening * DampeningCoeffWhenMoving;
            rtsCam.ZoomDampening = savedZoomDampening * DampeningCoeffWhenMoving;
            rtsCam.TiltDampening = savedTiltDampening * DampeningCoeffWhenMoving;
        }
        else
        {
            rtsCam.MoveDampening = savedMoveDampening;
            rtsCam.RotationDampening = savedRotationDampening;
            rtsCam.ZoomDampening = savedZoomDampening;
            rtsCam.TiltDampening = savedTiltDampening;
        }

        //----------------------------------------------------------------------------
        if (moved)
        {
            if (TouchManager.onTouchMovesCamera != null)
                TouchManager.onTouchMovesCamera();

            if (BuildingManager.Instance)
                BuildingManager.Instance.canTouchBuilding = false;

        }

        // Cleared so the next frame acts only on events that arrive before it.
        moveX = 0;
        moveY = 0;
        touchCount = 0;
        m_PinchMagnitude = 0;
        m_RotateMagnitude = 0;
    }
    void OnEnable()
    {
        Gesture.onDraggingE += OnDragging;
        Gesture.onMFDraggingE += OnDragging;
        Gesture.onPinchE += OnPinch;
        Gesture.onRotateE += OnRotate;
    }
    void OnDisable()
    {
        Gesture.onDraggingE -= OnDragging;
        Gesture.onMFDraggingE -= OnDragging;
        Gesture.onPinchE -= OnPinch;
        Gesture.onRotateE -= OnRotate;
    }
    void OnDragging(DragInfo dragInfo)
    {
        // Mouse drags count only with SimulateWithMouse, and only the touch drag with index 0 is
        // used.
        if (dragInfo.isMouse && !SimulateWithMouse)
            return;
        if (!dragInfo.isMouse && dragInfo.index > 0)
            return;

        // Drag pixels are scaled by 0.02; for the mouse, the finger count becomes index + 1.
        moveX = dragInfo.delta.x * 0.02f;
        moveY = dragInfo.delta.y * 0.02f;
        touchCount = dragInfo.fingerCount;

        if (dragInfo.isMouse)
        {
            touchCount = dragInfo.index + 1;
        }
    }
    void OnPinch(PinchInfo pinchInfo)
    {
        m_PinchMagnitude = pinchInfo.magnitude * -0.02f;
    }
    void OnRotate(RotateInfo rotInfo)
    {
        m_RotateMagnitude = rotInfo.magnitude * -0.2f;

        // A rotate gesture forces the two-finger count so that Update takes the tilt and rotate
        // branch.
        touchCount = OneFingerPan ? 2 : 1;
    }
    /// <summary>
    /// A one-finger double tap raycasts up to 200 units from the tapped point and jumps the camera
    /// to the hit.
    /// </summary>
    void OnTap(Tap tap)
    {
        if (tap.count < 2 || tap.fingerCount > 1)
            return;

        if (rtsCam == null)
            return;

        Ray ray = GetComponent<Camera>().ScreenPointToRay(tap.pos);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 200))
            rtsCam.JumpTo(hit.point, false);
    }
}
