/*
 * At Start, sets the render queue of this object's shared material to BaseRenderQueu plus
 * RenderQueuOffset. Each direct child's material gets one less than the previous one. The enum
 * values equal Unity's standard render queue numbers.
 */
using UnityEngine;

public class SurfaceRenderQueu : MonoBehaviour
{
    public enum RenderQueu
    {
        Background = 1000,
        Geometry = 2000,
        AlphaTest = 2450,
        Transparent = 3000,
        Overlay = 4000,
    }

    public int RenderQueuOffset;
    public RenderQueu BaseRenderQueu = SurfaceRenderQueu.RenderQueu.Transparent;

    // Use this for initialization
    void Start () {
        Renderer ren;

        int origOffset = RenderQueuOffset;

        ren = gameObject.GetComponent<Renderer>();
        // Without its own renderer and material the component only warns, and the children are
        // left unchanged.
        if (ren == null || ren.sharedMaterial == null)
        {
            Debug.LogWarning("Renderer or material is missing!", ren);
            return;
        }

        if (ren)
        {
            ren.sharedMaterial.renderQueue = (int)BaseRenderQueu + RenderQueuOffset;
        }

        foreach (Transform child in transform)
        {
            ren = child.gameObject.GetComponent<Renderer>();
            if (ren && ren.sharedMaterial)
            {
                ren.sharedMaterial.renderQueue = (int)BaseRenderQueu + (--RenderQueuOffset);
            }
        }

        RenderQueuOffset = origOffset;
    }
}
