// Stand-in for the Unity engine's UnityEngine.Ray (the engine can't be had here): a real ray.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A half-line: an origin and a normalized direction.
	/// </summary>
	[Serializable]
	public struct Ray
	{
		#region Fields

		private Vector3 m_Origin;
		private Vector3 m_Direction;

		#endregion

		#region Constructors

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		#endregion

		#region Properties

		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }

		#endregion

		#region Methods

		/// <summary>
		/// The point distance units along the ray.
		/// </summary>
		public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }

		public override string ToString() { return string.Format("Origin: {0}, Dir: {1}", m_Origin, m_Direction); }

		#endregion
	}
}
