using UnityEngine;

/// <summary>
/// Store type with no members of its own; all behaviour comes from BaseStore.
/// </summary>
internal sealed class cz : BaseStore
{
}
