using UnityEngine;

/// <summary>
/// A category tab of the build menu: a lock icon while the category is locked, a badge with the
/// number of buildings that can be placed now, and a highlight while the tab is selected.
/// </summary>
public class BuildMenuCategory : MonoBehaviour
{
	public GameObject _highlight;
	public GameObject _lock;
	public GameObject _amountBadge;
	public UILabel _amountLabel;

	private bool locked;
	private int amount;

	public bool Locked
	{
		get { return locked; }
		set
		{
			locked = value;
			if (_lock != null)
			{
				NGUITools.SetActive(_lock, locked);
			}
			ShowAmount();
		}
	}

	/// <summary>The badge shows while the count is above zero and the tab is unlocked.</summary>
	public int Amount
	{
		get { return amount; }
		set
		{
			amount = value;
			ShowAmount();
		}
	}

	public bool Selected
	{
		get { return _highlight != null && _highlight.activeSelf; }
	}

	private void ShowAmount()
	{
		if (_amountLabel != null)
		{
			_amountLabel.text = amount.ToString();
		}
		if (_amountBadge != null)
		{
			NGUITools.SetActive(_amountBadge, amount > 0 && !locked);
		}
	}
}
