using UnityEngine;

[RequireComponent(typeof(Camera))]
public class TargetRenderPath : MonoBehaviour 
{
  public int RenderTargetValue = 5;

  private void Awake()
  {
    // Get a reference to this object's Transform component
    Transform cachedTransform = transform;

    // Also get a reference to this object's Camera component
    Camera camera = cachedTransform.GetComponent<Camera>();
    if (camera == null)
    {
      Debug.LogError("ERROR: TargetRenderPath requires a camera.");
      return;
    }

    //Set the camera to rendering path to FORWARD
    camera.renderingPath = RenderingPath.Forward;

    //Enable the Image Effect only when Metal is supported
    UnitySampleAssets.ImageEffects.VignetteAndChromaticAberration im = cachedTransform.GetComponent<UnitySampleAssets.ImageEffects.VignetteAndChromaticAberration>();
    
    if (im)
    {
      im.intensity = 1.2f;
      im.blur = 0.0f;
      im.mode = UnitySampleAssets.ImageEffects.VignetteAndChromaticAberration.AberrationMode.Simple;
      im.chromaticAberration = 0.4f;
      im.enabled = QualitySetter.Instance.MetalSupported;
    }
  }
}
