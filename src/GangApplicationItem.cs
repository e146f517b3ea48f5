/*
 * Drives one gang list row that shows either an invitation the player received or an application
 * waiting for approval. Init fills the name and emblem from a JSON record and stores its _id, and
 * ShowInvitation or ShowPendingApproval then picks which button group is visible. Button clicks go
 * to the BaseTribePanel passed to Init, with the player ID from GameManager and, for most actions,
 * the stored tribe ID. Listeners are added in Awake and removed in OnDestroy, which also refreshes
 * the tribe state.
 */
using UnityEngine;

public class GangApplicationItem : MonoBehaviour
{

    public GameObject _invitationButtons;
    public GameObject _pendingButtons;

    public GameObject _rejectButton;
    public GameObject _acceptButton;
    public GameObject _cancelButton;
    public GameObject _infoButton;


    public UILabel _gangName;
    public UILabel _description;

    public UISprite _iconEdge;
    public UISprite _iconSymbol;
    public UISprite _iconBack;

	private string _inviteTribeId;
	/// <summary>
	/// Read-only from outside; the value is set only through SetTribeId during Init.
	/// </summary>
	public string _tribeId  { 
		get {
			return _inviteTribeId;
		}
	}

	void SetTribeId(string tribeId)
	{
		this._inviteTribeId = tribeId;
	}
	
    private BaseTribePanel _parent;




    void Awake()
    {
        if (_infoButton)
        {
            UIEventListener.Get(_infoButton).onClick += OnInfoClicked;
        }

        if (_cancelButton)
        {
            UIEventListener.Get(_cancelButton).onClick += OnCancelClicked;

        }

        if (_rejectButton)
        {
            UIEventListener.Get(_rejectButton).onClick += OnRejectClicked;

        }

        if (_acceptButton)
        {
            UIEventListener.Get(_acceptButton).onClick += OnAcceptClicked;

        }
    }

    void OnDestroy()
    {


        if (_infoButton)
        {
            UIEventListener.Get(_infoButton).onClick -= OnInfoClicked;
        }

        if (_cancelButton)
        {
            UIEventListener.Get(_cancelButton).onClick -= OnCancelClicked;

        }

        if (_rejectButton)
        {
            UIEventListener.Get(_rejectButton).onClick -= OnRejectClicked;

        }

        if (_acceptButton)
        {
            UIEventListener.Get(_acceptButton).onClick -= OnAcceptClicked;

        }
		// Destroying a row triggers a tribe state refresh, skipped when GameManager has no
		// instance.
		if (GameManager.Instance != null) {
			GameManager.Instance.RefreshTribeState ();
		}
    }


    public void Init(JSONObject data, BaseTribePanel parentPanel)
    {
        // Without an _id field, the tribe ID stays null and the info, cancel and accept handlers
        // pass it along as null.
        if (data.HasField("_id"))
        {
            SetTribeId(data["_id"].str);
        }

        this._parent = parentPanel;

        if (data.HasField("name"))
        {
            _gangName.text = data["name"].str;
        }

        var tribeEmblemVal = 0;
        var gangColor1 = BaseTribePanel.EmblemColor.DarkBlue;
        var gangColor2 = BaseTribePanel.EmblemColor.LightGreen;

        if (data.HasField("color1"))
        {
            // Color names are parsed without regard to case, so darkblue matches DarkBlue;
            // Enum.Parse throws for a name not in EmblemColor, and a missing field keeps the
            // default color.
            gangColor1 = (BaseTribePanel.EmblemColor)System.Enum.Parse(typeof(BaseTribePanel.EmblemColor), data["color1"].str, true);
        }

        if (data.HasField("color2"))
        {
            gangColor2 = (BaseTribePanel.EmblemColor)System.Enum.Parse(typeof(BaseTribePanel.EmblemColor), data["color2"].str, true);
        }

        if (data.HasField("symbol"))
        {
            // The number is truncated to int and appended to the sprite prefix, e.g. 7 gives
            // PXLxxx_emblem_7; without the field, emblem 0 is used.
            tribeEmblemVal = (int)data["symbol"].n;
        }

        _iconBack.color = BaseTribePanel.EnumToColor(gangColor1);
        // color1 fills the background, and color2 is shared by the symbol and the edge.
        _iconSymbol.color = _iconEdge.color = BaseTribePanel.EnumToColor(gangColor2);
        _iconSymbol.spriteName = "PXLxxx_emblem_" + tribeEmblemVal;



    }

    public void ShowInvitation()
    {
        NGUITools.SetActive(_pendingButtons, false);
        NGUITools.SetActive(_invitationButtons, true);

        // The info button gets a different x position in each mode: 350 for invitations and 525
        // for pending applications.
        _infoButton.transform.localPosition = new Vector3(350, 0, 0);
        _description.text = Language.Get("L_GANG_INVITATION_TEXT", "Tribe");
    }

    public void ShowPendingApproval()
    {
        NGUITools.SetActive(_invitationButtons, false);
        NGUITools.SetActive(_pendingButtons, true);

        _infoButton.transform.localPosition = new Vector3(525, 0, 0);
        _description.text = Language.Get("L_GANG_PENDING_TEXT", "Tribe"); 

    }


    void OnInfoClicked(GameObject junk)
    {
        GUIManager.Instance.OpenProfile(_tribeId, PanelContainer.ContainerID.GANGPROFILE);
    }

    void OnCancelClicked(GameObject junk)
    {
        if (_parent != null)
        {
            _parent.CancelApplication(GameManager.Instance.GetPlayerId(), _tribeId, gameObject);
        }
    }

    void OnRejectClicked(GameObject junk)
    {
        if (_parent != null)
        {
            // Reject passes only the player ID and this row, not the tribe ID.
            _parent.RejectInvitation(GameManager.Instance.GetPlayerId(), gameObject);
        }
    }

    void OnAcceptClicked(GameObject junk)
    {
        if (_parent != null)
        {
            _parent.AcceptInvitation(GameManager.Instance.GetPlayerId(), _tribeId, gameObject);
        }
    }
}
