/*
 * On click, shows an OK dialog with the localized pearl buff title, text and button label, flagged
 * to update labels on return.
 */
using UnityEngine;

public class ShowPearlBuffOnPopup : MonoBehaviour
{
    void OnClick()
    {
        string title = Language.Get("L_PEARL_BUFF_INFO_TITLE", "M_FEATURES");
        string description = Language.Get("L_PEARL_BUFF_INFO_DESCRIPTION", "M_FEATURES");
        string ok = Language.Get("L_PEARL_BUFF_INFO_OK", "M_FEATURES");
        GUIManager.Instance.ShowOkDialog(title, description, ok, null, null, (int)GUIManager.DialogHandlingFlags.OKFlag_UpdateLabelsOnReturn);
    }
}
