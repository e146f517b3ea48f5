using System;
using UnityEngine;

// takes a callback to get the text from the input when you hit OK
// if you hit cancel, the callback isn't called
public class FriendRequestDialog : MonoBehaviour
{
	public UILabel titleTextLabel;
	public UILabel charCountLabel;	// this should be hidden in the UIInput control
	public UILabel NotorityLabel;
	public UILabel levelLabel;
	public UILabel playerNameLabel;
	public UILabel gangNameLabel;
	public UIInput messageInput;
	public UILabel messageLabel;
	public GameObject contentsObject; // All of the UI that has to wait for server
						// info to be complete.
	//
	// player band UI
	//
	public UISprite playerClanEdge;
    public UISprite playerClanSymbol;
    public UISprite playerClanBGCenter;
    public UILabel playerNameHeader;
		
	private string playerID	= string.Empty;
	private string playerClan	= string.Empty;
	private bool mainRudderSet	= false;
	private bool mainRudderHidden	= false;
	private bool playerDone	= false;	// have we gotten the info back from the
		// server about this player.
	private bool clanDone	= false;	// Same as above, but for the player's
		// clan.
	public int characterLimit = 160;
	private bool isFacebook	= true;
    private int charNum = 0;

	public DisplayRudder mainRudderScript;
	public GameObject mainRudderPosition;
    internal Action<string> okCallback;
    internal Action cancelCallback;

    void ShowContents( )
    {
        // Contents appear only after the player reply. For a non-Facebook player they also wait
        // for the clan reply; a Facebook player never waits on the clan.
        if ( ( isFacebook && playerDone )
            || ( !isFacebook && playerDone
            && clanDone ) )
        {
            HideMainRudder( false );
            NGUITools.SetActive( contentsObject, true );
        }
    }

    internal void HideMainRudder( bool hide )
    {
        if ( mainRudderScript )
        {
            mainRudderScript.SetActive( hide, -10 );
            mainRudderHidden = hide;
        }
    }

    /// <summary>
    /// Shows the friend request dialog.
    /// </summary>
    /// <param name='isFacebookFriend'>
    /// Set to true if you want the clan to be facebook.
    /// </param>
    /// <param name='dialogTitle'>
	/// Dialog title.
    /// </param>
    /// <param name='dialogMessage'>
	/// Dialog message.
    /// </param>
    /// <param name='modifyPlayerID'>
	/// The ID of the player that you want this to be interacting with.
	/// This will fill in the player and clan info of a friend or an add from the second search panel.
	/// The server returns that info to it is grabs that info and populates the dialog
	/// then gets the clan info and populates the próper areas.
    /// </param>
    internal void ShowFriendRequestDialog( bool isFacebookFriend,
        string dialogTitle,
        string dialogMessage,
        string modifyPlayerID )
    {
        // The rudder is initialised only once per dialog instance, on the first call. It falls
        // back to this object when no position is set.
        if ( mainRudderScript && mainRudderSet == false )
        {	// set the main rudder stuff...
            if ( mainRudderPosition )
            {
                mainRudderScript.Init( mainRudderPosition );
            }
            else
            {
                mainRudderScript.Init( gameObject );
            }
            mainRudderSet = true;
        }
        // The rudder and contents stay hidden until ShowContents runs after the server replies.
        HideMainRudder( true );
        // make sure the contents of this popup are hidden...
        NGUITools.SetActive( contentsObject, false );

        // Facebook friends keep the character counter; other players have it hidden.
        isFacebook = isFacebookFriend;
        if ( !isFacebook && charCountLabel != null && charCountLabel.gameObject != null )
        {
            NGUITools.SetActive( charCountLabel.gameObject, false );
        }
        if ( titleTextLabel )
        {
            titleTextLabel.text = dialogTitle;
        }
        if ( messageLabel != null )
        {
            messageLabel.text = dialogMessage;
        }
        if ( gangNameLabel != null && isFacebook == true )
        {
            gangNameLabel.text = Language.Get( "FACEBOOK", "levelScreen" );
        }
        playerID = modifyPlayerID;
        // The root's own collider and input are switched off, so only messageInput takes clicks
        // and typing.
        BoxCollider boxCollider = GetComponent<BoxCollider>();
        if ( boxCollider )
        {
            boxCollider.enabled = false;
        }
        UIInput inputControl = GetComponent<UIInput>();
        if ( inputControl )
        {
            inputControl.enabled = false;
        }

        if ( messageInput != null )
        {
            // The input uses the same limit that the remaining-count label subtracts from.
            messageInput.characterLimit = characterLimit;
            EventDelegate.Add( messageInput.onChange, OnInputChange );
        }

        NetworkManager.Instance.Send_Request( new PlayerRequest( playerID, true, UpdatePlayerInfo ) );
    }

