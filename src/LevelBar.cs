using UnityEngine;

/// <summary>
/// Row of level pips: the pips up to the current level are lit, and the next one can be
/// highlighted while an upgrade to it runs.
/// </summary>
public class LevelBar : MonoBehaviour
{
	public UISprite[] pips;
	public Color reachedColor = Color.white;
	public Color emptyColor = Color.grey;
	public Color nextColor = Color.green;

	private int _level;
	private int _levelCount = -1;
	private bool _highlightNextLevel;

	/// <summary>
	/// Number of levels shown; defaults to the number of pips.
	/// </summary>
	public int LevelCount
	{
		get { return _levelCount >= 0 ? _levelCount : (pips != null ? pips.Length : 0); }
		set
		{
			_levelCount = Mathf.Max(0, value);
			Refresh();
		}
	}

	public int CurrentLevel
	{
		get { return _level; }
	}

	public int Level
	{
		set
		{
			_level = Mathf.Max(0, value);
			Refresh();
		}
	}

	public bool HighlightNextLevel
	{
		get { return _highlightNextLevel; }
		set
		{
			_highlightNextLevel = value;
			Refresh();
		}
	}

	private void Refresh()
	{
		if (pips == null)
		{
			return;
		}
		int count = LevelCount;
		for (int i = 0; i < pips.Length; i++)
		{
			UISprite pip = pips[i];
			if (pip == null)
			{
				continue;
			}
			NGUITools.SetActive(pip.gameObject, i < count);
			if (i < _level)
			{
				pip.color = reachedColor;
			}
			else if (i == _level && _highlightNextLevel)
			{
				pip.color = nextColor;
			}
			else
			{
				pip.color = emptyColor;
			}
		}
	}
}
