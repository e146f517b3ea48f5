/*
 * Shows a countdown label pinned to a world position, then a short "go" phase, then removes the
 * label. StartCountdown fixes an end moment on the server clock and moves this object under the UI
 * anchor. It then starts the coroutine, which each tick projects positionWS to the screen and
 * writes the seconds left. After the end moment, the coroutine shows CountDownGoText for about 0.2
 * seconds before destroying the label.
 */
using UnityEngine;
using System.Collections;

public class GUICountDown : MonoBehaviour
{
    private const string CountDownPrefabPath = "COUNTDOWN_PREFAB_PATH";
    private const string CountDownGoText = "COUNTDOWN_GO_TEXT";

    private float timeLeft;
    private Vector3 positionWS = Vector3.zero;
    private float tickInterval = 0.1f;
    private System.DateTime InitialTime;

	public void StartCountdown(float _timeLeft, Vector3 _positionWS, float _tickInterval = 0.1f)
	{
		// A near-zero duration starts nothing: no label is created and no coroutine runs.
		if (Mathf.Approximately(_timeLeft, 0.0f))
			return;

		// The label counts toward this server-time moment, so timeLeft is only stored and never
		// drives the display.
		InitialTime = (NetworkManager.GetServerTime()) + System.TimeSpan.FromSeconds(_timeLeft);
        transform.parent = GUIManager.Instance.uiAnchor.transform;
        timeLeft = _timeLeft;
        positionWS = _positionWS;
        tickInterval = _tickInterval;
        StartCoroutine(CoUpdateGUI());
    }

    IEnumerator CoUpdateGUI()
    {
        // A single WaitForSeconds is reused by both loops, so tickInterval must be set before the
        // coroutine starts.
        WaitForSeconds tick = new WaitForSeconds(tickInterval);
        // The prefab is cached in a static field shared by every instance and loaded on first use
        // only.
        if (countDownPrefab == null)
            countDownPrefab = Resources.Load(CountDownPrefabPath);
        GameObject countDownRoot = Instantiate(countDownPrefab) as GameObject;
        countDownRoot.transform.parent = transform.parent;
        countDownRoot.transform.localScale = Vector3.one;
        UILabel label = countDownRoot.GetComponentInChildren<UILabel>();
        // The length of the go phase, reduced by tickInterval each pass: with the 0.1 default it
        // lasts two ticks.
        float decayTimer = 0.2f;
        if (label != null)
		{
			//While time has not yet gone off yet, keep showing the Timer
			while(InitialTime > (NetworkManager.GetServerTime()))
            {
                Vector3 screenPosition = ToolKit.GetPositionOnScreen(positionWS);
                countDownRoot.transform.localPosition = screenPosition;
				// Remaining milliseconds over 1000 gives seconds, so 2500 ms shows as 2.5 in the
				// given format.
				label.text = ((float)(InitialTime - (NetworkManager.GetServerTime())).TotalMilliseconds/1000).ToString(BLHashStrings.hash_enum_f6fe07c3a6fb4b1ca9a74e1fb032d876_key);
                yield return tick;
            }

			//Timer has lapsed, Show a GO! for some time and update it
			countDownRoot.transform.localPosition = ToolKit.GetPositionOnScreen(positionWS);
			label.text = CountDownGoText;
			while (decayTimer > 0.0f)
            {
                Vector3 screenPosition = ToolKit.GetPositionOnScreen(positionWS);
                countDownRoot.transform.localPosition = screenPosition;
                decayTimer -= tickInterval;
                yield return tick;
            }
        }
        // This is also reached straight away when no UILabel is found.
        Destroy(countDownRoot);
        // Removes only this component, 15 seconds later, and leaves its GameObject in place.
        Destroy(this, 15.0f);
    }

    static Object countDownPrefab = null;
}
