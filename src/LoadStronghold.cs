/*
 * Loads a stronghold from a button: the player's own when UserId matches the local player id,
 * otherwise another player's as an enemy stronghold. Clicks are ignored during a loading screen,
 * while a building is being moved, or after a first click, since loading stays set until Awake
 * runs again.
 */
using UnityEngine;
using LitJson;
using P31;

public class LoadStronghold : MonoBehaviour
{
    public string UserId;
    public string scene = "LV_Stronghold_Var_01";

    bool loading = false;

    void Awake()
    {
        if (GetComponent<Collider>() != null)
            GetComponent<Collider>().enabled = true;

        loading = false;
    }

    void OnClick()
    {
        if (TouchManager.Instance.loadingSreenIsOn)
            return;

        if (BuildingManager.Instance.MovedBuilding != null)
            return;

        if (loading)
            return;

        if (GetComponent<Collider>() != null)
            GetComponent<Collider>().enabled = false;

        // The analytics preview event is sent only when the click comes from inside an enemy
        // stronghold.
        if (GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.ENEMY_STRONGHOLD)
        {
            EventManager.Instance.AddAPIEvent(PirateEventCreator.FlurryPvpPreview("StrongholdClicked (X, Y, Z)"));
        }

        loading = true;
        GUIManager.Instance.HideCurrentPanel();
        GUIManager.Instance.HideCurrentInGamePanel();
        GUIManager.Instance.CloseAllPanels(null);
        GameManager.Instance.isStrongHoldRaid = false;
		GameManager.Instance.isArtifactHuntRaid = 1;
        if (string.IsNullOrEmpty(this.UserId) || this.UserId.Length < 2)
        {
            this.UserId = GameManager.Instance.GetPlayerId();
        }
        // An empty or one-character UserId has just been replaced by the local id, so it loads as
        // STRONGHOLD.
        LevelType levelType = (!(GameManager.Instance.GetPlayerId() == this.UserId)) ? LevelType.ENEMY_STRONGHOLD : LevelType.STRONGHOLD;
        GameManager.Instance.StartLoadingLevel(this.scene, levelType, this.UserId, string.Empty);

        GUIManager.Instance.ShowPanel(PanelContainer.ContainerID.HUD);
    }
}
