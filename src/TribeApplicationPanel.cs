/*
 * Controls one row in a tribe panel that shows a player's tribe request. Awake hooks each assigned
 * button to a handler that passes PlayerId and this row's object to ParentPanel. It also
 * subscribes to changes in the game manager's pending requests. OnDestroy undoes both and asks the
 * game manager to process pending requests. The owner sets ParentPanel, PlayerId and requestId,
 * then calls one of the four mode methods to show a single info group.
 */
using UnityEngine;

public class TribeApplicationPanel : MonoBehaviour
{
	internal string requestId = string.Empty;

	public GameObject allowButton;

	public GameObject moreButton;

	public GameObject rejectButton;

	public GameObject cancelButton;

	public GameObject joinButton;

	public GameObject rejectJoinButton;

	public GameObject okButton;

	public GameObject playerInfo;

	public GameObject otherInfo;

	public GameObject inviteInfo;

	public GameObject acceptInfo;

	public UISprite joinSprite;

	public UISprite allowSprite;

	public UILabel NameLabel;

	public UILabel LevelLabel;

	public UILabel GloryLabel;

	private string m_playerId;

	private BaseTribePanel parentPanel;

	public string PlayerId
	{
		get
		{
			return m_playerId;
		}
		set
		{
			m_playerId = value;
		}
	}

	public BaseTribePanel ParentPanel
	{
		get
		{
			return parentPanel;
		}
		set
		{
			parentPanel = value;
		}
	}

	/// <summary>
	/// Handlers come off the same buttons they were added to in Awake. The static event is left so
	/// it no longer calls into a destroyed row.
	/// </summary>
	private void OnDestroy()
	{
		if ((bool)allowButton)
		{
			UIEventListener.Get(allowButton).onClick -= OnAllowClick;
		}
		if ((bool)moreButton)
		{
			UIEventListener.Get(moreButton).onClick -= OnMoreClick;
		}
		if ((bool)rejectButton)
		{
			UIEventListener.Get(rejectButton).onClick -= OnRejectClick;
		}
		if ((bool)cancelButton)
		{
			UIEventListener.Get(cancelButton).onClick -= OnCancelClick;
		}
		if ((bool)okButton)
		{
			UIEventListener.Get(okButton).onClick -= OnOKClick;
		}
		if ((bool)joinButton)
		{
			UIEventListener.Get(joinButton).onClick -= OnJoinClick;
		}
		if ((bool)rejectJoinButton)
		{
			UIEventListener.Get(rejectJoinButton).onClick -= OnRejectJoinClick;
		}
		if ((bool)GameManager.Instance)
		{
			GameManager.Instance.ProcessPendingRequests();
		}
		GameManager.PedingRequestsChanged -= CheckRequestValid;
	}

	private void Awake()
	{
		if ((bool)allowButton)
		{
			UIEventListener.Get(allowButton).onClick += OnAllowClick;
		}
		if ((bool)moreButton)
		{
			UIEventListener.Get(moreButton).onClick += OnMoreClick;
		}
		if ((bool)rejectButton)
		{
			UIEventListener.Get(rejectButton).onClick += OnRejectClick;
		}
		if ((bool)cancelButton)
		{
			UIEventListener.Get(cancelButton).onClick += OnCancelClick;
		}
		if ((bool)okButton)
		{
			UIEventListener.Get(okButton).onClick += OnOKClick;
		}
		if ((bool)joinButton)
		{
			UIEventListener.Get(joinButton).onClick += OnJoinClick;
		}
		if ((bool)rejectJoinButton)
		{
			UIEventListener.Get(rejectJoinButton).onClick += OnRejectJoinClick;
		}
		GameManager.PedingRequestsChanged += CheckRequestValid;
	}

	private void CheckRequestValid()
	{
		// Unity reports a destroyed component as equal to null, so this returns early for a row
		// that has already been destroyed.
		if (this == null)
		{
			return;
		}
		if ((bool)GameManager.Instance)
		{
			// The row stays only while its requestId appears somewhere in the pending list. With
			// no match, including an empty list, the row destroys itself.
			bool flag = true;
			System.Collections.Generic.List<string> pendingRequests = GameManager.Instance.GetPendingRequests();
			for (int i = 0; i < pendingRequests.Count; i++)
			{
				if (pendingRequests[i] == requestId)
				{
					flag = false;
				}
			}
			if (flag)
			{
				Object.Destroy(base.gameObject);
			}
		}
	}

