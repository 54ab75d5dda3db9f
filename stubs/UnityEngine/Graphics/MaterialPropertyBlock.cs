// Stand-in for the Unity engine's UnityEngine.MaterialPropertyBlock (the engine can't be had here):
// keeps the property values set on it.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Per-renderer material property values.
	/// </summary>
	public class MaterialPropertyBlock
	{
		#region Fields

		private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

		#endregion

		#region Methods

		public void SetFloat(string name, float value) { m_Floats[name] = value; }

		public float GetFloat(string name)
		{
			float value;
			return m_Floats.TryGetValue(name, out value) ? value : 0f;
		}

		public void SetColor(string name, Color value) { m_Colors[name] = value; }

		public Color GetColor(string name)
		{
			Color value;
			return m_Colors.TryGetValue(name, out value) ? value : new Color(0f, 0f, 0f, 0f);
		}

		public void Clear()
		{
			m_Floats.Clear();
			m_Colors.Clear();
		}

		#endregion
	}
}
