/*
 * Guides the player toward a PvP attack over repeated Run calls. It highlights the battle menu
 * button and waits for that menu, then highlights the attack-player element and waits for the
 * player to leave the battle menu. Run does nothing before _allowRunFromTime, and ShouldAbort
 * stops the guide when either required manager instance is null.
 */
using UnityEngine;

public class ShowMeHowRaidPvP : ShowMeHowBase
{
    public override ShowMeHowManager.ShowMeHow GetShowMeHowType()
    {
        return ShowMeHowManager.ShowMeHow.RaidPvP;
    }

    public override bool ShouldAbort()
    {
        if (TutorialsManager.Instance == null || GUIManager.Instance == null)
            return true;

        return false;
    }

    public override void Run()
    {
        if (Time.time < _allowRunFromTime)
            return;

        if (ShouldAbort())
        {
            Abort();
            return;
        }


        switch (_step)
        {
            case 0:

                _toHighlight.Clear();
                _toHighlight.element = eHLElement.BATTLE_MENU_BUTTON;
                TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);

                AdvanceStep();

                break;

            case 1:

                // The battle menu advances the guide. While on the HUD it keeps waiting, and any
                // other panel aborts it.
                if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.BATTLE_MENU)
                {
                    ClearHighlights();
                    AdvanceStep();
                }
                else if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.HUD)
                {
                    Abort();
                }

                break;

            case 2:

                _toHighlight.Clear();
                // Unlike the PvE guide, the second highlight targets the attack-player element
                // rather than the map button.
                _toHighlight.element = eHLElement.ATTACK_PLAYER;
                TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);

                AdvanceStep();

                break;

            case 3:

                // Any panel other than the battle menu ends this step, including a return to the
                // HUD.
                if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.BATTLE_MENU)
                {
                    ClearHighlights();
                    AdvanceStep();
                }

                break;

            default:

                // After the four steps, the next call ends the guide.
                Abort();

                break;
        }
    }
}
