/*
 * Owns the language buttons, keeps the clicked one marked as current, and applies its language to
 * the game. Start highlights the button that matches the current language and hides buttons whose
 * language Language.GetLanguages does not return. ChangeLanguage sets the language, fires both
 * change events so listeners re-read their text, and then retitles the tabbed panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguagePanel : SettingsPopupPanel
{
    public List<LanguageButton> languageButtons = new List<LanguageButton>();

    [HideInInspector]
    public LanguageButton currentSelection;

    public UIGrid grid;
    /// <summary>
    /// Because this event is static, each subscriber must remove its handler when destroyed, or the
    /// event keeps a reference to it.
    /// </summary>
    public static System.Action OnLanguageChange;

    private List<string> languages;

    protected override void Start()
    {
        base.Start();

        languages = new List<string>( Language.GetLanguages() );

        string curr = Language.CurrentLanguageString();

        for ( int i = 0; i < languageButtons.Count; ++i )
        {
            LanguageButton obj = languageButtons[ i ];
            if ( !obj ) continue;

            if ( curr == obj.language )
            {
                obj.selected = true;
                currentSelection = obj;
            }

            if ( !languages.Contains( obj.language ) ) NGUITools.SetActive( obj.gameObject, false );
        }
    }

    public void ChangeLanguage( LanguageButton language )
    {
        // A null button still calls SetLanguage, with an empty string, but leaves the current
        // selection untouched.
        var lang = language != null ? language.language : string.Empty;
        GameManager.Instance.SetLanguage( lang);

        // Both events fire only after SetLanguage has been called, so listeners are notified after
        // the GameManager has received the new language.
        if ( GameManager.onLanguageChanged != null ) GameManager.onLanguageChanged();

        if ( language != null )
        {
            // The old highlight is cleared before the new one is set, so re-clicking the current
            // button still leaves it highlighted.
            if ( currentSelection != null ) currentSelection.selected = false;

            language.selected = true;
            currentSelection = language;
        }


        // Notify button labels of the change.
        if ( OnLanguageChange != null ) OnLanguageChange();


        // Update the Title label as well:
        if ( tabbedPanel ) tabbedPanel.SetTitle( Language.Get( "SETTINGS_LANGUAGE", "GUI" ) );


        // Update the current UI 2 frames ahead:
        GameManager.CacheUpdateFrame = Time.frameCount + 2;
    }

    void SetButtonsInactive()
    {
        for ( int i = 0; i < languageButtons.Count; ++i )
        {
            LanguageButton obj = languageButtons[ i ];
            if ( !obj ) continue;

            NGUITools.SetActive( obj.gameObject, false );
        }
    }

    void SetButtonsActive()
    {
        for ( int i = 0; i < languageButtons.Count; ++i )
        {
            LanguageButton obj = languageButtons[ i ];
            if ( !obj ) continue;

            if ( languages != null && !languages.Contains( obj.language ) ) continue;

            if ( !obj.gameObject.activeSelf ) NGUITools.SetActive( obj.gameObject, true );
        }
    }

    /// <summary>
    /// Buttons are switched on and off together with the panel, and null entries are skipped.
    /// </summary>
    void OnEnable()
    {
        SetButtonsActive();
    }

    void OnDisable()
    {
        SetButtonsInactive();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        languageButtons.Clear();
    }

}
