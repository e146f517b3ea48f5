using System.Collections;
using UnityEngine;

/// <summary>
/// Dialog shown when a special gift is placed: the player writes a message for the gift's finder.
/// OK stores the message and its author on the gift and places it; cancel only closes the dialog
/// and leaves the gift being moved.
/// </summary>
public class LeaveMessageDialog : MonoBehaviour
{
	public Building parentBuilding;
	public UIInput messageInput;
	public GameObject okButton;
	public GameObject cancelButton;
	public int characterLimit = 140;

	private bool _placing;

	private void Start()
	{
		if (messageInput != null)
		{
			messageInput.characterLimit = characterLimit;
			messageInput.value = string.Empty;
		}
		if (okButton != null)
		{
			UIEventListener.Get(okButton).onClick += OnOkClicked;
		}
		if (cancelButton != null)
		{
			UIEventListener.Get(cancelButton).onClick += OnCancelClicked;
		}
	}

	private void OnDestroy()
	{
		if (okButton != null)
		{
			UIEventListener.Get(okButton).onClick -= OnOkClicked;
		}
		if (cancelButton != null)
		{
			UIEventListener.Get(cancelButton).onClick -= OnCancelClicked;
		}
	}

	private void OnOkClicked(GameObject go)
	{
		if (_placing || parentBuilding == null)
		{
			return;
		}
		_placing = true;
		string message = messageInput != null ? messageInput.value : string.Empty;
		parentBuilding.Data.messageText = message ?? string.Empty;
		parentBuilding.Data.messageAuthor = GameManager.Instance.GetPlayerId();
		parentBuilding.Data.messageAuthorName = GameManager.Instance.GetPlayerName();
		StartCoroutine(PlaceGift(parentBuilding));
	}

	private void OnCancelClicked(GameObject go)
	{
		if (_placing)
		{
			return;
		}
		GUIManager.Instance.HideCurrentInGamePanel();
	}

	/// <summary>
	/// Like any new building, the gift is sent to the backend and placed once the manager holds
	/// its data.
	/// </summary>
	private IEnumerator PlaceGift(Building building)
	{
		BuildingManager.Instance.AddBuildingDataToBackEnd(building.Data);
		while (building != null && !BuildingManager.Instance.ContainsData(building.Data))
		{
			yield return null;
		}
		if (building != null)
		{
			building.PlaceBuilding(true, true);
		}
		GUIManager.Instance.HideCurrentInGamePanel();
	}
}
