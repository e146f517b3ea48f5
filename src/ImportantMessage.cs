/*
 * Shows a text label that fades in, stays fully visible, then fades out, driven by a timer that
 * Update advances each frame. The timer and alpha start at zero in Awake and again in ReInit.
 * ReInit also stores the panel that SetStartYPosition moves, so ReInit must run before
 * SetStartYPosition.
 */
using System;
using UnityEngine;

public class ImportantMessage : MonoBehaviour
{
	public Single DisplayTime = 3f;
	public Single FadeTime = 0.15f;
	public UILabel textLabel;
	private Single m_fFadeTimer;
	private UIPanel m_Panel;
	private void Awake()
	{
		if (base.gameObject != null)
		{
			this.textLabel = base.gameObject.GetComponentInChildren<UILabel>();
			this.textLabel.alpha = 0f;
			this.m_fFadeTimer = 0f;
		}
	}
	public void ReInit(UIPanel a)
	{
		if (base.gameObject != null)
		{
			this.textLabel.alpha = 0f;
			this.m_fFadeTimer = 0f;
		}
		this.m_Panel = a;
	}
	public void SetStartYPosition(Single a)
	{
		Vector3 localPosition = this.m_Panel.transform.localPosition;
		localPosition.y = a;
		this.m_Panel.transform.localPosition = localPosition;
	}
	public void SetMessageText(ref String a)
	{
		if (this.textLabel != null)
		{
			this.textLabel.text = a;
		}
	}
	private void Update()
	{
		this.m_fFadeTimer += Time.deltaTime;
		if (this.textLabel != null)
		{
			// With DisplayTime 3 and FadeTime 0.15, the fade-in at 0.075 s gives alpha 0.5. The
			// fade-out at 2.925 s gives (3 - 2.925) / 0.15 = 0.5, and it reaches 0 at 3 s.
			if (this.m_fFadeTimer < this.FadeTime)
			{
				Single single = this.m_fFadeTimer / this.FadeTime;
				if (single <= 1f)
				{
					this.textLabel.alpha = single;
				}
			}
			else if (this.m_fFadeTimer >= this.FadeTime && this.m_fFadeTimer <= this.DisplayTime - this.FadeTime)
			{
				if (this.textLabel.alpha != 1f)
				{
					this.textLabel.alpha = 1f;
				}
			}
			else if (this.m_fFadeTimer > this.DisplayTime - this.FadeTime)
			{
				Single single2 = (this.DisplayTime - this.m_fFadeTimer) / this.FadeTime;
				if (single2 <= 1f)
				{
					this.textLabel.alpha = single2;
				}
			}
		}
	}
}
