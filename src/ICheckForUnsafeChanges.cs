/// <summary>
/// Marks an editor tool whose changes may be unsafe to apply without a check.
/// </summary>
public interface ICheckForUnsafeChanges
{
}
