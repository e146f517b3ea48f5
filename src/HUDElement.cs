using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks a HUD object as one of the HUD's elements. The static calls show, hide, lock and unlock
/// elements by kind (ALL stands for every kind) for every marked object at once; an object marked
/// later takes on its kind's current state when it starts.
/// The tutorials unlock the kinds one by one; with no main tutorial left every kind is unlocked.
/// </summary>
public class HUDElement : MonoBehaviour
{
	private static readonly List<HUDElement> s_elements = new List<HUDElement>();
	private static readonly Dictionary<eHUDElement, bool> s_shown = new Dictionary<eHUDElement, bool>();
	private static readonly HashSet<eHUDElement> s_unlocked = new HashSet<eHUDElement>();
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

	/// <summary>
	/// A kind is unlocked once a tutorial unlocked it, and every kind is once no main tutorial is
	/// left to do.
	/// </summary>
	public static bool IsUnlocked(eHUDElement element)
	{
		if (TutorialsManager.Instance == null || !TutorialsManager.Instance.AnyMainTutorialsLeftToDo())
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
		if (element == eHUDElement.ALL)
		{
			foreach (eHUDElement value in System.Enum.GetValues(typeof(eHUDElement)))
			{
				if (value != eHUDElement.ALL && value != eHUDElement.NONE)
				{
					s_unlocked.Add(value);
				}
			}
		}
		else
		{
			s_unlocked.Add(element);
		}
		ApplyAll();
	}

	public static void Lock(eHUDElement element)
	{
		if (element == eHUDElement.ALL)
		{
			s_unlocked.Clear();
		}
		else
		{
			s_unlocked.Remove(element);
		}
		ApplyAll();
	}

	/// <summary>
	/// Locks every kind and forgets which were shown or hidden, when the tutorial progress is
	/// (re)loaded.
	/// </summary>
	public static void ResetUnlocked()
	{
		s_unlocked.Clear();
		s_shown.Clear();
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
}
