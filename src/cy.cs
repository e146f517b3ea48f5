using EvveMex;

using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Store type with no members of its own; all behaviour comes from BaseStore.
/// </summary>
internal sealed class cy : BaseStore
{
}
