using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Static helpers the scripts share: start-up, objects kept across levels, time texts, 2D distances
/// on the ground plane, screen positions of world points and enum parsing.
/// </summary>
public static class ToolKit
{
	public enum ProportionScale
	{
		Automatic,
		Width,
		Height
	}

	private static bool s_Initialized = false;

	// Objects handed to DontDestroyOnLoad, so each is marked once.
	private static readonly List<GameObject> s_Persistent = new List<GameObject>();

	// Layer masks of the ground the buildings stand on, looked up in Initialize.
	private static int s_GroundMask = ~0;

	/// <summary>
	/// Called from the Loader as the first thing of the start scene; a later call does nothing.
	/// </summary>
	public static void Initialize()
	{
		if (s_Initialized)
			return;

		s_Initialized = true;
		Loader.StartupTime = Time.realtimeSinceStartup;

		int ground = LayerMask.NameToLayer("Ground");
		int terrain = LayerMask.NameToLayer("Terrain");
		int mask = 0;
		if (ground >= 0) mask |= 1 << ground;
		if (terrain >= 0) mask |= 1 << terrain;
		s_GroundMask = mask != 0 ? mask : ~0;
	}

	/// <summary>
	/// Keeps the object (and so its managers) alive when a new level loads; each object is marked once.
	/// </summary>
	public static void DontDestroyOnLoad(GameObject go)
	{
		if (go == null)
			return;

		s_Persistent.RemoveAll(x => x == null);
		if (s_Persistent.Contains(go))
			return;

		// Only a root object survives a level load, so the whole tree is kept from its root.
		Transform root = go.transform.root;
		UnityEngine.Object.DontDestroyOnLoad(root != null ? root.gameObject : go);
		s_Persistent.Add(go);
	}

	/// <summary>
	/// Forwards the language change of the language panel to everything that listens to the game's
	/// language change.
	/// </summary>
	public static Action ChangeLanguage = OnChangeLanguage;

	private static void OnChangeLanguage()
	{
		if (GameManager.Instance != null)
		{
			string language = GameManager.Instance.GetLanguage();
			if (!string.IsNullOrEmpty(language) && language != Language.CurrentLanguageString())
			{
				Language.SwitchLanguage(language);
			}
		}
	}

	#region animations

	/// <summary>
	/// Stops the legacy animations playing on the object and its children.
	/// </summary>
	public static void ClearAnimations(GameObject go)
	{
		if (go == null)
			return;

		Animation[] animations = go.GetComponentsInChildren<Animation>(true);
		for (int i = 0; i < animations.Length; i++)
			StopAll(animations[i]);
	}

	/// <summary>
	/// Stops every legacy animation of the loaded objects (before a level change).
	/// </summary>
	public static void ClearAllAnimations()
	{
		Animation[] animations = UnityEngine.Object.FindObjectsOfType<Animation>();
		for (int i = 0; i < animations.Length; i++)
			StopAll(animations[i]);
	}

	private static void StopAll(Animation animation)
	{
		if (animation == null)
			return;
		foreach (AnimationState state in animation)
		{
			if (state != null)
				animation.Stop(state.name);
		}
	}

	/// <summary>
	/// Gives the sprite the size of its atlas image, scaled so that it keeps the size the layout set
	/// on the chosen side (Automatic: the longer side).
	/// </summary>
	public static void MakeProportional(UISprite sprite, ProportionScale scale)
	{
		if (sprite == null)
			return;

		int width = sprite.width;
		int height = sprite.height;
		sprite.MakePixelPerfect();
		int pixelWidth = sprite.width;
		int pixelHeight = sprite.height;
		if (pixelWidth <= 0 || pixelHeight <= 0)
		{
			sprite.width = width;
			sprite.height = height;
			return;
		}

		bool byWidth = scale == ProportionScale.Width
			|| (scale == ProportionScale.Automatic && pixelWidth >= pixelHeight);
		if (byWidth)
		{
			sprite.width = width;
			sprite.height = Mathf.RoundToInt(width * (float)pixelHeight / pixelWidth);
		}
		else
		{
			sprite.height = height;
			sprite.width = Mathf.RoundToInt(height * (float)pixelWidth / pixelHeight);
		}
	}

