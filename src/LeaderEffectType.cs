/// <summary>
/// Kinds of effect that a leader effect item adds; the scripts name none of them.
/// </summary>
public enum LeaderEffectType
{
}
