// Stand-in for the Unity engine's UnityEngine.UI.LayoutUtility (the engine can't be had here): reads the
// min, preferred and flexible sizes that an object's layout elements report, by their priority.
using System;

namespace UnityEngine.UI
{
	/// <summary> The layout sizes of a RectTransform. </summary>
	public static class LayoutUtility
	{
		/// <summary>
		/// The value the enabled ILayoutElements of the object report: among those with the highest
		/// priority that report a value (0 or more), the largest; defaultValue when none does.
		/// </summary>
		public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue)
		{
			if (rect == null)
				return 0f;
			float result = defaultValue;
			int maxPriority = int.MinValue;
			Component[] components = rect.GetComponents<Component>();
			for (int i = 0; i < components.Length; i++)
			{
				ILayoutElement element = components[i] as ILayoutElement;
				if (element == null)
					continue;
				Behaviour behaviour = components[i] as Behaviour;
				if (behaviour != null && !behaviour.isActiveAndEnabled)
					continue;
				int priority = element.layoutPriority;
				if (priority < maxPriority)
					continue;
				float prop = property(element);
				if (prop < 0f)
					continue;
				if (priority > maxPriority)
				{
					result = prop;
					maxPriority = priority;
				}
				else if (prop > result)
				{
					result = prop;
				}
			}
			return result;
		}

		public static float GetMinWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.minWidth, 0f); }
		public static float GetMinHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.minHeight, 0f); }

		public static float GetPreferredWidth(RectTransform rect)
		{
			return Mathf.Max(GetLayoutProperty(rect, e => e.minWidth, 0f), GetLayoutProperty(rect, e => e.preferredWidth, 0f));
		}

		public static float GetPreferredHeight(RectTransform rect)
		{
			return Mathf.Max(GetLayoutProperty(rect, e => e.minHeight, 0f), GetLayoutProperty(rect, e => e.preferredHeight, 0f));
		}

		public static float GetFlexibleWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleWidth, 0f); }
		public static float GetFlexibleHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleHeight, 0f); }

		public static float GetMinSize(RectTransform rect, int axis) { return axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect); }
		public static float GetPreferredSize(RectTransform rect, int axis) { return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect); }
		public static float GetFlexibleSize(RectTransform rect, int axis) { return axis == 0 ? GetFlexibleWidth(rect) : GetFlexibleHeight(rect); }
	}
}
