/// <summary>
/// When a tutorial highlight shows.
/// </summary>
public enum eHighlightBehaviour
{
	DEFAULT,
	ONLY_IF_NO_WINDOW_VISIBLE
}
