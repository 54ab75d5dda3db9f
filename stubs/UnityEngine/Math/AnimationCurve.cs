// Stand-in for the Unity engine's UnityEngine.AnimationCurve (the engine can't be had here): real
// cubic Hermite evaluation between keys, as the engine evaluates a curve.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A curve through keyframes, evaluated at any time.
	/// </summary>
	[Serializable]
	public class AnimationCurve
	{
		#region Fields

		/// <summary>
		/// The keys in time order (an array, so a copied curve keeps them).
		/// </summary>
		private Keyframe[] m_Keys = new Keyframe[0];

		#endregion

		#region Constructors

		public AnimationCurve()
		{
			preWrapMode = WrapMode.ClampForever;
			postWrapMode = WrapMode.ClampForever;
		}

		public AnimationCurve(params Keyframe[] keys) : this()
		{
			if (keys != null)
				this.keys = keys;
		}

		#endregion

		#region Properties

		/// <summary>
		/// A copy of the keys, ordered by time; setting it replaces them all.
		/// </summary>
		public Keyframe[] keys
		{
			get { return (Keyframe[])m_Keys.Clone(); }
			set
			{
				List<Keyframe> sorted = new List<Keyframe>(value ?? new Keyframe[0]);
				sorted.Sort((a, b) => a.time.CompareTo(b.time));
				m_Keys = sorted.ToArray();
			}
		}

		public Keyframe this[int index] { get { return m_Keys[index]; } }

		public int length { get { return m_Keys.Length; } }

		/// <summary>
		/// How the curve continues before its first key.
		/// </summary>
		public WrapMode preWrapMode { get; set; }

		/// <summary>
		/// How the curve continues after its last key.
		/// </summary>
		public WrapMode postWrapMode { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// Adds a key in time order and returns its index, or -1 when a key already sits at that time.
		/// </summary>
		public int AddKey(Keyframe key)
		{
			int index = 0;
			while (index < m_Keys.Length && m_Keys[index].time < key.time)
				index++;
			if (index < m_Keys.Length && m_Keys[index].time == key.time)
				return -1;
			List<Keyframe> list = new List<Keyframe>(m_Keys);
			list.Insert(index, key);
			m_Keys = list.ToArray();
			return index;
		}

		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }

		/// <summary>
		/// The curve's value at time: a cubic Hermite spline through the keys, using each key's
		/// out tangent and the next key's in tangent; an infinite tangent holds the value (a step).
		/// Outside the keys the wrap modes apply.
		/// </summary>
		public float Evaluate(float time)
		{
			int count = m_Keys.Length;
			if (count == 0)
				return 0f;
			if (count == 1)
				return m_Keys[0].value;

			float start = m_Keys[0].time;
			float end = m_Keys[count - 1].time;
			float span = end - start;
			if (time < start)
				time = Wrap(time, start, span, preWrapMode);
			else if (time > end)
				time = Wrap(time, start, span, postWrapMode);

			if (time <= start)
				return m_Keys[0].value;
			if (time >= end)
				return m_Keys[count - 1].value;

			int i = 1;
			while (i < count - 1 && m_Keys[i].time < time)
				i++;
			return Hermite(m_Keys[i - 1], m_Keys[i], time);
		}

		/// <summary>
		/// The time brought back into [start, start + span] by the wrap mode.
		/// </summary>
		private static float Wrap(float time, float start, float span, WrapMode mode)
		{
			if (span <= 0f)
				return start;
			switch (mode)
			{
				case WrapMode.Loop:
					return start + Mathf.Repeat(time - start, span);
				case WrapMode.PingPong:
					return start + Mathf.PingPong(time - start, span);
				default:
					return Mathf.Clamp(time, start, start + span);
			}
		}

		private static float Hermite(Keyframe k0, Keyframe k1, float time)
		{
			float dt = k1.time - k0.time;
			if (dt <= 0f)
				return k1.value;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
				return k0.value;

			float s = (time - k0.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			float m0 = k0.outTangent * dt;
			float m1 = k1.inTangent * dt;
			return (2f * s3 - 3f * s2 + 1f) * k0.value
				+ (s3 - 2f * s2 + s) * m0
				+ (-2f * s3 + 3f * s2) * k1.value
				+ (s3 - s2) * m1;
		}

		/// <summary>
		/// A straight line from (timeStart, valueStart) to (timeEnd, valueEnd).
		/// </summary>
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd)
				return new AnimationCurve(new Keyframe(timeStart, valueStart));
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		/// <summary>
		/// A curve that eases in and out (flat tangents) between the two points.
		/// </summary>
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd)
				return new AnimationCurve(new Keyframe(timeStart, valueStart));
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}

		#endregion
	}
}
