// Stand-in for the Unity engine's UnityEngine.Shader (the engine can't be had here): a named shader
// with nothing to compile.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A shader, known by its name.
	/// </summary>
	public sealed class Shader : Object
	{
		#region Fields

		private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		#endregion

		#region Constructors

		private Shader()
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// The shader of that name (the same object for the same name); null for no name.
		/// </summary>
		public static Shader Find(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			Shader shader;
			if (!s_Shaders.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader();
				shader.name = name;
				s_Shaders[name] = shader;
			}
			return shader;
		}

		#endregion
	}
}
