// Stand-in for the Unity engine's UnityEngine.Material (the engine can't be had here): nothing is
// drawn; it keeps its shader and the property values set on it.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A shader with its property values.
	/// </summary>
	public class Material : Object
	{
		#region Fields

		private static Material s_SpritesDefault;

		/// <summary>
		/// The renderer whose own copy this is (made by Renderer.material), or null.
		/// </summary>
		internal Renderer m_InstanceOwner;

		private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

		#endregion

		#region Constructors

		private Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		/// <summary>
		/// A copy of source: same name, shader and property values.
		/// </summary>
		public Material(Material source)
		{
			if (source == null)
				return;
			name = source.name;
			shader = source.shader;
			foreach (KeyValuePair<string, float> p in source.m_Floats)
				m_Floats[p.Key] = p.Value;
			foreach (KeyValuePair<string, Color> p in source.m_Colors)
				m_Colors[p.Key] = p.Value;
			foreach (KeyValuePair<string, Texture> p in source.m_Textures)
				m_Textures[p.Key] = p.Value;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The engine's default sprite material, given to new SpriteRenderers.
		/// </summary>
		internal static Material SpritesDefault
		{
			get
			{
				if (s_SpritesDefault == null)
				{
					s_SpritesDefault = new Material(Shader.Find("Sprites/Default"));
					s_SpritesDefault.name = "Sprites-Default";
				}
				return s_SpritesDefault;
			}
		}

		public Shader shader { get; set; }

		/// <summary>
		/// The "_Color" property; white unless set.
		/// </summary>
		public Color color
		{
			get
			{
				Color value;
				return m_Colors.TryGetValue("_Color", out value) ? value : Color.white;
			}
			set { m_Colors["_Color"] = value; }
		}

		/// <summary>
		/// The "_MainTex" property.
		/// </summary>
		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Whether a value was set for the property.
		/// </summary>
		public bool HasProperty(string name)
		{
			return m_Floats.ContainsKey(name) || m_Colors.ContainsKey(name) || m_Textures.ContainsKey(name);
		}

		public void SetFloat(string name, float value) { m_Floats[name] = value; }

		public float GetFloat(string name)
		{
			float value;
			return m_Floats.TryGetValue(name, out value) ? value : 0f;
		}

		/// <summary>
		/// Integers are kept as floats, as the engine does.
		/// </summary>
		public void SetInt(string name, int value) { m_Floats[name] = value; }
		public int GetInt(string name) { return (int)GetFloat(name); }

		public void SetColor(string name, Color value) { m_Colors[name] = value; }

		public Color GetColor(string name)
		{
			Color value;
			if (m_Colors.TryGetValue(name, out value))
				return value;
			return name == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f);
		}

		public void SetTexture(string name, Texture value) { m_Textures[name] = value; }

		public Texture GetTexture(string name)
		{
			Texture value;
			return m_Textures.TryGetValue(name, out value) ? value : null;
		}

		#endregion
	}
}
