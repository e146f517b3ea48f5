using UnityEngine;

/// <summary>
/// The pearl shop window: its header shows the player's pearls, and the store inside it lists
/// the offers.
/// </summary>
public class PearlPanel : MonoBehaviour
{
	public UILabel pearlAmountLabel;
	public PearlStore store;

	private void Start()
	{
		Refresh();
	}

	/// <summary>
	/// Call after the pearl balance changed: updates the header amount and the offers' state.
	/// </summary>
	public void Refresh()
	{
		if (pearlAmountLabel != null && GameManager.Instance != null)
		{
			pearlAmountLabel.text = GameManager.Instance.GetGems().ToString();
		}
		if (store == null)
		{
			store = GetComponentInChildren<PearlStore>();
		}
		if (store != null)
		{
			store.RefreshItems();
		}
	}
}
