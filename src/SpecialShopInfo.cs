/*
 * Once at start, shows or hides the watch-ad container according to
 * QuabefenAppParameters.ShowWatchAdButton.
 */
using UnityEngine;

public class SpecialShopInfo : MonoBehaviour {

    public GameObject watchAdContainer;

    // Use this for initialization
    void Start ()
    {
        bool showScoutWatchAdButton = QuabefenAppParameters.ShowWatchAdButton();

        if (watchAdContainer != null)
        {
            NGUITools.SetActive(watchAdContainer, showScoutWatchAdButton);
        }
    }
}
