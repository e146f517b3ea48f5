// Stands in for the UI widget plug-in's UIPlaySound: plays its clip through NGUITools.PlaySound when the object is clicked.
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;

	public float volume = 1f;
	public float pitch = 1f;

	/// <summary>Received as the "OnClick" message.</summary>
	protected void OnClick()
	{
		if (enabled) NGUITools.PlaySound(audioClip, volume, pitch);
	}
}
