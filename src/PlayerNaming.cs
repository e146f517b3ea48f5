/*
 * A Unity UI panel that lets the player choose a display name and submit it to the server. Start
 * shows either the tutorial or the paid version of the panel, fills the label (falling back to the
 * network captain name) and sets the header. OkClicked checks the label text locally, shows the
 * busy rudder, and posts the name to the captains endpoint with OnSetPlayerName as the callback.
 * That callback either stores the name and destroys the panel, or shows the in-use notice, which
 * Update hides after three seconds. The init flag blocks a second submit until validation fails or
 * the reply arrives.
 */
using System;
using System.Collections;

using UnityEngine;

public class PlayerNaming : MonoBehaviour
{
	public UILabel nameLbl, header;
	public GameObject _alreadyInUse;
	public UIButton button;
	public GameObject rudderParent;
	public DisplayRudder rudderScript;

	/// <summary>
	/// Set while a request is in flight; each early return in OkClicked and the end of
	/// OnSetPlayerName clear it, so the button works again.
	/// </summary>
	private bool init = false;
	/// <summary>
	/// Seconds the in-use notice has been visible; reset to zero each time it is shown.
	/// </summary>
	private float alreadyInUseTime = 0;

	public GameObject _inTutorial;
	public GameObject _outOfTutorial;
	public UILabel _outOfTutorialOkLabel;
	/// <summary>
	/// Store item whose price is shown outside the tutorial and which is consumed after a
	/// successful rename there.
	/// </summary>
	private string skuNamingCoin = "sku_gold_7";

	private void Start()
	{
		if(TutorialsManager.Instance.AnyMainTutorialsLeftToDo())
		{
			if(_inTutorial != null) NGUITools.SetActive(_inTutorial, true);
			if(_outOfTutorial != null) NGUITools.SetActive(_outOfTutorial, false);
		}
		else
		{
			if(_inTutorial != null) NGUITools.SetActive(_inTutorial, false);
			if(_outOfTutorial != null) NGUITools.SetActive(_outOfTutorial, true);
			if(_outOfTutorialOkLabel != null && PurchaseManager.Instance != null)
			{
				StoreData sd = PurchaseManager.Instance.GetStoreData((skuNamingCoin));
				if(sd != null)
				{
					_outOfTutorialOkLabel.text = sd.formattedPrice;
				}
			}
		}

		if( nameLbl != null )
		{
			// An empty stored name is replaced by the network captain name before display, so the
			// label starts filled.
			if( GameManager.Instance.GetPlayerName() == string.Empty )
				GameManager.Instance.playerData.SetLastUsedPlayerName( NetworkManager.Instance.GetCaptainDisplayName() );

			nameLbl.text = GameManager.Instance.GetPlayerName();
		}

		if( header != null ) 
			header.text = Language.Get("YOUR_NAME_PLAYER","Naming");

		if( rudderScript )
			rudderScript.Init( rudderParent );
	}

	void Update()
	{
		if( _alreadyInUse != null && _alreadyInUse.activeSelf )
		{
			alreadyInUseTime += Time.deltaTime;
			if( alreadyInUseTime >= 3f )
				NGUITools.SetActive( _alreadyInUse, false );
		}
	}

	public void OkClicked()
	{
		if (init)
			return;
		init = true;

		if( string.IsNullOrEmpty( nameLbl.text ) )
		{
			init = false;
			
			string msg = Language.Get( "NAME_EMPTY_MESSAGE", "Naming" );
			GUIManager.Instance.ShowImportantMessage( ref msg );
			Debug.LogWarning("DEBUG: Name is empty !!!");
			return;
		}
		
		if ( NetworkManager.Instance.IsCensoredOrNotName( nameLbl.text ) )
		{
			init = false;
			
			string msg = Language.Get( "PLAYER_NAME_OFFENSIVE_MSG", "Naming" );
			GUIManager.Instance.ShowImportantMessage( ref msg );
			Debug.LogWarning("DEBUG: Name contains offensive word ???");
			return;
		}

		// The text is lowercased first, so 'SV_x' is rejected as well as 'sv_x'.
		if ( nameLbl.text.ToLowerInvariant().StartsWith( "sv_" ) )
		{
			init = false;
			
			string msg = "Name with 'sv_' at the begining is not allowed";
			GUIManager.Instance.ShowImportantMessage( ref msg );
			Debug.LogWarning("DEBUG: Name contains offensive word ???");
			return;
		}

		if ( rudderScript && button )
		{
			rudderScript.SetActive( true, 50 );
			NGUITools.SetActive( button.gameObject, false );
		}
		
		// Bad words are filtered again before sending, so the value sent can differ from the label
		// text.
		string playerName = NetworkManager.DeleteBadWords( nameLbl.text );
		
		var setData = new JSONObject( JSONObject.Type.OBJECT );
		setData.AddField( "name", playerName );
		
		if( _alreadyInUse != null )
			NGUITools.SetActive( _alreadyInUse, false );

		Debug.Log( setData.Print() );

		NetworkManager.Instance.Send_Request( new PostRequest( "captains/" + GameManager.Instance.GetPlayerId(),
		                             new Hashtable() { { "captain", setData.Print() } }, OnSetPlayerName, false ) );
	}
	
	private void OnSetPlayerName( string response )
	{
		if( rudderScript )
		{
			rudderScript.SetActive( false );
			NGUITools.SetActive( button.gameObject, true );
		}
		
		string changedName = nameLbl.text;
		
		bool success = false;
		// An empty body, "{}" or a JSON null counts as success; any other object takes success
		// from its validation_failed field, and a string name field replaces the label text.
		if( string.IsNullOrEmpty( response ) || response == "{}" )
		{
			success = true;
		}
		else
		{
			JSONObject result = new JSONObject( response );
			if( !result || result.type == JSONObject.Type.NULL )
			{
				success = true;
			}
			else
			{
				success = ( result.HasField("validation_failed") && result["validation_failed"].b );
				JSONObject resultName = result.GetField("name");
				if( resultName && resultName.IsString ) 
					changedName = resultName.str;
			}
		}

		// When the returned name equals the last used one, nothing is stored and the in-use branch
		// runs instead.
		if( success && changedName != GameManager.Instance.playerData.GetLastUsedPlayerName() )
		{
			Debug.Log("DEBUG: " + GameManager.Instance.playerData.GetLastUsedPlayerName() + " to " + changedName);

			// Outside the tutorial the rename consumes the naming item; inside it the name is
			// saved and the tutorial advances as if the stronghold name button were clicked.
			if( !TutorialsManager.Instance.AnyMainTutorialsLeftToDo() )
			{
				GameManager.Instance.gPlayerName = changedName;
				PurchaseManager.Instance.ConsumeStackable(skuNamingCoin);
				Destroy( gameObject );
			}
			else
			{
				GameManager.Instance.playerData.SetLastUsedPlayerName( changedName );
				Destroy( gameObject );

				TutorialElementDescriptor pnsbtd = new TutorialElementDescriptor();
				pnsbtd.element = eHLElement.NAME_STRONGHOLD_BUTTON;
				TutorialsManager.Instance.TutorialElementClicked(pnsbtd);
			}
		}
		else
		{
			Language.Get( "ERROR_NAME_ALREADY_USED", "Naming" );

			if( _alreadyInUse != null )
				NGUITools.SetActive( _alreadyInUse, true );

			alreadyInUseTime = 0;
		}
		
		init = false;
	}
}
