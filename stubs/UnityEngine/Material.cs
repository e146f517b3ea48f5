// Stands in for UnityEngine.Material: a shader and its named parameters; it keeps what is set on it and draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private Shader m_Shader;
		private int m_RenderQueue = -1;
		private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		private Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
		private Dictionary<string, Matrix4x4> m_Matrices = new Dictionary<string, Matrix4x4>();
		private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		// The instance whose parameter tables these are; a copy made by Instantiate takes its own on first use.
		private int m_Owner;

		/// <summary>A blank material (a Resources placeholder): Unity's default shader, no parameters.</summary>
		private Material() : this(Shader.Find("Standard"))
		{
		}

		public Material(Shader shader)
		{
			if (shader == null)
			{
				throw new ArgumentNullException("shader");
			}
			m_Shader = shader;
			name = shader.name;
			m_Owner = GetInstanceID();
		}

		/// <summary>A copy of another material: same shader, same parameters.</summary>
		public Material(Material source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			name = source.name;
			m_Shader = source.m_Shader;
			m_RenderQueue = source.m_RenderQueue;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_Vectors = new Dictionary<string, Vector4>(source.m_Vectors);
			m_Matrices = new Dictionary<string, Matrix4x4>(source.m_Matrices);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
			m_Owner = GetInstanceID();
		}

		private void Own()
		{
			if (m_Owner == GetInstanceID())
			{
				return;
			}
			m_Owner = GetInstanceID();
			m_Colors = new Dictionary<string, Color>(m_Colors);
			m_Floats = new Dictionary<string, float>(m_Floats);
			m_Vectors = new Dictionary<string, Vector4>(m_Vectors);
			m_Matrices = new Dictionary<string, Matrix4x4>(m_Matrices);
			m_Textures = new Dictionary<string, Texture>(m_Textures);
		}

		public Shader shader
		{
			get { return m_Shader; }
			set { m_Shader = value; }
		}

		/// <summary>The material's main colour, the "_Color" parameter (white until set).</summary>
		public Color color
		{
			get
			{
				Own();
				Color c;
				return m_Colors.TryGetValue("_Color", out c) ? c : Color.white;
			}
			set
			{
				Own();
				m_Colors["_Color"] = value;
			}
		}

		/// <summary>The draw order; -1 until set means the shader's own queue (2000, the opaque geometry queue).</summary>
		public int renderQueue
		{
			get { return m_RenderQueue >= 0 ? m_RenderQueue : 2000; }
			set { m_RenderQueue = value; }
		}

		public void SetColor(string propertyName, Color value)
		{
			Own();
			m_Colors[propertyName] = value;
		}

		public void SetFloat(string propertyName, float value)
		{
			Own();
			m_Floats[propertyName] = value;
		}

		/// <summary>Integers are kept as floats, as Unity does.</summary>
		public void SetInt(string propertyName, int value)
		{
			Own();
			m_Floats[propertyName] = value;
		}

		public void SetVector(string propertyName, Vector4 value)
		{
			Own();
			m_Vectors[propertyName] = value;
		}

		public void SetMatrix(string propertyName, Matrix4x4 value)
		{
			Own();
			m_Matrices[propertyName] = value;
		}

		public void SetTexture(string propertyName, Texture value)
		{
			Own();
			m_Textures[propertyName] = value;
		}

		/// <summary>Activates a pass for drawing in Unity; the stand-in draws nothing and answers that the pass is there.</summary>
		public bool SetPass(int pass)
		{
			return pass >= 0;
		}
	}
}
