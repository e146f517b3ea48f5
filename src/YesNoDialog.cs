/*
 * A purchase confirmation dialog. It shows a title and a price, picks a skull icon for rum or a
 * coin icon otherwise, and reports confirmation through GridBlocker and onYesClicked. The Yes
 * button listener is added in Awake and removed in OnDestroy. Confirming takes two clicks: the
 * first only plays a press animation, and later clicks fire the callbacks. On low screen-size
 * devices Start puts the dialog under a new Holder scaled by 1.25.
 */
using UnityEngine;
using System.Collections;

public class YesNoDialog : MonoBehaviour
{
	public UILabel m_TitleLabel;
	
	public UILabel PriceLabel;
	
	private bool m_ClickPending;
	
	public System.Action<YesNoDialog> onYesClicked = null;
	
	public GameObject YesButton;
	
	public GameObject m_Target;
	
	public GridBlocker Blocker;
	
	public GameObject coinIcon;
	public GameObject skullIcon;
	
	/// <summary>
	/// Holds the Yes button's scale from the first click, so the press tween can return to it.
	/// </summary>
	private Vector3 m_YesButtonScale = Vector3.zero;
	
	public void SetCurrency(bool isRum)
	{
		if(skullIcon)
		{
			NGUITools.SetActive(skullIcon, isRum);
		}
			
		if(coinIcon)
		{
			NGUITools.SetActive(coinIcon, !isRum);
		}
	}
	
	public void SetTitleText(string _Text)
	{
		if(m_TitleLabel != null)
		{
			m_TitleLabel.text = _Text;
		}
	}

	void OnDestroy()
	{
		// Removes the handler that Awake added, so the shared listener on the button no longer
		// calls into this destroyed dialog.
		UIEventListener.Get(YesButton).onClick -= this.OnYesClicked;	

		// Only the Holder made in Start is removed; before Start the parent is still the UI's own.
		if(QualitySetter.Instance.GetDeviceScreenSize() == QualitySetter.DeviceScreenSize.SMALL && transform.parent != null && transform.parent.name == "Holder") {
			Destroy(transform.parent.gameObject);
		}
	}

	private void Awake()
	{
		UIEventListener.Get(YesButton).onClick += this.OnYesClicked;
	}

	void Start ()
	{
        if (QualitySetter.Instance.GetDeviceScreenSize() == QualitySetter.DeviceScreenSize.SMALL) {

			// The holder takes the dialog's old parent and the dialog moves under it, so the 1.25
			// scale enlarges the whole dialog without changing its own local scale.
			GameObject holder = new GameObject("Holder");
			holder.transform.parent = transform.parent;

			transform.parent = holder.transform;

			holder.transform.localScale = Vector3.one * 1.25f;
		}
	}

	internal void SetPriceText(int price)
	{
		if(PriceLabel != null)
		{
			PriceLabel.text = price.ToString();
		}
	}
	
	internal void Close()
	{
		// Closing here only removes the blocker's highlight. The dialog object is left in place.
		if (Blocker != null)
		{
			Blocker.Highlight(false);
		}
	}

	private void OnYesClicked(GameObject go)
	{
		// m_ClickPending is set only here and is never reset in this class. Once the first click
		// has happened, every later click confirms.
		if(!m_ClickPending)
		{
			m_ClickPending = true;

			// Without a Yes button the first click still marks the dialog as pending, but no
			// animation plays.
			if (YesButton)
			{
				m_YesButtonScale = YesButton.transform.localScale;
					
				StartCoroutine(ButtonClicked());
			}

		}
		else
		{
			if(Blocker != null)
			{
				Blocker.YesClicked();
			}

			if(onYesClicked != null) { onYesClicked(this); }
		}
	}
	
	IEnumerator ButtonClicked()
	{
		// Squashes the button for 0.1 s, swaps its sprite to "button_pressed", then tweens back to
		// the remembered scale.
		TweenScale.Begin(YesButton,0.1f,new Vector3(0.1f,m_YesButtonScale.y,1));
		yield return new WaitForSeconds(0.1f);
		UISprite sprite = YesButton.GetComponentInChildren<UISprite>();
		
		
		if (sprite)
		{
			sprite.spriteName = "button_pressed";
		}
		
		TweenScale.Begin(YesButton,0.1f,m_YesButtonScale);
	}
}
