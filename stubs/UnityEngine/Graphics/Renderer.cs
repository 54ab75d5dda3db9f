// Stand-in for the Unity engine's UnityEngine.Renderer (the engine can't be had here): nothing is
// drawn; it keeps the draw settings (enabled, sorting, material) and gives real world bounds.
namespace UnityEngine
{
	/// <summary>
	/// Base of the components that draw something.
	/// </summary>
	public class Renderer : Component
	{
		#region Fields

		private Material m_SharedMaterial;
		private Bounds? m_LocalBounds;
		private string m_SortingLayerName = "Default";

		#endregion

		#region Properties

		/// <summary>
		/// Whether the renderer draws. A renderer is a component, not a Behaviour, but it can be
		/// switched off.
		/// </summary>
		public bool enabled { get; set; } = true;

		public int sortingOrder { get; set; }

		/// <summary>
		/// Name of the sorting layer; "Default" unless set (null sets "Default").
		/// </summary>
		public string sortingLayerName
		{
			get { return m_SortingLayerName; }
			set { m_SortingLayerName = string.IsNullOrEmpty(value) ? "Default" : value; }
		}

		/// <summary>
		/// The material shared with every renderer using it.
		/// </summary>
		public Material sharedMaterial
		{
			get { return m_SharedMaterial; }
			set { m_SharedMaterial = value; }
		}

		/// <summary>
		/// This renderer's own copy of its material, made on first read (named "... (Instance)")
		/// unless the material already is this renderer's copy, as the engine does; it then
		/// becomes the shared material too. Setting it sets the shared material.
		/// </summary>
		public Material material
		{
			get
			{
				if (m_SharedMaterial != null && !ReferenceEquals(m_SharedMaterial.m_InstanceOwner, this))
				{
					Material instance = new Material(m_SharedMaterial);
					instance.name = m_SharedMaterial.name + " (Instance)";
					instance.m_InstanceOwner = this;
					m_SharedMaterial = instance;
				}
				return m_SharedMaterial;
			}
			set { m_SharedMaterial = value; }
		}

		/// <summary>
		/// Bounds in the object's own space: what is drawn, unless set.
		/// </summary>
		public Bounds localBounds
		{
			get { return m_LocalBounds ?? DrawnLocalBounds(); }
			set { m_LocalBounds = value; }
		}

		/// <summary>
		/// World-space box around what is drawn: the local bounds carried through the transform.
		/// Setting it sets the local bounds that give it.
		/// </summary>
		public Bounds bounds
		{
			get { return TransformBounds(localBounds, transform); }
			set
			{
				Transform t = transform;
				Vector3 min = t.InverseTransformPoint(value.min);
				Vector3 max = t.InverseTransformPoint(value.max);
				Bounds local = new Bounds(min, Vector3.zero);
				local.Encapsulate(max);
				m_LocalBounds = local;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Bounds of what this renderer draws, in its own space; empty at the origin here.
		/// </summary>
		protected virtual Bounds DrawnLocalBounds() { return new Bounds(Vector3.zero, Vector3.zero); }

		/// <summary>
		/// The world-space box around a local box carried through the transform (its eight corners).
		/// </summary>
		internal static Bounds TransformBounds(Bounds local, Transform t)
		{
			Vector3 min = local.min, max = local.max;
			Bounds world = new Bounds(t.TransformPoint(min), Vector3.zero);
			for (int i = 1; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
				world.Encapsulate(t.TransformPoint(corner));
			}
			return world;
		}

		#endregion
	}
}
