/*
 * Loads the map for the currently loaded scene when clicked, guarding against repeat loads with
 * the m_changing_levels flag and by disabling the collider.
 */
using UnityEngine;

public class OpenMap : MonoBehaviour
{
    private bool m_changing_levels;

    private void Awake()
    {
        m_changing_levels = false;
    }

    private void Start()
    {
        // Start turns the collider on so clicks register, and OnClick is the only place here that
        // turns it off.
        if (GetComponent<Collider>() != null)
        {
            GetComponent<Collider>().enabled = true;
        }
    }

    private void OnClick()
    {
        if (Input.touchCount > 1) // this fixes an error with open menu script and double tap sometimes
        {
            return;
        }

        if (BuildingManager.Instance.MovedBuilding != null)
            return;

        if (m_changing_levels)
        {
            return;
        }
        // The flag is set before loading and never cleared in this class, so each instance starts
        // at most one load.
        m_changing_levels = true;

        if(GetComponent<Collider>())
            GetComponent<Collider>().enabled = false;

        GUIManager.Instance.HideCurrentInGamePanelImmediate();
        Debug.Log("loading map from Galleon");
        GameManager.Instance.LoadLevel(Application.loadedLevelName, LevelType.MAP);
    }
}
