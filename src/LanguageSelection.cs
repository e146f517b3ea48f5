/*
 * Start loads the names of Localization's language text assets into the popup, skipping null
 * assets, and selects the current language. If Localization has no languages, the popup keeps its
 * own items, but the change handler is registered either way.
 */
using UnityEngine;

/// <summary>
/// Fills the popup list it is attached to with the available languages
/// and switches the current language when the selection changes.
/// </summary>

[RequireComponent( typeof( UIPopupList ) )]
[AddComponentMenu( "NGUI/Interaction/Language Selection" )]
public class LanguageSelection
    : MonoBehaviour
{
    private UIPopupList mList;

    void Start()
    {
        mList = GetComponent<UIPopupList>();

        if ( Localization.instance != null && Localization.instance.languages != null && Localization.instance.languages.Length > 0 )
        {
            mList.items.Clear();
            for ( int i = 0, imax = Localization.instance.languages.Length; i < imax; ++i )
            {
                TextAsset asset = Localization.instance.languages[ i ];
                if ( asset != null ) mList.items.Add( asset.name );
            }
            mList.value = Localization.instance.currentLanguage;
        }

        EventDelegate.Add( mList.onChange, OnChange );
    }

    void OnChange()
    {
        // UIPopupList.current is the list that raised the change, so its value is the item just
        // picked.
        if ( Localization.instance != null ) Localization.instance.currentLanguage = UIPopupList.current.value;
    }
}
