// Stands in for UnityEngine.LayerMask: a 32-bit mask of layers and the table of layer names.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		private int m_Mask;

		// Unity's built-in layers; the project's own layer names get the user slots 8..31 in the
		// order they are first asked for, as a project's tag manager would list them.
		private static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
		{
			{ "Default", 0 },
			{ "TransparentFX", 1 },
			{ "Ignore Raycast", 2 },
			{ "Water", 4 },
			{ "UI", 5 }
		};
		private static int s_NextUserLayer = 8;

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask = new LayerMask();
			mask.m_Mask = intVal;
			return mask;
		}

		/// <summary>The layer index of a name; -1 for an empty name or when all 32 layers are taken.</summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			lock (s_Layers)
			{
				int layer;
				if (s_Layers.TryGetValue(layerName, out layer))
				{
					return layer;
				}
				if (s_NextUserLayer > 31)
				{
					return -1;
				}
				layer = s_NextUserLayer++;
				s_Layers.Add(layerName, layer);
				return layer;
			}
		}
	}
}
