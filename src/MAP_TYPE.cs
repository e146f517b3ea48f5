/// <summary>
/// Map type selector; implicit values start at TYPE_NONE = 0.
/// </summary>
public enum MAP_TYPE
{
		TYPE_NONE,
		TYPE_COLONY,
		TYPE_ENEMIES,
		TYPE_FRIENDS,
        TYPE_TOP,
		TYPE_ONE_TO_RULE_THEM_ALL,
}
