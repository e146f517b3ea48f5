/// <summary>
/// Combines the camera image with a blurred quarter-size copy of itself. The source is shrunk in
/// two halving blits and blurred vertically and then horizontally with blurMaterial. The result,
/// together with intensity and threshold, goes to compositeMaterial, which draws the full-size
/// source into destination. Each temporary is released as soon as the next one holds its content,
/// and the last one after the final blit.
/// </summary>
[global::UnityEngine.RequireComponent(typeof(global::UnityEngine.Camera))]
[global::UnityEngine.ExecuteInEditMode]
[global::UnityEngine.AddComponentMenu("Image Effects/Color Adjustments/Contrast Enhance (Unsharp Mask)")]
internal sealed class ContrastEnhance : global::UnitySampleAssets.ImageEffects.PostEffectsBase
{
	public float threshold;

	public float intensity = 0.5f;

	private global::UnityEngine.Material blurMaterial;

	private global::UnityEngine.Material compositeMaterial;

	public float blurSpread = 1f;

	public global::UnityEngine.Shader blurShader;

	public global::UnityEngine.Shader compositeShader;

	/// <summary>
	/// Both materials are created or reused on every call, and the effect reports itself disabled
	/// when support is missing.
	/// </summary>
	public override bool CheckResources()
	{
		this.CheckSupport(false);
		this.compositeMaterial = this.CheckShaderAndCreateMaterial(this.compositeShader, this.compositeMaterial);
		this.blurMaterial = this.CheckShaderAndCreateMaterial(this.blurShader, this.blurMaterial);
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
		int width = source.width;
		int height = source.height;
		// Two halving steps rather than one quarter step; for example, 1920x1080 becomes 960x540
		// and then 480x270, with integer division dropping odd remainders.
		global::UnityEngine.RenderTexture halfRes = global::UnityEngine.RenderTexture.GetTemporary(width / 2, height / 2, 0);
		global::UnityEngine.Graphics.Blit(source, halfRes);
		global::UnityEngine.RenderTexture quarterRes = global::UnityEngine.RenderTexture.GetTemporary(width / 4, height / 4, 0);
		global::UnityEngine.Graphics.Blit(halfRes, quarterRes);
		global::UnityEngine.RenderTexture.ReleaseTemporary(halfRes);
		// The vertical pass offset is blurSpread divided by the quarter height; for example,
		// blurSpread 1 over 270 rows is about 0.0037.
		this.blurMaterial.SetVector(StringTable.LookupString(-1075339105), new global::UnityEngine.Vector4(0f, this.blurSpread / (float)quarterRes.height, 0f, 0f));
		global::UnityEngine.RenderTexture blurred = global::UnityEngine.RenderTexture.GetTemporary(width / 4, height / 4, 0);
		global::UnityEngine.Graphics.Blit(quarterRes, blurred, this.blurMaterial);
		global::UnityEngine.RenderTexture.ReleaseTemporary(quarterRes);
		// The horizontal pass uses the quarter width instead; for example, 1 over 480 is about
		// 0.0021.
		this.blurMaterial.SetVector(StringTable.LookupString(-1075339105), new global::UnityEngine.Vector4(this.blurSpread / (float)quarterRes.width, 0f, 0f, 0f));
		// The variable now holds a new temporary of the same quarter size for the second blur.
		quarterRes = global::UnityEngine.RenderTexture.GetTemporary(width / 4, height / 4, 0);
		global::UnityEngine.Graphics.Blit(blurred, quarterRes, this.blurMaterial);
		global::UnityEngine.RenderTexture.ReleaseTemporary(blurred);
		this.compositeMaterial.SetTexture(StringTable.LookupString(-1075338306), quarterRes);
		this.compositeMaterial.SetFloat(StringTable.LookupString(-1075338364), this.intensity);
		this.compositeMaterial.SetFloat(StringTable.LookupString(-1075339058), this.threshold);
		// The composite depends on the texture and the two floats set just above, so those must be
		// set before this blit.
		global::UnityEngine.Graphics.Blit(source, destination, this.compositeMaterial);
		global::UnityEngine.RenderTexture.ReleaseTemporary(quarterRes);
	}
}
