// Stands in for UnityEngine.Shader: a named shader and the global shader parameters; nothing is compiled or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		private static readonly Dictionary<string, Color> s_GlobalColors = new Dictionary<string, Color>();
		private static int s_GlobalMaximumLOD = int.MaxValue;

		private Shader(string shaderName)
		{
			name = shaderName;
		}

		/// <summary>The shader of that name: a blank placeholder (the shaders are art the stand-in lacks), the same one for each name.</summary>
		public static Shader Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			lock (s_Shaders)
			{
				Shader shader;
				if (!s_Shaders.TryGetValue(name, out shader) || shader == null)
				{
					shader = new Shader(name);
					s_Shaders[name] = shader;
				}
				return shader;
			}
		}

		public static int globalMaximumLOD
		{
			get { return s_GlobalMaximumLOD; }
			set { s_GlobalMaximumLOD = value; }
		}

		public static void SetGlobalColor(string propertyName, Color color)
		{
			lock (s_GlobalColors)
			{
				s_GlobalColors[propertyName] = color;
			}
		}
	}
}
