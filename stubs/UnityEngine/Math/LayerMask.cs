// Stand-in for the Unity engine's UnityEngine.LayerMask (the engine can't be had here): real layer
// bit masks over the layer table of the project's settings.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A set of layers as a bit mask, and the look-up between layer names and numbers.
	/// </summary>
	[Serializable]
	public struct LayerMask
	{
		#region Fields

		private int m_Mask;

		/// <summary>
		/// The layer table, as the project's tag and layer settings hold it: the engine's built-in
		/// layers (0 to 5) and the project's own map layers. Unnamed layers are null.
		/// </summary>
		private static readonly string[] s_LayerNames = CreateLayerNames();

		#endregion

		#region Properties

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		#endregion

		#region Methods

		private static string[] CreateLayerNames()
		{
			string[] names = new string[32];
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			names[8] = "MAP_ANIMAL";
			names[9] = "MAP_NPC";
			names[10] = "MAP_MONSTER";
			names[11] = "MAP_DRAGON";
			return names;
		}

		/// <summary>
		/// The number of the named layer, or -1 when no layer has that name.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			if (layerName == null)
				return -1;
			for (int i = 0; i < s_LayerNames.Length; i++)
				if (s_LayerNames[i] == layerName)
					return i;
			return -1;
		}

		/// <summary>
		/// The name of the layer, or an empty string for an unnamed one.
		/// </summary>
		public static string LayerToName(int layer)
		{
			if (layer < 0 || layer >= s_LayerNames.Length)
				return string.Empty;
			return s_LayerNames[layer] ?? string.Empty;
		}

		/// <summary>
		/// The mask holding every named layer.
		/// </summary>
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1)
					mask |= 1 << layer;
			}
			return mask;
		}

		#endregion

		#region Conversions

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		#endregion
	}
}
