/*
 * Runs the intro scene. Start clears the previous UI, shows the intro panel, stops the current
 * music and starts two coroutines: one plays the intro music after a delay, and one fades to black
 * and loads the first campaign level after TimeTillFade seconds. Taps arrive through a global
 * mouse-down event that is subscribed in Awake and removed on skip or destroy. The first tap shows
 * a skip button, and a second tap within three seconds skips, which cancels both coroutines and
 * loads the level without the wait.
 */
using System;
using System.Collections;
using UnityEngine;

public class IntroScreen : MonoBehaviour
{
	public Single IntroMusicDelay;
	public AudioSource IntroMusic;
	private Int32 m_iTouchID = -1;
	private Boolean m_bTapped;
	private Coroutine m_MusicRoutine;
	private Coroutine m_ChangeSceneRoutine;
	/// <summary>
	/// Seconds before the intro fades out on its own when nobody skips.
	/// </summary>
	public float TimeTillFade = 30f;
	private void Awake()
	{
		this.RegisterTouchScreen();
	}
	private void Start()
	{
		BlackScreen blackScreen = TutorialsManager.Instance.GetBlackScreen();
		if (blackScreen)
		{
			blackScreen.PleaseTweenOut();
		}
		GUIManager.Instance.HideCurrentInGamePanelImmediate();
		GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.INTRO, true);
		GUIManager.Instance.HideLoadingScreen();
		TutorialsManager.Instance.DismissGuide(eTutorialGuide.CREEPY_GUY, true);
		MusicManager.sharedInstance.StopMusic();
		if (this.IntroMusic != null)
		{
			this.m_MusicRoutine = base.StartCoroutine(this.PlayIntroMusicAfterDelay());
		}
		this.m_ChangeSceneRoutine = base.StartCoroutine(this.CheckIfShouldChangeScene(false));
	}
	private void OnDestroy()
	{
		this.DeregisterTouchScreen();
		base.StopCoroutine(this.PlayIntroMusicAfterDelay());
		base.StopCoroutine(this.CheckIfShouldChangeScene(false));
	}
	private void RegisterTouchScreen()
	{
		Gesture.onMouse1DownE += new Gesture.Mouse1DownHandler(this.handleMouseDown);
	}
	private void DeregisterTouchScreen()
	{
		Gesture.onMouse1DownE -= new Gesture.Mouse1DownHandler(this.handleMouseDown);
	}
	/// <summary>
	/// The first tap logs an event and shows the skip button, and ResetTap clears the flag 3 s
	/// later, so only a second tap inside that window counts as a skip.
	/// </summary>
	private void handleMouseDown(Vector2 pos)
	{
		if (!this.m_bTapped)
		{
			EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(201, "Intro Tapped", "1st Tap"));
			GUIManager.Instance.ShowSkipButton();
			base.CancelInvoke();
			base.Invoke("ResetTap", 3f);
			this.m_bTapped = true;
		}
		else
		{
			this.Skipped();
		}
	}
	/// <summary>
	/// Both stored coroutines are stopped before the skipping run starts, so the level load is not
	/// triggered twice; deregistering makes later taps do nothing.
	/// </summary>
	private void Skipped()
	{
		EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(202, "Intro Tapped", "Skip Button"));
		GUIManager.Instance.HideSkipButton();
		if (this.m_MusicRoutine != null)
		{
			base.StopCoroutine(this.m_MusicRoutine);
		}
		if (this.m_ChangeSceneRoutine != null)
		{
			base.StopCoroutine(this.m_ChangeSceneRoutine);
		}
		base.StartCoroutine(this.CheckIfShouldChangeScene(true));
		this.DeregisterTouchScreen();
	}
	private IEnumerator PlayIntroMusicAfterDelay()
	{
		yield return new WaitForSeconds(this.IntroMusicDelay);
		this.IntroMusic.Play();
		yield break;
	}
	/// <summary>
	/// When skipping, the TimeTillFade wait is left out, but the 2.5 s wait after the black screen
	/// appears still runs. After it the HUD is shown and the first campaign level loads.
	/// </summary>
	private IEnumerator CheckIfShouldChangeScene(Boolean bIsSkipping)
	{
		if (!bIsSkipping)
		{
			yield return new WaitForSeconds(this.TimeTillFade);
		}
		GUIManager.Instance.ShowTutorialBlackScreen(true);
		yield return new WaitForSeconds(2.5f);
		GUIManager.Instance.HideCurrentInGamePanelImmediate();
		GUIManager.Instance.ShowPanel(PanelContainer.ContainerID.HUD);
		GameManager.Instance.LoadLevel("campaign_01", LevelType.STRONGHOLD);
		yield break;
	}
	private void ResetTap()
	{
		this.m_bTapped = false;
	}
}
