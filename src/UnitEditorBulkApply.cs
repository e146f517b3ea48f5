/*
 * Three public flags, each true by default, select the transform resets.
 */
using UnityEngine;

public class UnitEditorBulkApply : MonoBehaviour, ICheckForUnsafeChanges {
    public bool resetPosition = true;
    public bool resetScale = true;
    public bool resetRotation = true;
}
