/*
 * Keeps a single background camera object across scene loads: the first instance survives, and any
 * later copy destroys its own GameObject in Awake.
 */
using UnityEngine;

public class BackgroundCamera : MonoBehaviour
{
    private static BackgroundCamera _instance = null;

    void Awake()
    {
        if (BackgroundCamera._instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        BackgroundCamera._instance = this;
        DontDestroyOnLoad(this.gameObject);
    }
    void OnDestroy()
    {
        // Only the kept instance clears the slot, so destroying a duplicate leaves it in place.
        if (BackgroundCamera._instance == this)
        {
            BackgroundCamera._instance = null;
        }
    }
}
