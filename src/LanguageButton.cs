/*
 * One selectable language entry. Clicking it marks itself selected and hands itself to its panel,
 * which applies the language and clears the previous button.
 */
using UnityEngine;

public class LanguageButton : MonoBehaviour
{
    public LanguagePanel languagePanel;
    public string language;

    public UILabel label;
    public UISprite highlight;

    bool _selected = false;
    public bool selected
    {
        get { return _selected; }
        // The highlight sprite's active state follows the flag; with no highlight assigned, only
        // the flag changes.
        set
        {
            if ( highlight ) NGUITools.SetActive( highlight.gameObject, value );
            _selected = value;
        }
    }

    public void Init( string lang, string languageDisplayLabel )
    {
        language = lang;
        if ( label ) label.text = languageDisplayLabel;
    }

    void OnClick()
    {
        selected = true;
        if ( languagePanel != null ) languagePanel.ChangeLanguage( this );
    }

}
