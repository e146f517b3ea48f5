/*
 * Handles the info button inside a building's radial menu. A click closes the menu and opens that
 * building's window, unless EnableInfoButton(false) was called, in which case a localized occupied
 * message is shown.
 */
using UnityEngine;

public class OpenBuildingInfo : MonoBehaviour
{
    bool EnableInfo = true;

    public void EnableInfoButton(bool enabled)
    {
        EnableInfo = enabled;
    }

    void OnClick()
    {
        if(this.transform == null || this.transform.parent == null)
            return;

        if(EnableInfo == false)
        {
            string msg = Language.Get("PIRATE_IS_OCCUPIED_CANT_OPEN");
            GUIManager.Instance.ShowImportantMessage(ref msg);
            return;
        }

        // The radial menu must sit on the button's direct parent, and without a building attached
        // the click does nothing.
        RadialMenu radialMenu = this.transform.parent.GetComponent<RadialMenu>();
        if(radialMenu && radialMenu.Building)                           
        {
            radialMenu.Close();
            radialMenu.Building.OpenBuildingWindow();
        }
    }
}
