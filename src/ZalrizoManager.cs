using UnityEngine;

/// <summary>
/// Receives the age-verification answer that the Loader forwards (by SendMessage) and keeps it for
/// the rest of the run and the next start.
/// </summary>
public class ZalrizoManager : MonoBehaviour
{
	private const string AGE_VERIFIED_KEY = "AgeVerificationCriteriaMet";

	private static ZalrizoManager s_Instance;

	/// <summary>
	/// The one manager; made on first use when the scene holds none.
	/// </summary>
	public static ZalrizoManager sharedInstance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType<ZalrizoManager>();
				if (s_Instance == null)
				{
					GameObject go = new GameObject(typeof(ZalrizoManager).Name);
					s_Instance = go.AddComponent<ZalrizoManager>();
				}
			}
			return s_Instance;
		}
	}

	/// <summary>
	/// Null until one of the two answers has come in (this run or an earlier one).
	/// </summary>
	public bool? AgeVerificationCriteriaMet { get; private set; }

	void Awake()
	{
		if (s_Instance != null && s_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		s_Instance = this;
		ToolKit.DontDestroyOnLoad(gameObject);

		if (PlayerPrefs.HasKey(AGE_VERIFIED_KEY))
		{
			AgeVerificationCriteriaMet = PlayerPrefs.GetInt(AGE_VERIFIED_KEY) != 0;
		}
	}

	void OnDestroy()
	{
		if (s_Instance == this)
			s_Instance = null;
	}

	void OnAgeVerificationCriteriaMet()
	{
		SetAgeVerification(true);
	}

	void OnAgeVerificationCriteriaNotMet()
	{
		SetAgeVerification(false);
	}

	private void SetAgeVerification(bool met)
	{
		AgeVerificationCriteriaMet = met;
		PlayerPrefs.SetInt(AGE_VERIFIED_KEY, met ? 1 : 0);
		PlayerPrefs.Save();
		Debug.Log("[ZalrizoManager] age verification criteria " + (met ? "met" : "not met"));
	}
}
