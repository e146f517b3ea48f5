/// <summary>
/// Adds distance fog, height fog or both to the image, running after opaque geometry because of
/// ImageEffectOpaque. Each frame, OnRenderImage reads the camera's clip planes, field of view and
/// aspect, builds four far-plane corner rays in a matrix, and packs the height settings and the
/// scene's RenderSettings fog values into vectors. It then picks a shader pass from the two flags
/// and draws through CustomGraphicsBlit.
/// </summary>
[global::UnityEngine.AddComponentMenu("Image Effects/Rendering/Global Fog")]
[global::UnityEngine.ExecuteInEditMode]
[global::UnityEngine.RequireComponent(typeof(global::UnityEngine.Camera))]
internal sealed class GlobalFog : global::UnitySampleAssets.ImageEffects.PostEffectsBase
{
	public float startDistance;

	public global::UnityEngine.Shader fogShader;

	private global::UnityEngine.Material fogMaterial;

	/// <summary>
	/// These starting values are always overwritten from the camera before any use in a rendered
	/// frame.
	/// </summary>
	private float cameraNear = 0.5f;

	private float cameraFar = 50f;

	private float cameraFov = 60f;

	private float cameraAspect = 1.333333f;

	public bool distanceFog = true;

	public bool heightFog = true;

	public float height = 1f;

	[global::UnityEngine.RangeAttribute(0.001f, 10f)]
	public float heightDensity = 2f;

	public override bool CheckResources()
	{
		this.CheckSupport(true);
		this.fogMaterial = this.CheckShaderAndCreateMaterial(this.fogShader, this.fogMaterial);
		if (!this.isSupported)
		{
			this.ReportAutoDisable();
		}
		return this.isSupported;
	}

	[global::UnityEngine.ImageEffectOpaque]
	private void OnRenderImage(global::UnityEngine.RenderTexture source, global::UnityEngine.RenderTexture destination)
	{
		// An unsupported effect, or both fog kinds turned off, gives a plain copy, so the pass
		// choice below always has at least one flag set.
		if (!this.CheckResources() || (!this.distanceFog && !this.heightFog))
		{
			global::UnityEngine.Graphics.Blit(source, destination);
			return;
		}
		this.cameraNear = base.GetComponent<global::UnityEngine.Camera>().nearClipPlane;
		this.cameraFar = base.GetComponent<global::UnityEngine.Camera>().farClipPlane;
		this.cameraFov = base.GetComponent<global::UnityEngine.Camera>().fieldOfView;
		this.cameraAspect = base.GetComponent<global::UnityEngine.Camera>().aspect;
		global::UnityEngine.Matrix4x4 frustumCorners = global::UnityEngine.Matrix4x4.identity;
		float halfFov = this.cameraFov * 0.5f;
		// Near-plane half extents are tan of half the FOV times near, with right also scaled by
		// aspect, and 0.017453292 converts degrees to radians; for example, fov 60, near 0.5 and
		// aspect 1.333 give about 0.289 up and 0.385 right.
		global::UnityEngine.Vector3 toRight = base.GetComponent<global::UnityEngine.Camera>().transform.right * this.cameraNear * global::UnityEngine.Mathf.Tan(halfFov * 0.017453292f) * this.cameraAspect;
		global::UnityEngine.Vector3 toTop = base.GetComponent<global::UnityEngine.Camera>().transform.up * this.cameraNear * global::UnityEngine.Mathf.Tan(halfFov * 0.017453292f);
		global::UnityEngine.Vector3 topLeft = base.GetComponent<global::UnityEngine.Camera>().transform.forward * this.cameraNear - toRight + toTop;
		// One scale serves all four corners because they are symmetric and equally long; for
		// example, a near corner of about 0.694 times 50 over 0.5 gives about 69.4, reaching the
		// far plane.
		float cornerScale = topLeft.magnitude * this.cameraFar / this.cameraNear;
		topLeft.Normalize();
		topLeft *= cornerScale;
		global::UnityEngine.Vector3 topRight = base.GetComponent<global::UnityEngine.Camera>().transform.forward * this.cameraNear + toRight + toTop;
		topRight.Normalize();
		topRight *= cornerScale;
		global::UnityEngine.Vector3 bottomRight = base.GetComponent<global::UnityEngine.Camera>().transform.forward * this.cameraNear + toRight - toTop;
		bottomRight.Normalize();
		bottomRight *= cornerScale;
		global::UnityEngine.Vector3 bottomLeft = base.GetComponent<global::UnityEngine.Camera>().transform.forward * this.cameraNear - toRight - toTop;
		bottomLeft.Normalize();
		bottomLeft *= cornerScale;
		frustumCorners.SetRow(0, topLeft);
		frustumCorners.SetRow(1, topRight);
		frustumCorners.SetRow(2, bottomRight);
		frustumCorners.SetRow(3, bottomLeft);
		global::UnityEngine.Vector3 position = base.GetComponent<global::UnityEngine.Camera>().transform.position;
		// heightDiff is the camera's height above the fog height, and the flag is 1 at or below
		// it; for example, camera y 3 with height 1 gives 2 and flag 0.
		float heightDiff = position.y - this.height;
		float heightFlag = ((heightDiff > 0f) ? 0f : 1f);
		this.fogMaterial.SetMatrix(StringTable.LookupString(-1075335686), frustumCorners);
		this.fogMaterial.SetVector(StringTable.LookupString(-1075335742), position);
		this.fogMaterial.SetVector(StringTable.LookupString(-1075335726), new global::UnityEngine.Vector4(this.height, heightDiff, heightFlag, this.heightDensity * 0.5f));
		// A negative startDistance is clamped to 0, and the value is then sent negated.
		this.fogMaterial.SetVector(StringTable.LookupString(-1075335618), new global::UnityEngine.Vector4(-global::UnityEngine.Mathf.Max(this.startDistance, 0f), 0f, 0f, 0f));
		global::UnityEngine.FogMode fogMode = global::UnityEngine.RenderSettings.fogMode;
		float fogDensity = global::UnityEngine.RenderSettings.fogDensity;
		float fogStartDistance = global::UnityEngine.RenderSettings.fogStartDistance;
		float fogEndDistance = global::UnityEngine.RenderSettings.fogEndDistance;
		bool linear = fogMode == global::UnityEngine.FogMode.Linear;
		// Only linear fog uses a range, and ranges within 0.0001 of zero give 0 instead of a huge
		// inverse; for example, start 10 and end 50 give an inverse of 0.025, so z is -0.025 and w
		// is 1.25.
		float distance = ((!linear) ? 0f : (fogEndDistance - fogStartDistance));
		float inverseDistance = ((!(global::UnityEngine.Mathf.Abs(distance) > 0.0001f)) ? 0f : (1f / distance));
		global::UnityEngine.Vector4 sceneParams;
		// x and y scale the density for every mode, while z and w stay 0 unless the fog is linear.
		sceneParams.x = fogDensity * 1.2011224f;
		sceneParams.y = fogDensity * 1.442695f;
		sceneParams.z = ((!linear) ? 0f : (-inverseDistance));
		sceneParams.w = ((!linear) ? 0f : (fogEndDistance * inverseDistance));
		this.fogMaterial.SetVector(StringTable.LookupString(-1075335676), sceneParams);
		this.fogMaterial.SetInt(StringTable.LookupString(-1075335662), (int)fogMode);
		// Pass 0 means both fog kinds, 1 distance only and 2 height only.
		int pass = 0;
		if (this.distanceFog && this.heightFog)
		{
			pass = 0;
		}
		else if (this.distanceFog)
		{
			pass = 1;
		}
		else
		{
			pass = 2;
		}
		global::GlobalFog.CustomGraphicsBlit(source, destination, this.fogMaterial, pass);
	}

