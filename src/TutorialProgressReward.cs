using UnityEngine;

/// <summary>
/// A reward chest on the tutorial progress bar. Once the bar reaches it, a click opens the
/// tutorial complete window, which collects the reward and calls AddRewardCollected.
/// </summary>
public class TutorialProgressReward : MonoBehaviour
{
	/// <summary>
	/// Id of the reward, as kept in TutorialsManager.collectedProgressReward.
	/// </summary>
	public int rewardId;
	/// <summary>
	/// Point of the bar (0 to 1) where the reward sits.
	/// </summary>
	public float threshold = 1f;
	public UISprite icon;
	public GameObject reachedEffect;
	public GameObject collectedMark;
	public string windowPath = "TutorialCompleteWindow";

	private bool reached;
	private GameObject window;

	public bool IsCollected()
	{
		return TutorialsManager.Instance != null && TutorialsManager.Instance.collectedProgressReward != null && TutorialsManager.Instance.collectedProgressReward.Contains(rewardId);
	}

	public void SetReached(bool value)
	{
		reached = value;
		Refresh();
	}

	public void AddRewardCollected()
	{
		if (TutorialsManager.Instance != null)
		{
			if (TutorialsManager.Instance.collectedProgressReward == null)
			{
				TutorialsManager.Instance.collectedProgressReward = new System.Collections.Generic.List<int>();
			}
			if (!TutorialsManager.Instance.collectedProgressReward.Contains(rewardId))
			{
				TutorialsManager.Instance.collectedProgressReward.Add(rewardId);
			}
		}
		Refresh();
	}

	private void Refresh()
	{
		bool collected = IsCollected();
		if (reachedEffect != null)
		{
			reachedEffect.SetActive(reached && !collected);
		}
		if (collectedMark != null)
		{
			collectedMark.SetActive(collected);
		}
	}

	private void OnClick()
	{
		// One window at a time, and only for a reached reward that is not collected yet.
		if (!reached || IsCollected() || window != null)
		{
			return;
		}
		window = Instantiate(Resources.Load(windowPath)) as GameObject;
		if (window == null)
		{
			return;
		}
		TutorialCompleteWindow completeWindow = window.GetComponent<TutorialCompleteWindow>();
		if (completeWindow != null)
		{
			completeWindow.SetReward(this);
		}
	}
}
