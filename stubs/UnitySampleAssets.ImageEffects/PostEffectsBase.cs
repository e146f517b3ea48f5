// Stand-in for the Unity sample assets' UnitySampleAssets.ImageEffects.PostEffectsBase: the base of the
// camera image effects, with the support check and material set-up they call. The engine stand-in
// has no graphics device, so effects report themselves unsupported and switch themselves off.
using UnityEngine;

namespace UnitySampleAssets.ImageEffects
{
	public class PostEffectsBase : MonoBehaviour
	{
		protected bool isSupported = true;

		/// <summary>Whether the effect can run here: never, with no graphics device.</summary>
		protected bool CheckSupport(bool needDepth)
		{
			isSupported = false;
			return isSupported;
		}

		/// <summary>
		/// The material to draw with shader s: m2Create when it already uses s, else a new one; null
		/// (and the effect switched off) when s is missing, and null when the effect is unsupported.
		/// </summary>
		protected Material CheckShaderAndCreateMaterial(Shader s, Material m2Create)
		{
			if (s == null)
			{
				Debug.LogWarning("Image effect " + name + ": a shader is not assigned");
				enabled = false;
				return null;
			}
			if (!isSupported)
				return null;
			if (m2Create != null && m2Create.shader == s)
				return m2Create;
			Material material = new Material(s);
			material.hideFlags = HideFlags.DontSave;
			return material;
		}

		/// <summary>Switches the effect off, with a warning that says why.</summary>
		protected void ReportAutoDisable()
		{
			Debug.LogWarning("Image effect " + name + " is not supported here and has been switched off");
			enabled = false;
		}

		/// <summary>Checks support and prepares the effect's materials; true when it can draw.</summary>
		public virtual bool CheckResources()
		{
			return CheckSupport(false);
		}
	}
}
