/*
 * Fades the skip label in over FadeTime, holds it fully visible, then fades it out so that it
 * reaches zero at DisplayTime. The timing comes from mCurrentTime, which Update advances each
 * frame. Restart sets that clock, and Awake calls it so the cycle starts from an invisible label.
 */
using UnityEngine;

public class SkipButton : MonoBehaviour
{
    public UILabel skipLabel;
    public float DisplayTime = 3f;
    public float FadeTime = 0.15f;
    /// <summary>
    /// Starting at -1 makes the first Restart treat the label as not yet shown.
    /// </summary>
    private float mCurrentTime = -1f;

	// Use this for initialization
	void Awake () {
        Restart();
	}

    void Update()
    {
        mCurrentTime += Time.deltaTime;
        
        if (skipLabel != null)
        {
            // With the defaults of 3 and 0.15, alpha rises from 0 to 1 over the first 0.15
            // seconds, stays at 1 until 2.85 seconds, then falls to 0 at 3 seconds.
            if (mCurrentTime < FadeTime)
            {
                // Fade in
                float alpha = mCurrentTime / FadeTime;
                if (alpha <= 1f)
                    skipLabel.alpha = alpha;
            }
            else
                if (mCurrentTime >= FadeTime && mCurrentTime <= DisplayTime - FadeTime)
                {
                    if (skipLabel.alpha != 1f)
                        skipLabel.alpha = 1f;
                }
                else
                    if (mCurrentTime > DisplayTime - FadeTime)
                    {
                        // Fade out
                        float alpha = (DisplayTime - mCurrentTime) / FadeTime;
                        if (alpha <= 1f)
                            skipLabel.alpha = alpha;
                    }
        }

      
    }

    public void Restart()
    {
        if (gameObject != null)
        {
            if (skipLabel == null)
            {
                // Falls back to the first child label when none is assigned.
                skipLabel = gameObject.GetComponentInChildren<UILabel>();
            }

            // A restart during fade-in starts the cycle over. Once the label is visible, it jumps
            // to the end of fade-in instead, so the label stays at full alpha and holds for a full
            // display span again.
            if (mCurrentTime < FadeTime)
            {
                skipLabel.alpha = 0f;
                mCurrentTime = 0f;
            }
            else
            {
                skipLabel.alpha = 1f;
                mCurrentTime = FadeTime;
            }
        }
    }
}
