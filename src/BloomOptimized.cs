[global::UnityEngine.RequireComponent(typeof(global::UnityEngine.Camera))]
[global::UnityEngine.AddComponentMenu("Image Effects/Bloom and Glow/Bloom (Optimized)")]
[global::UnityEngine.ExecuteInEditMode]
internal sealed partial class BloomOptimized : global::UnitySampleAssets.ImageEffects.PostEffectsBase
{
	[global::UnityEngine.RangeAttribute(0f, 1.5f)]
	public float threshold = 0.25f;

	[global::UnityEngine.RangeAttribute(0f, 2.5f)]
	public float intensity = 0.75f;

	[global::UnityEngine.RangeAttribute(0.25f, 5.5f)]
	public float blurSize = 1f;

	private global::BloomOptimized.ee resolution;

	[global::UnityEngine.RangeAttribute(1f, 4f)]
	public int blurIterations = 1;

	public global::BloomOptimized.ed blurType;

	public global::UnityEngine.Shader bloomShader;

	private global::UnityEngine.Material bloomMaterial;

	/// <summary>
	/// OnRenderImage calls this every frame; it creates or reuses the material from bloomShader,
	/// and when it returns false the frame is copied unchanged.
	/// </summary>
	public override bool CheckResources()
	{
		this.CheckSupport(false);
		this.bloomMaterial = this.CheckShaderAndCreateMaterial(this.bloomShader, this.bloomMaterial);
		if (!this.isSupported)
		{
			this.ReportAutoDisable();
		}
		return this.isSupported;
	}

	/// <summary>
	/// DestroyImmediate frees the material at once, which also works in edit mode, where this
	/// component runs because of ExecuteInEditMode.
	/// </summary>
	private void OnDisable()
	{
		if (this.bloomMaterial)
		{
			global::UnityEngine.Object.DestroyImmediate(this.bloomMaterial);
		}
	}

	private void OnRenderImage(global::UnityEngine.RenderTexture source, global::UnityEngine.RenderTexture destination)
	{
		if (!this.CheckResources())
		{
			global::UnityEngine.Graphics.Blit(source, destination);
			return;
		}
		// SINGLE downsamples by 4 and halves the blur width, and any other value downsamples by 2
		// at full width; for example, a 1920x1080 source with SINGLE gives 480x270 buffers.
		int divider = ((this.resolution != global::BloomOptimized.ee.SINGLE) ? 2 : 4);
		float widthMod = ((this.resolution != global::BloomOptimized.ee.SINGLE) ? 1f : 0.5f);
		this.bloomMaterial.SetVector(StringTable.LookupString(-1075533067), new global::UnityEngine.Vector4(this.blurSize * widthMod, 0f, this.threshold, this.intensity));
		source.filterMode = global::UnityEngine.FilterMode.Bilinear;
		int width = source.width / divider;
		int height = source.height / divider;
		global::UnityEngine.RenderTexture buffer = global::UnityEngine.RenderTexture.GetTemporary(width, height, 0, source.format);
		buffer.filterMode = global::UnityEngine.FilterMode.Bilinear;
		// Pass 1 fills the first small buffer from the full-size source.
		global::UnityEngine.Graphics.Blit(source, buffer, this.bloomMaterial, 1);
		// HIGH moves the two blur passes from 2 and 3 to 4 and 5.
		int passOffset = ((this.blurType != global::BloomOptimized.ed.HIGH) ? 0 : 2);
		for (int i = 0; i < this.blurIterations; i++)
		{
			// Each iteration adds its index to the width; for example, blurSize 1 with SINGLE
			// gives 0.5, 1.5, 2.5 and 3.5 over four iterations.
			this.bloomMaterial.SetVector(StringTable.LookupString(-1075533067), new global::UnityEngine.Vector4(this.blurSize * widthMod + (float)i, 0f, this.threshold, this.intensity));
			global::UnityEngine.RenderTexture nextBuffer = global::UnityEngine.RenderTexture.GetTemporary(width, height, 0, source.format);
			nextBuffer.filterMode = global::UnityEngine.FilterMode.Bilinear;
			global::UnityEngine.Graphics.Blit(buffer, nextBuffer, this.bloomMaterial, 2 + passOffset);
			// Each blit writes into a fresh temporary and the previous one is released
			// immediately, so only the current buffer outlives a pass.
			global::UnityEngine.RenderTexture.ReleaseTemporary(buffer);
			buffer = nextBuffer;
			nextBuffer = global::UnityEngine.RenderTexture.GetTemporary(width, height, 0, source.format);
			nextBuffer.filterMode = global::UnityEngine.FilterMode.Bilinear;
			global::UnityEngine.Graphics.Blit(buffer, nextBuffer, this.bloomMaterial, 3 + passOffset);
			global::UnityEngine.RenderTexture.ReleaseTemporary(buffer);
			buffer = nextBuffer;
		}
		// Pass 0 reads the blurred buffer bound here while drawing the full-size source into
		// destination, so the texture must be bound first; the buffer is released only after that
		// blit.
		this.bloomMaterial.SetTexture(StringTable.LookupString(-1075533020), buffer);
		global::UnityEngine.Graphics.Blit(source, destination, this.bloomMaterial, 0);
		global::UnityEngine.RenderTexture.ReleaseTemporary(buffer);
	}
}
