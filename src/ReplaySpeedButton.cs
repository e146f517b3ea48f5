using UnityEngine;

/// <summary>
/// Toggle between replay speeds (default: 1x and 4x)
/// </summary>
public class ReplaySpeedButton : MonoBehaviour
{
    // Label to update on load
    public UILabel m_SpeedLabel;

    private void Start()
    {
        UpdateLabel();
    }

    private void OnClick()
    {
        // Make sure we're playing a replay
        if (ReplayManager.Instance.IsPlayingPlayback())
        {
            // The speed changes only during a replay, but the label is refreshed after every
            // click.
            GameManager.Instance.IncreaseGameSpeed();
        }

        UpdateLabel();
    }

    /// <summary>
    /// Update the speed label
    /// </summary>
    public void UpdateLabel()
    {
        // A time scale of zero or less, as when paused, shows the default speed instead of "x0".
        m_SpeedLabel.text = "x" + (GameManager.Instance.GetGameSpeed() <= 0 ? GameManager.Instance.savedGameSpeed : GameManager.Instance.GetGameSpeed());
    }
}
