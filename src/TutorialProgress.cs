using UnityEngine;

/// <summary>
/// Bar that shows how far the player is through the main tutorials. Set(stage, fraction) moves the
/// bar to that point of the given stage (stages count from 1); while the bar is filling,
/// isUpdating holds the tutorial steps. Rewards on the bar open once the bar passes them.
/// </summary>
public class TutorialProgress : MonoBehaviour
{
	public UISlider progressBar;
	public UILabel stageLabel;
	public TutorialProgressReward[] rewards;
	/// <summary>
	/// Number of stages the bar is split into.
	/// </summary>
	public int stageCount = 6;
	/// <summary>
	/// Share of the bar filled per second.
	/// </summary>
	public float fillSpeed = 0.5f;
	public bool isUpdating;

	private float shownValue;
	private float targetValue;
	private bool fadingOut;

	private void Awake()
	{
		if (TutorialsManager.Instance != null)
		{
			TutorialsManager.Instance.progress = this;
		}
	}

	private void Start()
	{
		ShowValue();
		UpdateRewards();
	}

	private void OnDestroy()
	{
		if (TutorialsManager.Instance != null && TutorialsManager.Instance.progress == this)
		{
			TutorialsManager.Instance.progress = null;
		}
	}

	/// <summary>
	/// Moves the bar to fraction val of stage type. The bar never moves back.
	/// </summary>
	public void Set(int type, float val)
	{
		int stages = Mathf.Max(1, stageCount);
		float target = Mathf.Clamp01((Mathf.Max(0, type - 1) + Mathf.Clamp01(val)) / stages);
		fadingOut = false;
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		if (stageLabel != null)
		{
			stageLabel.text = Mathf.Clamp(type, 0, stages).ToString() + "/" + stages.ToString();
		}
		if (target > targetValue)
		{
			targetValue = target;
			isUpdating = true;
		}
	}

	/// <summary>
	/// Hides the bar once it has finished filling.
	/// </summary>
	public void FadeOut()
	{
		fadingOut = true;
		if (!isUpdating)
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Called when the last reward has been handed out: the bar is shown full and every reward
	/// counts as reached.
	/// </summary>
	public void Complete()
	{
		targetValue = 1f;
		shownValue = 1f;
		isUpdating = false;
		ShowValue();
		UpdateRewards();
	}

	/// <summary>
	/// True when a reward the bar has reached has not been collected yet.
	/// </summary>
	public bool AnyUncollectedRewards()
	{
		if (rewards == null)
		{
			return false;
		}
		for (int i = 0; i < rewards.Length; i++)
		{
			if (rewards[i] != null && rewards[i].threshold <= targetValue && !rewards[i].IsCollected())
			{
				return true;
			}
		}
		return false;
	}

	private void Update()
	{
		if (!isUpdating)
		{
			return;
		}
		shownValue = Mathf.MoveTowards(shownValue, targetValue, fillSpeed * Time.deltaTime);
		ShowValue();
		UpdateRewards();
		if (shownValue >= targetValue)
		{
			isUpdating = false;
			if (fadingOut)
			{
				gameObject.SetActive(false);
			}
		}
	}

	private void ShowValue()
	{
		if (progressBar != null)
		{
			progressBar.value = shownValue;
		}
	}

	private void UpdateRewards()
	{
		if (rewards == null)
		{
			return;
		}
		for (int i = 0; i < rewards.Length; i++)
		{
			if (rewards[i] != null)
			{
				rewards[i].SetReached(rewards[i].threshold <= shownValue);
			}
		}
	}
}
