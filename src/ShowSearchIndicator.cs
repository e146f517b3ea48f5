/*
 * Hides Indicator at start and shows it on click; nothing here hides it again.
 */
using UnityEngine;

public class ShowSearchIndicator : MonoBehaviour {

    public GameObject Indicator;

	// Use this for initialization
	void Start () {
        if (Indicator != null)
        {
            NGUITools.SetActive(Indicator, false);
        }
	}

    void OnClick()
    {
        if (Indicator != null)
        {
            NGUITools.SetActive(Indicator, true);
        }
    }
}
