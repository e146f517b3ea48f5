/*
 * Loads the player's own stronghold scene as an enemy stronghold, using the local player id as
 * target, after hiding the current panels and before showing the HUD.
 */
using UnityEngine;
using LitJson;
using P31;

public class LoadStrongholdSpar : MonoBehaviour
{
    public void OnClick()
    {
        GUIManager.Instance.HideCurrentPanel();
        GUIManager.Instance.HideCurrentInGamePanel();

        GameManager.Instance.StartLoadingLevel(
                                "LV_Stronghold_Var_01",
                                LevelType.ENEMY_STRONGHOLD,
                                GameManager.Instance.GetPlayerId(),
                                string.Empty);

        GUIManager.Instance.ShowPanel(PanelContainer.ContainerID.HUD);
    }
}
