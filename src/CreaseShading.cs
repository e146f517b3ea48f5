/// <summary>
/// Works from depth: depthFetchMaterial renders a full-size texture from the source, a half-size
/// copy of it is blurred softness times, and creaseApplyMaterial receives both textures plus
/// intensity while drawing the source into destination. CheckResources passes true to CheckSupport,
/// asking for depth support, and it creates the three materials.
/// </summary>
[global::UnityEngine.ExecuteInEditMode]
[global::UnityEngine.RequireComponent(typeof(global::UnityEngine.Camera))]
[global::UnityEngine.AddComponentMenu("Image Effects/Edge Detection/Crease Shading")]
internal sealed class CreaseShading : global::UnitySampleAssets.ImageEffects.PostEffectsBase
{
	public float intensity = 0.5f;

	public int softness = 1;

	public float spread = 1f;

	public global::UnityEngine.Shader blurShader;

	private global::UnityEngine.Material blurMaterial;

	public global::UnityEngine.Shader depthFetchShader;

	private global::UnityEngine.Material depthFetchMaterial;

	public global::UnityEngine.Shader creaseApplyShader;

	private global::UnityEngine.Material creaseApplyMaterial;

	public override bool CheckResources()
	{
		this.CheckSupport(true);
		this.blurMaterial = this.CheckShaderAndCreateMaterial(this.blurShader, this.blurMaterial);
		this.depthFetchMaterial = this.CheckShaderAndCreateMaterial(this.depthFetchShader, this.depthFetchMaterial);
		this.creaseApplyMaterial = this.CheckShaderAndCreateMaterial(this.creaseApplyShader, this.creaseApplyMaterial);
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
		float aspect = (float)width / (float)height;
		// Blur offsets are in units of 1/512 of the texture regardless of its size, so spread 1
		// moves about 0.00195 per step.
		float pixelSize = 1f / 512f;
		global::UnityEngine.RenderTexture depthBuffer = global::UnityEngine.RenderTexture.GetTemporary(width, height, 0);
		global::UnityEngine.RenderTexture blurBuffer = global::UnityEngine.RenderTexture.GetTemporary(width / 2, height / 2, 0);
		global::UnityEngine.Graphics.Blit(source, depthBuffer, this.depthFetchMaterial);
		global::UnityEngine.Graphics.Blit(depthBuffer, blurBuffer);
		// With softness 0 the loop is skipped and the unblurred half-size copy is used; each
		// iteration does a vertical and then a horizontal blit, releasing the previous buffer each
		// time.
		for (int i = 0; i < this.softness; i++)
		{
			global::UnityEngine.RenderTexture nextBuffer = global::UnityEngine.RenderTexture.GetTemporary(width / 2, height / 2, 0);
			this.blurMaterial.SetVector(StringTable.LookupString(-1075339105), new global::UnityEngine.Vector4(0f, this.spread * pixelSize, 0f, 0f));
			global::UnityEngine.Graphics.Blit(blurBuffer, nextBuffer, this.blurMaterial);
			global::UnityEngine.RenderTexture.ReleaseTemporary(blurBuffer);
			blurBuffer = nextBuffer;
			nextBuffer = global::UnityEngine.RenderTexture.GetTemporary(width / 2, height / 2, 0);
			// Dividing by the aspect makes the horizontal step cover the same number of pixels as
			// the vertical one; at 16:9 with spread 1 it is about 0.0011 against 0.00195.
			this.blurMaterial.SetVector(StringTable.LookupString(-1075339105), new global::UnityEngine.Vector4(this.spread * pixelSize / aspect, 0f, 0f, 0f));
			global::UnityEngine.Graphics.Blit(blurBuffer, nextBuffer, this.blurMaterial);
			global::UnityEngine.RenderTexture.ReleaseTemporary(blurBuffer);
			blurBuffer = nextBuffer;
		}
		// Both buffers are bound here and released only after the final blit reads them.
		this.creaseApplyMaterial.SetTexture(StringTable.LookupString(-1075338297), depthBuffer);
		this.creaseApplyMaterial.SetTexture(StringTable.LookupString(-1075338287), blurBuffer);
		this.creaseApplyMaterial.SetFloat(StringTable.LookupString(-1075338364), this.intensity);
		global::UnityEngine.Graphics.Blit(source, destination, this.creaseApplyMaterial);
		global::UnityEngine.RenderTexture.ReleaseTemporary(depthBuffer);
		global::UnityEngine.RenderTexture.ReleaseTemporary(blurBuffer);
	}
}
