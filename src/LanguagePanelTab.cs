/*
 * A settings tab that, when clicked, hides the GUI containers of the language, graphics, credits
 * and linking panels. It also rewrites its own label from the language table whenever
 * LanguagePanel reports a change.
 */
using UnityEngine;

public class LanguagePanelTab : MonoBehaviour
{
    public string _key;
    public string _sheet;

    public UILabel label;

    void Start()
    {
        // The handler is added in Start and removed in OnDestroy, so the static event stops
        // calling this tab once it is destroyed.
        LanguagePanel.OnLanguageChange += DelegateLanguageChanged;
    }

    void OnDestroy()
    {
        LanguagePanel.OnLanguageChange -= DelegateLanguageChanged;
    }

    void OnClick()
    {
        if ( SettingsScreen.instance )
        {
            if ( SettingsScreen.instance.languagePanel ) NGUITools.SetActive( SettingsScreen.instance.languagePanel.guiContainer, false );
            if ( SettingsScreen.instance.graphicsPanel ) NGUITools.SetActive( SettingsScreen.instance.graphicsPanel.guiContainer, false );
			if ( SettingsScreen.instance.creditsPanel ) NGUITools.SetActive( SettingsScreen.instance.creditsPanel.guiContainer, false );
			if ( SettingsScreen.instance.linkingPanel ) NGUITools.SetActive( SettingsScreen.instance.linkingPanel.guiContainer, false );
        }
    }

    void DelegateLanguageChanged()
    {
        if ( label && _key != null && _sheet != null ) label.text = Language.Get( _key, _sheet );
    }
}
