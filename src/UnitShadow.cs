/*
 * Spawns a copy of the unit's prefab under the unit and rebinds the copy's skinned mesh to
 * TargetSMR's bones so it follows the unit's animation. It then gives the copy a shared shadow
 * material. Setup runs once in Start and stops early without a target renderer, a set type and
 * armor level, Metal support or a prefab.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitShadow : MonoBehaviour
{
    public UnitTypes UnitType;
    /// <summary>
    /// -1 means unset, and Start logs an error and builds nothing while it stays -1.
    /// </summary>
    public int ArmorLevel = -1;

    public Animation anim;
    public SkinnedMeshRenderer TargetSMR;

    /// <summary>
    /// Loaded on first use and then shared by every shadow instance.
    /// </summary>
    public static Material ShadowMat;

    [TooltipAttribute("Special string that gets appended to the prefab")]
    public string special = string.Empty;

    // Use this for initialization
    void Start()
    {
        if (TargetSMR == null) return;
        if (ArmorLevel == -1 || UnitType == UnitTypes.NONE)
        {
            Debug.LogError("UnitShadow::Start -> UnitType or ArmorLevel not set.");
            return;
        }

        if (QualitySetter.Instance.MetalSupported == false)
        {
            return;
        }

        var prefab = UnitManager.Instance.GetPrefabForUnitType(UnitType, ArmorLevel, true, special);

        if (prefab == null)
        {
            return;
        }

        shadowObj = Instantiate(prefab) as GameObject;
        if (!shadowObj)
        {
            return;
        }
        Transform shadowT = shadowObj.transform;
        shadowT.parent = transform;
        shadowT.localPosition = Vector3.zero;
        shadowT.localRotation = Quaternion.identity;
        var smrs = shadowObj.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (smrs == null || smrs.Length == 0)
        {
            return;
        }
        // Defaults to the first renderer. When several exist, the one named like TargetSMR is
        // preferred.
        skinnedMeshRenderer = smrs[0];
        if (smrs.Length > 1)
        {
            for (int i = 0; i < smrs.Length; i++)
            {
                if (smrs[i].name == TargetSMR.name)
                {
                    skinnedMeshRenderer = smrs[i];
                    break;
                }
            }
        }

        if (anim == null)
        {
            anim = GetComponent<Animation>();
        }
        if (anim == null)
        {
            anim = GetComponentInChildren<Animation>();
        }
        if (anim != null)
        {
            var parentT = TargetSMR.transform.parent;
            Dictionary<string, Transform> bonesByName = new Dictionary<string, Transform>();
            var bones = TargetSMR.bones;
            foreach (var t in bones)
            {
                // Keyed by GameObject name, so a duplicate name keeps the last bone.
                bonesByName[t.gameObject.name] = t;
            }

            Transform[] linkedBones = new Transform[skinnedMeshRenderer.bones.Length];
            for (int i = 0; i < skinnedMeshRenderer.bones.Length; i++)
            {
                var boneGo = skinnedMeshRenderer.bones[i].gameObject;
                // Each shadow bone is replaced by the unit's bone of the same name. On a miss,
                // TryGetValue leaves null in the slot before the fallback runs.
                if (!bonesByName.TryGetValue(boneGo.name, out linkedBones[i]))
                {
                    if (parentT)
                    {
                        // Only the direct children of the target's parent are searched here. A
                        // bone still not found stays null in the array.
                        var foundBone = parentT.FindChild(boneGo.name);
                        if (foundBone)
                        {
                            linkedBones[i] = foundBone;
                            continue;
                        }
                    }

                    Debug.LogError("Could not find bone: " + boneGo.name + ".", boneGo);
                }
            }

            // Assigning the whole array makes the copy deform with the unit's animated bones.
            skinnedMeshRenderer.bones = linkedBones;

        }
        else
        {
            Debug.LogError("Animation not found");
        }

        if (ShadowMat == null)
        {
            ShadowMat = Instantiate(Resources.Load("TransparentShadow")) as Material;
        }
        skinnedMeshRenderer.material = ShadowMat;
    }

    public GameObject shadowObj;
    public SkinnedMeshRenderer skinnedMeshRenderer;
}