    protected int GetInt( JSONObject jsonObj, string key )
    {
        // A missing key gives 0, and a fraction is truncated, so 12.7 becomes 12.
        return jsonObj[key] == null ? 0 : ( int )jsonObj[key].n;
    }

    protected string GetString( JSONObject jsonObj, string key )
    {
        // A missing key gives an empty string rather than null.
        return jsonObj[key] == null ? string.Empty : jsonObj[key].str;
    }

    void UpdatePlayerInfo( string data )
    {
        // make sure this UI wasn't closed before we got here...
        if ( this == null )
        {
            return; // cancel because we are dead
        }
        JSONObject jsonObj = new JSONObject( data, -2, false, false );
        if ( jsonObj == null )
        {
            return;
        }

        PlayerInfo player = new PlayerInfo( playerID, jsonObj );

        if ( NotorityLabel != null )
        {
            NotorityLabel.text = player.notoriety.ToString();
        }
        if ( playerNameLabel != null )
        {
            if ( isFacebook )
            {
                playerNameLabel.text =
                    Language.Get( "FRIENDREQUEST_FACEBOOK_PLAYERNAME", "levelScreen" )
                    + ": " + player.name;
            }
            else
            {
                playerNameLabel.text = player.name;
            }
        }
        if ( levelLabel != null )
        {
            levelLabel.text =
                Language.Get( "DIALOG_PROFILE_LEVEL", "levelScreen" )
                .Replace( "%P31%",
                    GetInt( jsonObj, "level" ).ToString() );
        }

        playerClan = player.tribe;
        // A player with no clan gets no clan request. Marking the clan done here lets ShowContents
        // pass on the player reply alone.
        if ( playerClan != string.Empty
            && NetworkManager.Instance != null )
        {
            NetworkManager.Instance.Send_Request( new TribeRequest( playerClan, true, UpdateClanInfo ) );
        }
        else
        {
            clanDone = true;
        }
        // This is set after the clan request is sent, so ShowContents below still waits for
        // clanDone when a request went out.
        playerDone = true;
        ShowContents();
        return;
    }

    void UpdateClanInfo( string data )
    {
        // Unity's == reports a destroyed component as null, so a reply that arrives after the
        // dialog was closed stops here.
        if ( this == null )
        {
            return; // cancel because we are dead
        }
        JSONObject jsonObj = new JSONObject( data, -2, false, false );
        if ( jsonObj == null )
        {
            return;
        }

        // These defaults are used for any field the clan reply leaves out.
        BaseTribePanel.EmblemColor edgeColor = BaseTribePanel.EmblemColor.DarkBlue;
        BaseTribePanel.EmblemColor emblemColor = BaseTribePanel.EmblemColor.LightGreen;
        int emblem = 1;

        if ( jsonObj.HasField( "background_color" ) )
        {
            // Enum.Parse ignores case here, but a colour name that is not in EmblemColor throws
            // ArgumentException.
            edgeColor = ( BaseTribePanel.EmblemColor )( int )System.Enum.Parse( typeof( BaseTribePanel.EmblemColor ), jsonObj["background_color"].str, true );
        }
        if ( jsonObj.HasField( "emblem_color" ) )
        {
            emblemColor = ( BaseTribePanel.EmblemColor )( int )System.Enum.Parse( typeof( BaseTribePanel.EmblemColor ), jsonObj["emblem_color"].str, true );
        }
        if ( jsonObj.HasField( "emblem" ) )
        {
            emblem = ( int )jsonObj["emblem"].n;
        }
        if ( playerClanBGCenter != null )
        {
            playerClanBGCenter.color = BaseTribePanel.EnumToColor( edgeColor );
        }
        if ( playerClanEdge != null
            && playerClanSymbol != null )
        {
            // The edge and the symbol share the emblem colour; only the centre uses the background
            // colour.
            playerClanSymbol.color = playerClanEdge.color =
                BaseTribePanel.EnumToColor( emblemColor );
        }
        if ( playerClanSymbol != null )
        {
            // For example, emblem 3 gives sprite "band_icons_3".
            playerClanSymbol.spriteName = "band_icons_" + emblem;
        }
        if ( gangNameLabel != null )
        {
            gangNameLabel.text = GetString( jsonObj, "tribe_name" );
        }
        clanDone = true;
        ShowContents();
    }

