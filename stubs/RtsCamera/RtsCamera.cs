// Stand-in for the RTS camera plug-in's RtsCamera: an orbit camera that looks at a point on the ground
// (or follows a target) from a distance, turned by Rotation (yaw) and Tilt (pitch) and shifted by
// Offset; each frame the current values ease toward the wished ones and the transform is placed.
// Freeze and FreezeForThisFrame tell the input controllers (RtsCameraTouch) to leave it alone.
using UnityEngine;

public class RtsCamera : MonoBehaviour
{
	public static RtsCamera instance;

	public float MinDistance = 8f;
	public float MaxDistance = 85f;
	public float MinTilt = 0f;
	public float MaxTilt = 85f;

	public float MoveDampening = 5f;
	public float ZoomDampening = 5f;
	public float RotationDampening = 5f;
	public float TiltDampening = 5f;

	/// <summary>Ease toward the wished values (true) or take them at once (false).</summary>
	public bool Smoothing = true;

	/// <summary>Camera input is ignored while set.</summary>
	public bool Freeze;

	/// <summary>Camera input is ignored for the rest of this frame; cleared at the end of each frame.</summary>
	public bool FreezeForThisFrame;

	/// <summary>Added to the point looked at (shakes and framing).</summary>
	public Vector3 Offset;

	/// <summary>The wished distance from the point looked at, within MinDistance and MaxDistance.</summary>
	public float Distance
	{
		get { return distance; }
		set { distance = Mathf.Clamp(value, MinDistance, MaxDistance); }
	}

	/// <summary>The distance the camera is at now.</summary>
	public float CurrDistance
	{
		get { return currDistance; }
		set { currDistance = value; }
	}

	/// <summary>The wished yaw, in degrees.</summary>
	public float Rotation
	{
		get { return rotation; }
		set { rotation = value; }
	}

	/// <summary>The wished pitch, in degrees down from level, within MinTilt and MaxTilt.</summary>
	public float Tilt
	{
		get { return tilt; }
		set { tilt = Mathf.Clamp(value, MinTilt, MaxTilt); }
	}

	/// <summary>The wished point to look at.</summary>
	public Vector3 LookAt
	{
		get { return lookAt; }
	}

	/// <summary>The transform being followed, or null.</summary>
	public Transform FollowTarget
	{
		get { return followTarget; }
	}

	float distance = 30f;
	float currDistance = 30f;
	float rotation;
	float currRotation;
	float tilt = 45f;
	float currTilt = 45f;
	Vector3 lookAt;
	Vector3 currLookAt;
	Transform followTarget;

	void Awake()
	{
		instance = this;

		// Starts from where the transform already looks: its angles, and the point at the current
		// distance in front of it.
		Vector3 euler = transform.eulerAngles;
		rotation = currRotation = euler.y;
		float pitch = euler.x > 180f ? euler.x - 360f : euler.x;
		tilt = currTilt = Mathf.Clamp(pitch, MinTilt, MaxTilt);
		distance = currDistance = Mathf.Clamp(distance, MinDistance, MaxDistance);
		lookAt = currLookAt = transform.position + transform.forward * currDistance;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	void LateUpdate()
	{
		ForcedUpdate();
		FreezeForThisFrame = false;
	}

	/// <summary>Moves the current values toward the wished ones by one frame and places the transform now.</summary>
	public void ForcedUpdate()
	{
		if (followTarget != null)
			lookAt = followTarget.position;

		if (Smoothing)
		{
			float dt = Time.deltaTime;
			currLookAt = Vector3.Lerp(currLookAt, lookAt, dt * MoveDampening);
			currDistance = Mathf.Lerp(currDistance, distance, dt * ZoomDampening);
			currRotation = Mathf.LerpAngle(currRotation, rotation, dt * RotationDampening);
			currTilt = Mathf.LerpAngle(currTilt, tilt, dt * TiltDampening);
		}
		else
		{
			currLookAt = lookAt;
			currDistance = distance;
			currRotation = rotation;
			currTilt = tilt;
		}

		Quaternion orientation = Quaternion.Euler(currTilt, currRotation, 0f);
		transform.rotation = orientation;
		transform.position = currLookAt + Offset - orientation * Vector3.forward * currDistance;
	}

	/// <summary>Moves the point looked at by x to the camera's right, z to its front (along the ground) and y up; ends nothing.</summary>
	public void AddToPosition(float x, float y, float z)
	{
		lookAt += Quaternion.Euler(0f, rotation, 0f) * new Vector3(x, y, z);
	}

	/// <summary>Looks at target from now on; with snap, the camera is there at once.</summary>
	public void Follow(Transform target, bool snap)
	{
		followTarget = target;
		if (target != null)
		{
			lookAt = target.position;
			if (snap)
				currLookAt = lookAt;
		}
	}

	public void EndFollow()
	{
		followTarget = null;
	}

	/// <summary>Stops following and looks at position, gliding there or, with instant, at once.</summary>
	public void JumpTo(Vector3 position, bool instant = false)
	{
		EndFollow();
		lookAt = position;
		if (instant)
			currLookAt = position;
	}

	public void JumpTo(Transform target, bool instant = false)
	{
		JumpTo(target.position, instant);
	}

	public void JumpTo(GameObject target, bool instant = false)
	{
		JumpTo(target.transform.position, instant);
	}
}
