// Stands in for UnityEngine.Mesh: vertices, normals, texture coordinates and triangles, with real bounds and normals.
using System;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];
		private Vector3[] m_Normals = new Vector3[0];
		private Vector2[] m_Uv = new Vector2[0];
		private Vector2[] m_Uv2 = new Vector2[0];
		private int[] m_Triangles = new int[0];
		private Bounds m_Bounds;

		public Mesh()
		{
		}

		internal Mesh Copy()
		{
			Mesh copy = new Mesh();
			copy.name = name + " Instance";
			copy.m_Vertices = (Vector3[])m_Vertices.Clone();
			copy.m_Normals = (Vector3[])m_Normals.Clone();
			copy.m_Uv = (Vector2[])m_Uv.Clone();
			copy.m_Uv2 = (Vector2[])m_Uv2.Clone();
			copy.m_Triangles = (int[])m_Triangles.Clone();
			copy.m_Bounds = m_Bounds;
			return copy;
		}

		/// <summary>Setting the vertices recalculates the bounds, as in Unity.</summary>
		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set
			{
				m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
				RecalculateBounds();
			}
		}

		public Vector3[] normals
		{
			get { return (Vector3[])m_Normals.Clone(); }
			set { m_Normals = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])m_Uv.Clone(); }
			set { m_Uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
		}

		public Vector2[] uv2
		{
			get { return (Vector2[])m_Uv2.Clone(); }
			set { m_Uv2 = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
		}

		public int[] triangles
		{
			get { return (int[])m_Triangles.Clone(); }
			set { SetIndices(value, MeshTopology.Triangles, 0); }
		}

		public Bounds bounds
		{
			get { return m_Bounds; }
		}

		/// <summary>Sets the triangle list (the one topology the stand-in keeps; one sub-mesh).</summary>
		public void SetIndices(int[] indices, MeshTopology topology, int submesh)
		{
			int[] list = indices ?? new int[0];
			if (list.Length % 3 != 0)
			{
				throw new ArgumentException("Triangle index count must be a multiple of 3.");
			}
			foreach (int index in list)
			{
				if (index < 0 || index >= m_Vertices.Length)
				{
					throw new ArgumentException("Triangle index " + index + " is out of bounds of the " + m_Vertices.Length + " vertices.");
				}
			}
			m_Triangles = (int[])list.Clone();
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 min = m_Vertices[0];
			Vector3 max = m_Vertices[0];
			for (int i = 1; i < m_Vertices.Length; i++)
			{
				min = Vector3.Min(min, m_Vertices[i]);
				max = Vector3.Max(max, m_Vertices[i]);
			}
			m_Bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		/// <summary>Each vertex normal is the normalized sum of the normals of the triangles that use it.</summary>
		public void RecalculateNormals()
		{
			Vector3[] sums = new Vector3[m_Vertices.Length];
			for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
			{
				int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
				Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				sums[a] += face;
				sums[b] += face;
				sums[c] += face;
			}
			for (int i = 0; i < sums.Length; i++)
			{
				sums[i] = sums[i].normalized;
			}
			m_Normals = sums;
		}

		/// <summary>Reorders data for the GPU in Unity; the stand-in's data has no order to improve.</summary>
		public void Optimize()
		{
		}

		/// <summary>Hints the GPU that the mesh changes often; the stand-in has no GPU buffers.</summary>
		public void MarkDynamic()
		{
		}
	}
}
