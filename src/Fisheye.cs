/// <summary>
/// Draws the camera image through fisheyeMaterial using one strength vector built from strengthX,
/// strengthY and the source aspect ratio. When resources are unsupported, the image is copied
/// unchanged.
/// </summary>
[global::UnityEngine.ExecuteInEditMode]
[global::UnityEngine.RequireComponent(typeof(global::UnityEngine.Camera))]
[global::UnityEngine.AddComponentMenu("Image Effects/Displacement/Fisheye")]
internal sealed class Fisheye : global::UnitySampleAssets.ImageEffects.PostEffectsBase
{
	public float strengthX = 0.05f;

	public float strengthY = 0.05f;

	public global::UnityEngine.Shader fisheyeShader;

	private global::UnityEngine.Material fisheyeMaterial;

	public override bool CheckResources()
	{
		this.CheckSupport(false);
		this.fisheyeMaterial = this.CheckShaderAndCreateMaterial(this.fisheyeShader, this.fisheyeMaterial);
		if (!this.isSupported)
		{
			this.ReportAutoDisable();
		}
		return this.isSupported;
	}

	private void OnRenderImage(global::UnityEngine.RenderTexture source, global::UnityEngine.RenderTexture destination)
	{
		if (!this.CheckResources())
		{
			global::UnityEngine.Graphics.Blit(source, destination);
			return;
		}
		float scale = 0.15625f;
		float aspect = (float)source.width / (float)source.height;
		// X strength is multiplied by the aspect ratio and both are scaled by the same factor; for
		// example, the 0.05 defaults at 16:9 give about 0.0139 for x and 0.0078 for y, and the
		// pair is repeated in z and w.
		this.fisheyeMaterial.SetVector(StringTable.LookupString(-1075338364), new global::UnityEngine.Vector4(this.strengthX * aspect * scale, this.strengthY * scale, this.strengthX * aspect * scale, this.strengthY * scale));
		global::UnityEngine.Graphics.Blit(source, destination, this.fisheyeMaterial);
	}
}
