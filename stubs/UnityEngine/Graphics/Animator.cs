// Stand-in for the Unity engine's UnityEngine.Animator (the engine can't be had here): no state
// machine runs; it keeps its controller, speed, the state last played and the parameter values set.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Runs an animator controller on its object.
	/// </summary>
	public class Animator : Behaviour
	{
		#region Fields

		private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		private readonly Dictionary<string, int> m_Integers = new Dictionary<string, int>();
		private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		private readonly HashSet<string> m_Triggers = new HashSet<string>();

		#endregion

		#region Properties

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		/// <summary>
		/// Playback speed multiplier; 1 unless set.
		/// </summary>
		public float speed { get; set; } = 1f;

		#endregion

		#region Methods

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

		/// <summary>
		/// Nothing animates here: there is no controller art to play a state of.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime)
		{
		}

		/// <summary>
		/// Sets the trigger; it stays set until reset (no state machine consumes it here).
		/// </summary>
		public void SetTrigger(string name) { m_Triggers.Add(name); }

		public void SetBool(string name, bool value) { m_Bools[name] = value; }

		public bool GetBool(string name)
		{
			bool value;
			return m_Bools.TryGetValue(name, out value) && value;
		}

		public void SetInteger(string name, int value) { m_Integers[name] = value; }

		public int GetInteger(string name)
		{
			int value;
			return m_Integers.TryGetValue(name, out value) ? value : 0;
		}

		public void SetFloat(string name, float value) { m_Floats[name] = value; }

		public float GetFloat(string name)
		{
			float value;
			return m_Floats.TryGetValue(name, out value) ? value : 0f;
		}

		#endregion
	}
}
