/*
 * Drives one of the arrow buttons that pages the nearby-players list up or down through the parent
 * panel. While a page loads, a spinner replaces the arrow. Start shows the player's rank next to
 * the arrow, or hides it when the rank is zero or above the maximum rank.
 */
using UnityEngine;

public class ToplistBrowse : MonoBehaviour
{
	public TopLists parentPanel;
	public bool browseUp;
	public DisplayRudder loadingRudder;
	public UISprite arrow;
	public BoxCollider arrowCollider;
	public UILabel rumLabel;
	public UISprite rumIcon;
	
	void Start ()
	{
		if (rumLabel != null)
		{
			// Rank 0 hides only the rank label and icon, and the arrow stays clickable.
			if (GameManager.Instance.Rank == 0)
			{
				rumLabel.enabled = false;
				if (rumIcon) rumIcon.enabled = false;
			}
			else if (GameManager.Instance.Rank > GameManager.Instance.GetMaxRank())
			{
				// Above the maximum rank, the arrow and its collider are also disabled, so clicks
				// stop reaching OnClick.
				rumLabel.enabled = false;
				if (rumIcon) rumIcon.enabled = false;
				if (arrow) arrow.enabled = false;
				if (arrowCollider) arrowCollider.enabled = false;
			}
			else
			{
				rumLabel.text = GameManager.Instance.Rank.ToString();
			}
		}
		if (loadingRudder != null && loadingRudder.gameObject)
			loadingRudder.Init(loadingRudder.gameObject, Vector3.zero, Vector3.one*0.5f);
	}
	
	void OnClick ()
	{
		if (parentPanel != null)
		{
			// Showing the spinner first disables the collider, which blocks repeat clicks while
			// the request runs.
			ShowRudder(true);
			if (browseUp) parentPanel.BrowseUpNearbyPlayers();
			else parentPanel.BrowseDownNearbyPlayers();
		}
	}
	
	/// <summary>
	/// Arrow and collider are always the inverse of the spinner; the rank display too when a rank is set.
	/// </summary>
	public void ShowRudder(bool enabled)
	{
		if (arrow) arrow.enabled = !enabled;
		if (arrowCollider) arrowCollider.enabled = !enabled;
		if (rumIcon) rumIcon.enabled = !enabled && GameManager.Instance.Rank != 0;
		if (rumLabel) rumLabel.enabled = !enabled && GameManager.Instance.Rank != 0;
		if (loadingRudder) loadingRudder.SetActive(enabled);
	}
}
