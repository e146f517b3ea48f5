// Stands in for the UI widget plug-in's UIEventListener: a component that hands an object's click and press messages to delegates.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	/// <summary>Received as the "OnClick" message.</summary>
	protected void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}

	/// <summary>Received as the "OnPress" message (true on press, false on release).</summary>
	protected void OnPress(bool isPressed)
	{
		if (onPress != null) onPress(gameObject, isPressed);
	}

	/// <summary>The listener on the object, added if it has none.</summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
