using System.Collections;
using UnityEngine;

/// <summary>
/// Display the time remaining until the end of the record
/// (Automatically fetch the ReplayManager and listen to it)
/// </summary>
public class ReplayTimeLeftLabel : MonoBehaviour
{

    // Label to update on load
    public UILabel m_SpeedLabel;

    private void Start()
    {
        // Any label set in the Inspector is replaced by the UILabel on this object; if there is
        // none, the coroutine is never started.
        m_SpeedLabel = GetComponent<UILabel>();

        // If label is assigned
        if (m_SpeedLabel != null)
        {
            StartCoroutine(ProcessLabel());
        }
    }

    private IEnumerator ProcessLabel()
    {
        // Go non-stop
        while (true)
        {
            int duration = 0;

            // Make sure label is occupied before assigning
            if (m_SpeedLabel == null)
            {
                yield break;
            }

            duration = ReplayManager.Instance.getDurationLeft();
            // Whole seconds are split into minutes and seconds, each padded to two digits; for
            // example, 125 gives "02" and "05".
            m_SpeedLabel.text = string.Format(ScriptLocalization.UI_MiniPopUpEmblemDescriptionVsBase, (duration / 60).ToString("00"), (duration % 60).ToString("00"));

            // Refreshes five times per second; this WaitForSeconds uses scaled time, so a faster
            // replay speed also refreshes it faster.
            yield return new WaitForSeconds(0.2f);
        }
    }

}
