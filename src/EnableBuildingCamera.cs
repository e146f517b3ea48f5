using UnityEngine;

/// <summary>
/// Keeps the camera that renders a building preview running only while the preview image is
/// shown.
/// </summary>
public class EnableBuildingCamera : MonoBehaviour
{
	private RtsCamera _buildingCamera;

	public RtsCamera buildingCamera
	{
		get { return _buildingCamera; }
		set
		{
			_buildingCamera = value;
			SetCameraEnabled(isActiveAndEnabled);
		}
	}

	private void OnEnable()
	{
		SetCameraEnabled(true);
	}

	private void OnDisable()
	{
		SetCameraEnabled(false);
	}

	private void SetCameraEnabled(bool value)
	{
		if (_buildingCamera != null)
		{
			_buildingCamera.enabled = value;
		}
	}
}
