/*
 * Fills the title and content labels from the "WIPScreen" localization section, using keys formed
 * from the enum value's name plus "_title" or "_content".
 */
using UnityEngine;

public class WIPScreen : MonoBehaviour
{
    public UILabel Title;
    public UILabel Content;

    public void SetText(WIPScreen pScreen)
    {
        if (Title == null || Content == null)
            return;

        Title.text = Language.Get(pScreen.ToString() + "_title", "WIPScreen");
        Content.text = Language.Get(pScreen.ToString() + "_content", "WIPScreen");
    }
}