	/// <summary>
	/// Draws one full-screen quad into destination with the given pass, after binding source on the
	/// material. RenderTexture.active is left pointing at destination. PushMatrix and PopMatrix
	/// restore the matrices around LoadOrtho, whose 0 to 1 coordinates make the quad cover the
	/// target.
	/// </summary>
	private static void CustomGraphicsBlit(global::UnityEngine.RenderTexture source, global::UnityEngine.RenderTexture destination, global::UnityEngine.Material material, int pass)
	{
		global::UnityEngine.RenderTexture.active = destination;
		material.SetTexture(StringTable.LookupString(-1075336001), source);
		global::UnityEngine.GL.PushMatrix();
		global::UnityEngine.GL.LoadOrtho();
		// SetPass comes after the texture binding so that this pass uses the source bound just
		// above.
		material.SetPass(pass);
		global::UnityEngine.GL.Begin(global::UnityEngine.GL.QUADS);
		// Each vertex z holds a corner index that matches the frustumCorners rows: bottom-left 3,
		// bottom-right 2, top-right 1 and top-left 0.
		global::UnityEngine.GL.MultiTexCoord2(0, 0f, 0f);
		global::UnityEngine.GL.Vertex3(0f, 0f, 3f);
		global::UnityEngine.GL.MultiTexCoord2(0, 1f, 0f);
		global::UnityEngine.GL.Vertex3(1f, 0f, 2f);
		global::UnityEngine.GL.MultiTexCoord2(0, 1f, 1f);
		global::UnityEngine.GL.Vertex3(1f, 1f, 1f);
		global::UnityEngine.GL.MultiTexCoord2(0, 0f, 1f);
		global::UnityEngine.GL.Vertex3(0f, 1f, 0f);
		global::UnityEngine.GL.End();
		global::UnityEngine.GL.PopMatrix();
	}
}
