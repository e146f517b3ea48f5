// Stand-in for the touch-gesture plug-in's Gesture events. The engine stand-in has no touch screen or
// mouse (UnityEngine.Input reports none), so no gesture is ever detected and no event is raised.
using System;
using UnityEngine;

public class Gesture : MonoBehaviour
{
	public delegate void Mouse1DownHandler(Vector2 pos);

	public static event Mouse1DownHandler onMouse1DownE;
	public static event Action<DragInfo> onDraggingE;
	public static event Action<DragInfo> onMFDraggingE;
	public static event Action<PinchInfo> onPinchE;
	public static event Action<RotateInfo> onRotateE;
}
