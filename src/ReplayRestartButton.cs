using UnityEngine;

/// <summary>
/// Reset the replay to the beginning
/// </summary>
public class ReplayRestartButton : MonoBehaviour
{

    private void OnClick()
    {
        // Make sure we're playing a replay
        if (ReplayManager.Instance.IsPlayingPlayback())
        {
            ReplayManager.Instance.startReplay();
        }
    }

}
