/*
 * On click, resets the gang wars back button and hides the card indicator.
 */
using UnityEngine;

public class OpenCardGame : MonoBehaviour
{
    void OnClick()
    {
        GameManager.Instance.ResetGangWarsBackBtn();
        GUIManager.Instance.HideCardIndicator();
    }
}
