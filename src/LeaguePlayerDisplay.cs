/*
 * Unity component that holds the NGUI labels and sprites for one league ranking row. Its only
 * logic is ShowPlayerInfo, which passes a fixed hint string by reference to GUIManager's
 * important-message display.
 */
using UnityEngine;
using MM;
using Holoville.HOTween;

public class LeaguePlayerDisplay : MonoBehaviour
{
    public UILabel _rankNumber;
    public UILabel _playerName;
    public UILabel _brawlPoints;
    public UISprite _upArrow;
    public UISprite _downArrow;
    public UISprite _background;
    public UISprite _firstPlace;
    public UISprite _secondPlace;
    public UISprite _thirdPlace;
    public bool _displayCombat;
    public LoadFriendStronghold _fightPlayer;

    public void ShowPlayerInfo()
    {
        string message = "Tap to view Player Profile.";
        GUIManager.Instance.ShowImportantMessage(ref message);
    }
}
