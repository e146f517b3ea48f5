// Stands in for the UI widget plug-in's UICamera: the UI's camera and input state (no input here: nothing hovered, last touch at the origin).
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>The camera that sees the UI: the first UICamera's.</summary>
	public static Camera currentCamera;

	/// <summary>The object under the pointer; none without input.</summary>
	public static GameObject hoveredObject;

	/// <summary>Screen position of the last touch or click.</summary>
	public static Vector2 lastTouchPosition = Vector2.zero;

	void Awake()
	{
		if (currentCamera == null) currentCamera = GetComponent<Camera>();
	}

	void OnDestroy()
	{
		Camera cam = GetComponent<Camera>();
		if (cam != null && currentCamera == cam) currentCamera = null;
	}
}