	#endregion

	#region text

	public static bool ConsistsOfWhiteSpace(string text)
	{
		if (text == null)
			return true;

		for (int i = 0; i < text.Length; i++)
		{
			if (!char.IsWhiteSpace(text[i]))
				return false;
		}
		return true;
	}

	/// <summary>
	/// Days, hours, minutes and seconds, largest units first, e.g. "1d 2h 3m 4s"; zero units are left out.
	/// </summary>
	public static string GetTimeAsString(TimeSpan time)
	{
		if (time.TotalSeconds < 1)
			return "0s";

		StringBuilder sb = new StringBuilder();
		if (time.Days > 0) sb.Append(time.Days).Append("d ");
		if (time.Hours > 0) sb.Append(time.Hours).Append("h ");
		if (time.Minutes > 0) sb.Append(time.Minutes).Append("m ");
		if (time.Seconds > 0) sb.Append(time.Seconds).Append("s");
		return sb.ToString().TrimEnd();
	}

	/// <summary>
	/// Hours (days folded in) and minutes, e.g. "26h 5m"; under a minute, the seconds.
	/// </summary>
	public static string GetTimeAsStringHoursMinutesOnly(TimeSpan time)
	{
		if (time.TotalMinutes < 1)
			return Mathf.Max(0, time.Seconds) + "s";

		int hours = (int)time.TotalHours;
		if (hours > 0)
			return hours + "h " + time.Minutes + "m";
		return time.Minutes + "m";
	}

	/// <summary>
	/// The two largest units only, e.g. "2d 3h" or "5m 10s"; with clock true as "hh:mm:ss".
	/// </summary>
	public static string GetTimeAsShortString(TimeSpan time, bool clock)
	{
		if (time < TimeSpan.Zero)
			time = TimeSpan.Zero;

		if (clock)
		{
			return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
		}
		if (time.Days > 0)
			return time.Days + "d " + time.Hours + "h";
		if (time.Hours > 0)
			return time.Hours + "h " + time.Minutes + "m";
		if (time.Minutes > 0)
			return time.Minutes + "m " + time.Seconds + "s";
		return time.Seconds + "s";
	}

	/// <summary>
	/// Writes how long ago something happened (the largest unit) into the builder.
	/// </summary>
	public static void TimeLeftToString(TimeSpan time, ref StringBuilder text)
	{
		if (text == null)
			text = new StringBuilder();
		text.Length = 0;

		if (time < TimeSpan.Zero)
			time = TimeSpan.Zero;

		if (time.TotalDays >= 1)
			text.Append((int)time.TotalDays).Append('d');
		else if (time.TotalHours >= 1)
			text.Append((int)time.TotalHours).Append('h');
		else if (time.TotalMinutes >= 1)
			text.Append((int)time.TotalMinutes).Append('m');
		else
			text.Append((int)time.TotalSeconds).Append('s');
	}

