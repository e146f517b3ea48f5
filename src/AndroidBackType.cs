/// <summary>
/// Classifies which UI level, if any, Android back handling applies to.
/// </summary>
public enum AndroidBackType
{
    NONE,
    DIALOG,
    TAB,
    WINDOW,
    SCREEN
}
