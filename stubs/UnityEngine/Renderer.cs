// Stands in for UnityEngine.Renderer: what draws an object; it keeps its materials and lightmap settings and draws nothing.
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		private bool m_Enabled = true;
		private Material[] m_SharedMaterials = new Material[0];
		private Material m_InstanceMaterial;
		// The renderer that made m_InstanceMaterial; a copy made by Instantiate makes its own.
		private int m_InstanceOwner;
		private int m_LightmapIndex = -1;
		private Vector4 m_LightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);
		private ReflectionProbeUsage m_ReflectionProbeUsage = ReflectionProbeUsage.BlendProbes;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		/// <summary>The world-space box around what is drawn; with no mesh, a point at the transform.</summary>
		public Bounds bounds
		{
			get { return ComputeBounds(); }
		}

		internal virtual Bounds ComputeBounds()
		{
			return new Bounds(transform.position, Vector3.zero);
		}

		internal Bounds MeshBoundsToWorld(Mesh mesh)
		{
			if (mesh == null)
			{
				return new Bounds(transform.position, Vector3.zero);
			}
			Bounds local = mesh.bounds;
			Vector3 min = local.min;
			Vector3 max = local.max;
			Bounds world = new Bounds(transform.TransformPoint(min), Vector3.zero);
			for (int i = 1; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
				Vector3 p = transform.TransformPoint(corner);
				Vector3 wMin = Vector3.Min(world.min, p);
				Vector3 wMax = Vector3.Max(world.max, p);
				world = new Bounds((wMin + wMax) * 0.5f, wMax - wMin);
			}
			return world;
		}

		public Material sharedMaterial
		{
			get { return m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null; }
			set
			{
				if (m_SharedMaterials.Length == 0)
				{
					m_SharedMaterials = new Material[1];
				}
				m_SharedMaterials[0] = value;
				m_InstanceMaterial = null;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_SharedMaterials.Clone(); }
			set
			{
				m_SharedMaterials = value != null ? (Material[])value.Clone() : new Material[0];
				m_InstanceMaterial = null;
			}
		}

		/// <summary>This renderer's own copy of its first material, made on first use, as in Unity.</summary>
		public Material material
		{
			get
			{
				if (m_InstanceOwner != GetInstanceID())
				{
					m_InstanceOwner = GetInstanceID();
					m_InstanceMaterial = null;
				}
				Material shared = sharedMaterial;
				if (shared == null)
				{
					return null;
				}
				if (!ReferenceEquals(shared, m_InstanceMaterial))
				{
					m_InstanceMaterial = new Material(shared);
					m_InstanceMaterial.name = shared.name + " (Instance)";
					m_SharedMaterials[0] = m_InstanceMaterial;
				}
				return m_InstanceMaterial;
			}
			set
			{
				sharedMaterial = value;
				m_InstanceMaterial = value;
				m_InstanceOwner = GetInstanceID();
			}
		}

		public int lightmapIndex
		{
			get { return m_LightmapIndex; }
			set { m_LightmapIndex = value; }
		}

		public Vector4 lightmapScaleOffset
		{
			get { return m_LightmapScaleOffset; }
			set { m_LightmapScaleOffset = value; }
		}

		public ReflectionProbeUsage reflectionProbeUsage
		{
			get { return m_ReflectionProbeUsage; }
			set { m_ReflectionProbeUsage = value; }
		}
	}
}