	public void OnInputChange()
	{
		if (UIInput.current)
		{
			// Newlines are stripped as they are typed, so the message stays on one line.
			UIInput.current.value = NetworkManager.RemoveNewLine(
					UIInput.current.value, string.Empty);
		}
		if ( messageInput != null && messageInput.label != null )
		{
			messageInput.label.text = 
					NetworkManager.RemoveNewLine(
					messageInput.label.text, string.Empty );
			// charNum counts the label text after newlines are removed.
			charNum = messageInput.label.text.Length;
		}
		if ( charCountLabel != null )
		{
        	// This shows the characters left, e.g. 160 - 25 = 135.
        	charCountLabel.text = ( characterLimit - charNum ).ToString();
		}
	}

    public void OkClicked()
    {
        string nMessageInput = string.Empty;
        // An empty message skips validation and goes on as an empty string.
        if ( charNum > 0
            && NetworkManager.Instance != null && messageInput != null && messageInput.label != null )
        {
            nMessageInput = messageInput.label.text;
            // special character check
            nMessageInput = NetworkManager.ValidateString( nMessageInput );
            // removes new lines from the string
            nMessageInput = NetworkManager.RemoveNewLine( nMessageInput, string.Empty );
            NetworkManager.Instance.CensurCensorText(ref nMessageInput );
        }
        else
        {
            nMessageInput = string.Empty;
        }
        // Any newline left after validation becomes a space before the bad-word check.
        string finalString = nMessageInput.Replace( '\n', ' ' );
        if ( NetworkManager.Instance != null
            && GUIManager.Instance != null
            && NetworkManager.Instance.Censur_HasBadWords(ref finalString ) )
        {
            string displayText = Language.Get( "BADWORD_FILTER", "levelScreen" );
            GUIManager.Instance.ShowImportantMessage( ref displayText );
            // On a bad word the text and counter are reset and the dialog stays open; no callback
            // runs.
            if ( messageInput != null && messageInput.label != null )
            {
                messageInput.label.text = string.Empty;
            }
            charNum = 0;
            if ( charCountLabel != null )
            {
                charCountLabel.text = ( characterLimit - charNum ).ToString();
            }
            Debug.LogWarning( "BADWORD FILTER - Prepositionally Challenged Fun For Everyone!" );
            return;
        }

        // The caller receives the validated text, or an empty string when there is no label.
        if ( okCallback != null )
        {
            if ( messageInput != null && messageInput.label != null )
            {
                okCallback( finalString );
            }
            else
            {
                okCallback( string.Empty );
            }
        }
        // show the main rudder...
        if ( GUIManager.Instance )
        {
            // The waiting flag is cleared before the dialog destroys itself.
            GUIManager.Instance.WaitingForOKPanel = false;
        }
        // die cleanly
        UnityEngine.Object.Destroy( gameObject );
    }

    public void CancelClicked()
    {
        // The cancel callback runs before the dialog closes. CloseClicked on its own calls neither
        // callback.
        if ( cancelCallback != null )
        {
            cancelCallback();
        }
        CloseClicked();
    }

    public void CloseClicked()
    {
        // show the main rudder...
        if ( GUIManager.Instance )
        {
            GUIManager.Instance.WaitingForOKPanel = false;
        }
        // die cleanly
        UnityEngine.Object.Destroy( gameObject );
    }
}
