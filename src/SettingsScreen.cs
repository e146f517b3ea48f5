using UnityEngine;

/// <summary>
/// The settings screen and its sub-panels (language, graphics, credits, account linking). Only
/// the open screen is kept in instance.
/// </summary>
public class SettingsScreen : MonoBehaviour
{
	public static SettingsScreen instance;

	public LanguagePanel languagePanel;
	public GraphicsSettingsPanel graphicsPanel;
	public CreditsPanel creditsPanel;
	public SettingsPopupPanel linkingPanel;

	/// <summary>
	/// True while the account linking panel is open: the player may leave the game to sign in
	/// elsewhere, so coming back after a long time must not restart the game.
	/// </summary>
	public static bool IsAccessLimited
	{
		get
		{
			return instance != null && instance.linkingPanel != null && instance.linkingPanel.guiContainer != null && instance.linkingPanel.guiContainer.activeInHierarchy;
		}
	}

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