	/// <summary>
	/// Parses an enum member by name (case-insensitive); on failure the value stays as it was.
	/// </summary>
	public static bool TryParseEnum<T>(ref T value, string text) where T : struct
	{
		if (string.IsNullOrEmpty(text))
			return false;

		T parsed;
		if (Enum.TryParse<T>(text.Trim(), true, out parsed) && Enum.IsDefined(typeof(T), parsed))
		{
			value = parsed;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Parses an enum member by name (case-insensitive); on failure the value is the type's default.
	/// </summary>
	public static bool TryParseEnum<T>(out T value, string text, bool ignoreCase = true) where T : struct
	{
		value = default(T);
		if (string.IsNullOrEmpty(text))
			return false;

		T parsed;
		if (Enum.TryParse<T>(text.Trim(), ignoreCase, out parsed) && Enum.IsDefined(typeof(T), parsed))
		{
			value = parsed;
			return true;
		}
		return false;
	}

	#endregion

	#region geometry

	public static float Distance2D(Vector3 a, Vector3 b)
	{
		return Mathf.Sqrt(SqrDistance2D(a, b));
	}

	public static float SqrDistance2D(Vector3 a, Vector3 b)
	{
		float dx = a.x - b.x;
		float dz = a.z - b.z;
		return dx * dx + dz * dz;
	}

	/// <summary>
	/// Distance of the point from the segment a-b.
	/// </summary>
	public static float DistancePointLine(Vector3 point, Vector3 a, Vector3 b)
	{
		return Vector3.Magnitude(ProjectPointLine(point, a, b) - point);
	}

	/// <summary>
	/// The point of the segment a-b nearest to the given point.
	/// </summary>
	public static Vector3 ProjectPointLine(Vector3 point, Vector3 a, Vector3 b)
	{
		Vector3 rhs = point - a;
		Vector3 direction = b - a;
		float length = direction.magnitude;
		if (length <= Mathf.Epsilon)
			return a;

		Vector3 lhs = direction / length;
		float t = Mathf.Clamp(Vector3.Dot(lhs, rhs), 0f, length);
		return a + lhs * t;
	}

	/// <summary>
	/// True when the point lies to the right of the line from start through end, seen from above.
	/// </summary>
	public static bool IsPointOnRightSide(Vector3 start, Vector3 end, Vector3 point)
	{
		return ((end.x - start.x) * (point.z - start.z) - (end.z - start.z) * (point.x - start.x)) < 0f;
	}

	/// <summary>
	/// The length of the path along its corners.
	/// </summary>
	public static float GetPathLength(NavMeshPath path)
	{
		if (path == null)
			return 0f;

		// The corners are read by name, as the navigation stand-in may keep them to itself.
		System.Reflection.PropertyInfo cornersProperty = path.GetType().GetProperty("corners");
		Vector3[] corners = cornersProperty != null ? cornersProperty.GetValue(path, null) as Vector3[] : null;
		if (corners == null || corners.Length < 2)
			return 0f;

		float length = 0f;
		for (int i = 1; i < corners.Length; i++)
		{
			length += Vector3.Distance(corners[i - 1], corners[i]);
		}
		return length;
	}

	/// <summary>
	/// Moves the position down onto the ground below it (searching from the given height above);
	/// false, and the position unchanged, when there is no ground below.
	/// </summary>
	public static bool DropToGround(ref Vector3 position, float height)
	{
		RaycastHit hit;
		Vector3 origin = position + Vector3.up * height;
		if (Physics.Raycast(new Ray(origin, Vector3.down), out hit, height * 2f + 1000f, s_GroundMask))
		{
			position.y = hit.point.y;
			return true;
		}
		return false;
	}

	/// <summary>
	/// The ground point in the middle of the screen; without ground, the point of the plane y = 0.
	/// </summary>
	public static Vector3 TraceGroundCenterOfScreen()
	{
		Camera camera = Camera.main;
		if (camera == null)
			return Vector3.zero;

		Ray ray = camera.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f));
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 10000f, s_GroundMask))
			return hit.point;

		if (Mathf.Abs(ray.direction.y) > Mathf.Epsilon)
		{
			float t = -ray.origin.y / ray.direction.y;
			if (t > 0f)
				return ray.origin + ray.direction * t;
		}
		return new Vector3(ray.origin.x, 0f, ray.origin.z);
	}

	/// <summary>
	/// The position of a world point in the UI's space: pixels from the middle of the screen.
	/// </summary>
	public static Vector3 GetPositionOnScreen(Vector3 worldPosition)
	{
		Camera camera = Camera.main;
		if (camera == null)
			return Vector3.zero;

		Vector3 screen = camera.WorldToScreenPoint(worldPosition);
		return new Vector3(screen.x - Screen.width * 0.5f, screen.y - Screen.height * 0.5f, 0f);
	}

	#endregion
}
