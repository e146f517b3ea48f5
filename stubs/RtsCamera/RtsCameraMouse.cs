// Stand-in for the RTS camera plug-in's RtsCameraMouse, the mouse controller of an RtsCamera. The
// engine stand-in has no mouse (UnityEngine.Input reports none), so it never moves the camera.
using UnityEngine;

public class RtsCameraMouse : MonoBehaviour
{
}
