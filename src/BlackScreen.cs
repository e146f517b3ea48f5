using UnityEngine;

/// <summary>
/// Full-screen black cover shown while the tutorial sets up. It registers itself with the
/// TutorialsManager; PleaseTweenOut fades it out over fadeTime and then hides it.
/// </summary>
public class BlackScreen : MonoBehaviour
{
	public UIWidget cover;
	public float fadeTime = 1f;

	private bool _fading;
	private float _fadeStart;

	private void Awake()
	{
		if (cover == null)
		{
			cover = GetComponent<UIWidget>();
		}
		if (TutorialsManager.Instance != null)
		{
			TutorialsManager.Instance.SetBlackScreen(this);
		}
	}

	private void OnDestroy()
	{
		if (TutorialsManager.Instance != null && TutorialsManager.Instance.GetBlackScreen() == this)
		{
			TutorialsManager.Instance.SetBlackScreen(null);
		}
	}

	public void PleaseTweenOut()
	{
		if (_fading)
		{
			return;
		}
		_fading = true;
		_fadeStart = Time.time;
	}

	private void Update()
	{
		if (!_fading)
		{
			return;
		}
		float t = fadeTime > 0f ? Mathf.Clamp01((Time.time - _fadeStart) / fadeTime) : 1f;
		if (cover != null)
		{
			cover.alpha = 1f - t;
		}
		if (t >= 1f)
		{
			_fading = false;
			gameObject.SetActive(false);
		}
	}
}
