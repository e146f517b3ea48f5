using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks a HUD object as one of the HUD's elements. The static calls show, hide, lock and unlock
/// elements by kind (ALL stands for every kind) for every marked object at once; an object marked
/// later takes on its kind's current state when it starts.
/// Unlocked kinds are kept in the player prefs. With nothing kept (a player who never started the
/// tutorials on this device) every kind counts as unlocked; ResetUnlocked, at a fresh start, locks
/// them all.
/// </summary>
public class HUDElement : MonoBehaviour
{
	private const string UNLOCKED_PREFS_KEY = "HUDElement_Unlocked";

	private static readonly List<HUDElement> s_elements = new List<HUDElement>();
	private static readonly Dictionary<eHUDElement, bool> s_shown = new Dictionary<eHUDElement, bool>();
	private static HashSet<eHUDElement> s_unlocked;
	private static bool s_allUnlocked;
	private static bool s_hudButtonsHidden;

	public eHUDElement ElementType;

	private void Awake()
	{
		if (!s_elements.Contains(this))
		{
			s_elements.Add(this);
		}
	}

	private void Start()
	{
		Apply();
	}

	private void OnDestroy()
	{
		s_elements.Remove(this);
	}

	public static void ShowElement(eHUDElement element)
	{
		SetShown(element, true);
	}

	public static void HideElement(eHUDElement element)
	{
		SetShown(element, false);
	}

	public static bool IsUnlocked(eHUDElement element)
	{
		LoadUnlocked();
		if (s_allUnlocked)
		{
			return true;
		}
		if (element == eHUDElement.ALL)
		{
			foreach (eHUDElement value in System.Enum.GetValues(typeof(eHUDElement)))
			{
				if (value != eHUDElement.ALL && value != eHUDElement.NONE && !s_unlocked.Contains(value))
				{
					return false;
				}
			}
			return true;
		}
		return s_unlocked.Contains(element);
	}

	public static void Unlock(eHUDElement element)
	{
		LoadUnlocked();
		if (element == eHUDElement.ALL)
		{
			s_allUnlocked = true;
		}
		else if (!s_allUnlocked)
		{
			s_unlocked.Add(element);
		}
		SaveUnlocked();
	}

	public static void Lock(eHUDElement element)
	{
		LoadUnlocked();
		if (element == eHUDElement.ALL)
		{
			s_allUnlocked = false;
			s_unlocked.Clear();
		}
		else
		{
			if (s_allUnlocked)
			{
				// Every other kind stays unlocked.
				s_allUnlocked = false;
				s_unlocked.Clear();
				foreach (eHUDElement value in System.Enum.GetValues(typeof(eHUDElement)))
				{
					if (value != eHUDElement.ALL && value != eHUDElement.NONE)
					{
						s_unlocked.Add(value);
					}
				}
			}
			s_unlocked.Remove(element);
		}
		SaveUnlocked();
	}

	/// <summary>
	/// Locks every kind, for a fresh start of the tutorials.
	/// </summary>
	public static void ResetUnlocked()
	{
		LoadUnlocked();
		s_allUnlocked = false;
		s_unlocked.Clear();
		s_shown.Clear();
		SaveUnlocked();
	}

	/// <summary>
	/// Hides every marked object, whatever its kind's state, until ShowAllHudButtons.
	/// </summary>
	public static void HideAllHudButtons()
	{
		s_hudButtonsHidden = true;
		ApplyAll();
	}

	/// <summary>
	/// Gives every marked object back the state of its kind.
	/// </summary>
	public static void ShowAllHudButtons()
	{
		s_hudButtonsHidden = false;
		ApplyAll();
	}

	private static void SetShown(eHUDElement element, bool shown)
	{
		if (element == eHUDElement.ALL)
		{
			s_shown.Clear();
			foreach (eHUDElement value in System.Enum.GetValues(typeof(eHUDElement)))
			{
				if (value != eHUDElement.ALL)
				{
					s_shown[value] = shown;
				}
			}
		}
		else
		{
			s_shown[element] = shown;
		}
		ApplyAll();
	}

	/// <summary>
	/// A kind never shown or hidden explicitly follows its lock.
	/// </summary>
	private static bool IsShown(eHUDElement element)
	{
		if (s_hudButtonsHidden)
		{
			return false;
		}
		// An object of no kind is only hidden with all HUD buttons.
		if (element == eHUDElement.NONE)
		{
			return true;
		}
		bool shown;
		if (s_shown.TryGetValue(element, out shown))
		{
			return shown;
		}
		return IsUnlocked(element);
	}

	private static void ApplyAll()
	{
		for (int i = s_elements.Count - 1; i >= 0; i--)
		{
			if (s_elements[i] == null)
			{
				s_elements.RemoveAt(i);
				continue;
			}
			s_elements[i].Apply();
		}
	}

	private void Apply()
	{
		bool shown = IsShown(ElementType);
		if (gameObject.activeSelf != shown)
		{
			gameObject.SetActive(shown);
		}
	}

	private static void LoadUnlocked()
	{
		if (s_unlocked != null)
		{
			return;
		}
		s_unlocked = new HashSet<eHUDElement>();
		if (!PlayerPrefs.HasKey(UNLOCKED_PREFS_KEY))
		{
			s_allUnlocked = true;
			return;
		}
		string saved = PlayerPrefs.GetString(UNLOCKED_PREFS_KEY, string.Empty);
		if (saved == "*")
		{
			s_allUnlocked = true;
			return;
		}
		foreach (string part in saved.Split(','))
		{
			int value;
			if (int.TryParse(part, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value) && System.Enum.IsDefined(typeof(eHUDElement), value))
			{
				s_unlocked.Add((eHUDElement)value);
			}
		}
	}

	private static void SaveUnlocked()
	{
		if (s_allUnlocked)
		{
			PlayerPrefs.SetString(UNLOCKED_PREFS_KEY, "*");
		}
		else
		{
			List<string> parts = new List<string>();
			foreach (eHUDElement value in s_unlocked)
			{
				parts.Add(((int)value).ToString(System.Globalization.CultureInfo.InvariantCulture));
			}
			PlayerPrefs.SetString(UNLOCKED_PREFS_KEY, string.Join(",", parts.ToArray()));
		}
		PlayerPrefs.Save();
	}
}
