/*
 * Handles the play-now click. It stops with a message when offline, disables its collider, and
 * re-invokes itself every half second until the XML document, mission data and tutorial data are
 * ready. Once past those checks it resets IDs and the game, building and unit managers,
 * deactivates the current level, replaces the visible panels with the HUD, and loads the player's
 * stronghold.
 */
using UnityEngine;
using I2.Loc;

//used with the play now button to handle the logic that happens during this transition
public class StartGame : MonoBehaviour {
	//called when the user clicks on the button
	/// <summary>
	/// Raises the click event.
	/// </summary>
	void OnClick()
    {
        //if we dont have internet connection, give an alert window
        if (!NetworkManager.Instance.IsInternetReachable())
        {
            // ShowImportantMessage takes the key by reference, which needs a variable, so a local
            // is used instead of a literal.
            string message = "NOT_CONNECTED_TO_INTERNET";
            GUIManager.Instance.ShowImportantMessage(ref message);
            
            return;
        }

        //disable the collider on game object attached to this script
        if (gameObject != null &&
            gameObject.GetComponent<Collider>() != null)
        {
            gameObject.GetComponent<Collider>().enabled = false;
        }

        //we wont be able to load any items until we have received the two
        //xml files
        if (GameManager.Instance.xmlDocument == string.Empty)
        {
            Debug.Log(this.name + " - Still waiting on xml download.");
            // Invoke calls OnClick by name, so each retry runs every check again from the top,
            // including the collider step.
            Invoke("OnClick", 0.5f);
            return;
        }

        //if the mission data hasnt been loaded, we cant do anything
        if (MissionManager.Instance != null && MissionManager.Instance.DoneLoading == false)
        {
            Debug.Log(this.name + " - Still loading mission data.");
            Invoke("OnClick", 0.5f);
            return;
        }

        //if the tutorials data hasnt been loaded, we cant do anything
        if (TutorialsManager.Instance != null)
        {
            // StartGame on the tutorial manager is called only in WAITING or ALL_COMPLETED mode, and
            // loads the level itself; a retry is scheduled otherwise.
            if (TutorialsManager.Instance.ManagerMode == TutorialsManager.Mode.WAITING || TutorialsManager.Instance.ManagerMode == TutorialsManager.Mode.ALL_COMPLETED)
            {
                TutorialsManager.Instance.StartGame();
                return;
            }
                
            Debug.Log(this.name + " - Still loading tutorial data.");
            Invoke("OnClick", 0.5f);
            return;
        }
        else
        {
            Debug.LogWarning ("TutorialsManager is NULL when tutorials not required!");
        }




        //reset game data
        GameData.ResetID();
        GameDataManager.Instance.ResetData();
        BuildingManager.Instance.ResetData();
        UnitManager.Instance.ResetData();

        //deactivate the level
        GameManager.Instance.DeactivateLevel();

        //hide current panel
        GUIManager.Instance.HideCurrentPanel();


        GUIManager.Instance.HideCurrentInGamePanel();

        //show hud
        GUIManager.Instance.ShowPanelAfterLoading(PanelContainer.ContainerID.HUD);

        //load the stronghold level. ostensibly the only thing that is in the players base
        GameManager.Instance.LoadLevel("RaidCampMission", LevelType.STRONGHOLD);
    }
}
