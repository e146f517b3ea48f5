/*
 * Fetches the RtsCamera on the same object in Start and disables itself when there is none; Update
 * only checks for it.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/RtsCamera-RtsEffectsUpdater")]
public class RtsEffectsUpdater : MonoBehaviour
{
    RtsCamera rtsCam;

    void Start()
    {
        rtsCam = GetComponent<RtsCamera>();

        if (rtsCam == null)
        {
            enabled = false;
        }
    }

    void Update()
    {
        if (rtsCam == null)
            return;
    }
}
