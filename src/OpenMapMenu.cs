using UnityEngine;
using static Loader;

/// <summary>
/// Map object that spawns the map radial menu under itself and sets it up according to MapMenuMode.
/// </summary>
public class OpenMapMenu : MonoBehaviour
{
    #region LEVEL_SWITCH_INFO
    /// <summary>
    /// Which difficulty should be loaded
    /// </summary>
    public eColonyDifficulty sceneDifficulty;

    /// <summary>
    /// Depending on the mode different strings can be set so do not use this one for your copying purposes
    /// </summary>
    public string targetName;

    /// <summary>
    /// if it should be an colony
    /// </summary>
    public string colonyID = string.Empty;

    /// <summary>
    /// this is the scene ID of the colony we are calling
    /// </summary>
    public int colonySceneID = -1;

    /// <summary>
    /// difficulty
    /// </summary>
    public string colonySceneString = string.Empty;

    /// <summary>
    /// to What village we want to change
    /// </summary>
    public string target = string.Empty;

    /// <summary>
    /// its the playername of the village the last occupant!!
    /// </summary>
    public string playerName = string.Empty;

    /// <summary>
    /// this script was copied so often so this should cover all stuff for visualizing mapvillage stuff
    /// set this value and you are ready to go make sure the value is the same as explicitly set in the target village Prefab
    /// </summary>
    public MapVillageSpawn m_MVS;
    #endregion

    #region OPTIONAL_VALUES
    /// <summary>
    /// animation to play
    /// </summary>
    public string ActivationAnimation = string.Empty;

    /// <summary>
    /// this is for clickable ships on the map to check if its really him
    /// </summary>
    public string FacebookId = string.Empty;
    #endregion

    /// <summary>
    /// Mode
    /// </summary>
    private MapRadialMenuMode MapMenuMode;

    /// <summary>
    /// Disabling the Animator here keeps the parent from animating before it is clicked.
    /// </summary>
    private void Awake()
    {
        // This reads transform.parent without a check, so the object must have a parent; the
        // parent's Animator stays off until a click plays ActivationAnimation.
        Animator animator = transform != null ? transform.parent.GetComponent<Animator>() : null;  
        if (animator)
        {
            animator.enabled = false;
        }
    }
        
    private void OnClick()
    {
        if (Input.touchCount > 1) // this fixes an error with open menu script and double tap sometimes
        {
            return;
        }

        // The radial menu is spawned before any setup; if spawning fails the click does nothing.
        UIPanel radialPanel = GUIManager.Instance.SpawnMapRadialMenu(true);
        if(!radialPanel) return;

        AudioManager.sharedInstance.PlaySound("GUI_Button_MapScreen", true);

        Animator animator = transform != null ? transform.parent.GetComponent<Animator>() : null; 
        // With an empty ActivationAnimation the Animator stays disabled.
        if (animator && ActivationAnimation != string.Empty)
        {
            animator.enabled = true;
            animator.Play(ActivationAnimation);
        }

        // Parenting to this object and zeroing the local position places the menu centered on the
        // clicked map object.
        radialPanel.transform.parent = transform;
        radialPanel.transform.localPosition = Vector3.zero;

        MapRadialMenu rMenu = radialPanel.GetComponent<MapRadialMenu>();
        if (rMenu)
        {
            // MapMenuMode is set only through SetMenuMode; if it was never set, the enum's default
            // value is used.
            switch (MapMenuMode)
            {
                case MapRadialMenuMode.Colony:
                    // Colony and camp modes pass the same fields and differ only in the setup
                    // call.
                    rMenu.SetData(sceneDifficulty, colonyID, colonySceneID, colonySceneString, targetName, m_MVS);
                    break;
                case MapRadialMenuMode.EvilPirateCamp:
                    rMenu.SetBossData(sceneDifficulty, colonyID, colonySceneID, colonySceneString, targetName, m_MVS);
                    break;

                case MapRadialMenuMode.Enemy:
                    // Enemy and friend setup need a non-empty target; otherwise an error is logged
                    // and the menu stays spawned but not set up.
                    if (!NetworkManager.IsNonNullNonEmptyString(target))
                    {
                        Debug.LogError(name + "INVALID TARGET " + target + " grr this is enemy.");
                        return;
                    }
                    rMenu.SetData(target, playerName, FacebookId);
                    break;

                case MapRadialMenuMode.Friend:
                    if (!NetworkManager.IsNonNullNonEmptyString(target))
                    {
                        Debug.LogError(name + "INVALID TARGET " + target + " grr this is enemy.");
                        return;
                    }
                    rMenu.SetFriendData(target, playerName, FacebookId);
                    break;
            }
        }
    }

    /// <summary>
    /// Setting Mode clearly
    /// </summary>
    /// <param name="mapRadialMenuMode"></param>
    internal void SetMenuMode(MapRadialMenuMode mapRadialMenuMode)
    {
        // Must be called before the click so the right setup branch runs.
        MapMenuMode = mapRadialMenuMode;
    }
}