	private void OnOKClick(GameObject go)
	{
		// Every click handler does nothing when ParentPanel is unset.
		if ((bool)ParentPanel)
		{
			ParentPanel.RemoveApplicantRow(PlayerId, base.gameObject);
		}
	}

	private void OnAllowClick(GameObject go)
	{
		if ((bool)ParentPanel)
		{
			ParentPanel.ApproveApplicant(PlayerId, base.gameObject);
		}
	}

	private void OnJoinClick(GameObject go)
	{
		if ((bool)ParentPanel)
		{
			ParentPanel.__n2affde9a6626e357d60e513f(PlayerId, base.gameObject);
		}
	}

	private void OnRejectJoinClick(GameObject go)
	{
		if ((bool)ParentPanel)
		{
			ParentPanel.RejectInvitation(PlayerId, base.gameObject);
		}
	}

	private void OnRejectClick(GameObject go)
	{
		if ((bool)ParentPanel)
		{
			ParentPanel.DeclineMember(PlayerId, base.gameObject);
		}
	}

	private void OnMoreClick(GameObject go)
	{
		if ((bool)ParentPanel)
		{
			// Unlike the other handlers, this one passes only the player id and no row object.
			ParentPanel.OpenPlayerProfile(PlayerId);
		}
	}

	private void OnCancelClick(GameObject go)
	{
		if ((bool)ParentPanel)
		{
			ParentPanel.OnCancelJoinRequest(PlayerId, base.gameObject);
		}
	}

	/// <summary>
	/// Each mode method shows one of the four info groups and hides the other three, skipping any
	/// group that is not assigned.
	/// </summary>
	internal void SetPlayerInfoModeEnabled()
	{
		if ((bool)playerInfo)
		{
			NGUITools.SetActive(playerInfo, true);
		}
		if ((bool)otherInfo)
		{
			NGUITools.SetActive(otherInfo, false);
		}
		if ((bool)inviteInfo)
		{
			NGUITools.SetActive(inviteInfo, false);
		}
		if ((bool)acceptInfo)
		{
			NGUITools.SetActive(acceptInfo, false);
		}
	}

	internal void SetOtherInfoModeEnabled(bool hasFreeRequestSlot)
	{
		if ((bool)playerInfo)
		{
			NGUITools.SetActive(playerInfo, false);
		}
		if ((bool)otherInfo)
		{
			NGUITools.SetActive(otherInfo, true);
			// Without a free request slot, the allow button is disabled and its sprite greyed.
			// allowButton and allowSprite must then be assigned, and nothing in this class
			// re-enables them if the method is later called with true.
			if (!hasFreeRequestSlot)
			{
				UIButton component = allowButton.GetComponent<UIButton>();
				if ((bool)component)
				{
					component.enabled = false;
				}
				allowSprite.color = Color.grey;
			}
		}
		if ((bool)inviteInfo)
		{
			NGUITools.SetActive(inviteInfo, false);
		}
		if ((bool)acceptInfo)
		{
			NGUITools.SetActive(acceptInfo, false);
		}
	}

	internal void SetInviteInfoModeEnabled(bool hasFreeRequestSlot)
	{
		if ((bool)playerInfo)
		{
			NGUITools.SetActive(playerInfo, false);
		}
		if ((bool)otherInfo)
		{
			NGUITools.SetActive(otherInfo, false);
		}
		if ((bool)inviteInfo)
		{
			NGUITools.SetActive(inviteInfo, true);
			// Same rule as the other mode: joinButton and joinSprite must be assigned, and the
			// greyed join button stays disabled for this row.
			if (!hasFreeRequestSlot)
			{
				UIButton component = joinButton.GetComponent<UIButton>();
				if ((bool)component)
				{
					component.enabled = false;
				}
				joinSprite.color = Color.grey;
			}
		}
		if ((bool)acceptInfo)
		{
			NGUITools.SetActive(acceptInfo, false);
		}
	}

	internal void SetAcceptInfoModeEnabled()
	{
		if ((bool)playerInfo)
		{
			NGUITools.SetActive(playerInfo, false);
		}
		if ((bool)otherInfo)
		{
			NGUITools.SetActive(otherInfo, false);
		}
		if ((bool)inviteInfo)
		{
			NGUITools.SetActive(inviteInfo, false);
		}
		if ((bool)acceptInfo)
		{
			NGUITools.SetActive(acceptInfo, true);
		}
	}
}
