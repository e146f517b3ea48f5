using UnityEngine;

/// <summary>
/// A tutorial guide character with a speech bubble. ShowTutorialGuide shows a text and holds the
/// tutorial until the guide is dismissed; dismissing hides the bubble, and the character too when
/// it is not told to stay.
/// </summary>
public class TutorialGuideBase : MonoBehaviour
{
	public UILabel nameLbl;
	public UILabel textLbl;
	/// <summary>
	/// The guide's figure; shown with the text and scaled down by smallScale when asked to stay
	/// small.
	/// </summary>
	public GameObject character;
	/// <summary>
	/// The speech bubble holding textLbl.
	/// </summary>
	public GameObject bubble;
	/// <summary>
	/// Button that dismisses the guide; it carries the GUIDE_DISMISSED_BUTTON tutorial element.
	/// </summary>
	public GameObject dismissButton;
	public float smallScale = 0.6f;

	private bool characterStay = true;
	private bool readyForAdvancement = true;

	/// <summary>
	/// True while the character stays on screen after a dismissal; false sends it away with the
	/// bubble.
	/// </summary>
	public bool CharacterStay
	{
		get { return characterStay; }
		set { characterStay = value; }
	}

	/// <summary>
	/// False from ShowTutorialGuide until the guide is dismissed.
	/// </summary>
	public bool ReadyForAdvancement
	{
		get { return readyForAdvancement; }
	}

	protected virtual void Start()
	{
		if (dismissButton != null)
		{
			UIEventListener.Get(dismissButton).onClick += OnDismissButton;
		}
	}

	protected virtual void OnDestroy()
	{
		if (dismissButton != null)
		{
			UIEventListener.Get(dismissButton).onClick -= OnDismissButton;
		}
	}

	public void ShowTutorialGuide(string text, bool staySmallWhenGrowing)
	{
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		if (textLbl != null)
		{
			textLbl.text = text;
		}
		if (bubble != null)
		{
			bubble.SetActive(true);
		}
		if (character != null)
		{
			character.SetActive(true);
			character.transform.localScale = staySmallWhenGrowing ? Vector3.one * smallScale : Vector3.one;
		}
		if (dismissButton != null)
		{
			dismissButton.SetActive(true);
		}
		readyForAdvancement = false;
	}

	public void DismissClicked()
	{
		readyForAdvancement = true;
		if (bubble != null)
		{
			bubble.SetActive(false);
		}
		if (dismissButton != null)
		{
			dismissButton.SetActive(false);
		}
		if (!characterStay)
		{
			if (character != null)
			{
				character.SetActive(false);
			}
			gameObject.SetActive(false);
		}
	}

	private void OnDismissButton(GameObject go)
	{
		DismissClicked();
	}
}
