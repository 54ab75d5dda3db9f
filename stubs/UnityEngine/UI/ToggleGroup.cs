// Stand-in for the Unity engine's UnityEngine.UI.ToggleGroup (the engine can't be had here): at most one
// registered toggle is on.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
	/// <summary> Keeps one toggle of the group on at a time. </summary>
	public class ToggleGroup : EventSystems.UIBehaviour
	{
		private readonly List<Toggle> m_Toggles = new List<Toggle>();
		private bool m_AllowSwitchOff;

		/// <summary> Whether every toggle may be off. </summary>
		public bool allowSwitchOff
		{
			get { return m_AllowSwitchOff; }
			set { m_AllowSwitchOff = value; }
		}

		private void ValidateToggleIsInGroup(Toggle toggle)
		{
			if (toggle == null || !m_Toggles.Contains(toggle))
				throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", new object[] { toggle, this }));
		}

		/// <summary> Turns off every toggle but the given one. </summary>
		public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
		{
			ValidateToggleIsInGroup(toggle);
			for (int i = 0; i < m_Toggles.Count; i++)
			{
				if (m_Toggles[i] == toggle)
					continue;
				if (sendCallback)
					m_Toggles[i].isOn = false;
				else
					m_Toggles[i].SetIsOnWithoutNotify(false);
			}
		}

		public void UnregisterToggle(Toggle toggle)
		{
			m_Toggles.Remove(toggle);
		}

		public void RegisterToggle(Toggle toggle)
		{
			if (!m_Toggles.Contains(toggle))
				m_Toggles.Add(toggle);
		}

		/// <summary> True when a toggle of the group is on. </summary>
		public bool AnyTogglesOn()
		{
			return m_Toggles.Find(x => x.isOn) != null;
		}

		/// <summary> The toggles that are on. </summary>
		public IEnumerable<Toggle> ActiveToggles()
		{
			return m_Toggles.Where(x => x.isOn);
		}

		/// <summary> Turns every toggle off, even when switching off is not allowed. </summary>
		public void SetAllTogglesOff(bool sendCallback = true)
		{
			bool oldAllowSwitchOff = m_AllowSwitchOff;
			m_AllowSwitchOff = true;
			for (int i = 0; i < m_Toggles.Count; i++)
			{
				if (sendCallback)
					m_Toggles[i].isOn = false;
				else
					m_Toggles[i].SetIsOnWithoutNotify(false);
			}
			m_AllowSwitchOff = oldAllowSwitchOff;
		}
	}
}
