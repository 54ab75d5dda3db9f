// Stand-in for the Unity engine's UnityEngine.UI.LayoutRebuilder (the engine can't be had here): finds the
// layout root of a changed rectangle and runs the engine's layout passes over it: sizes bottom-up, then
// placement top-down, horizontal before vertical.
namespace UnityEngine.UI
{
	/// <summary> Runs UI layout. </summary>
	public class LayoutRebuilder
	{
		#region Public
		/// <summary> Lays out the tree under the rectangle now. </summary>
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
			Rebuild(layoutRoot);
		}

		/// <summary> Queues the layout root above the rectangle for the end of the frame. </summary>
		public static void MarkLayoutForRebuild(RectTransform rect)
		{
			if (rect == null)
				return;
			RectTransform layoutRoot = rect;
			while (true)
			{
				RectTransform parent = layoutRoot.parent as RectTransform;
				if (parent == null || !HasEnabled<ILayoutGroup>(parent))
					break;
				layoutRoot = parent;
			}
			if (layoutRoot == rect && !HasEnabled<ILayoutController>(layoutRoot))
				return;
			CanvasUpdateRegistry.RegisterLayoutRebuild(layoutRoot);
		}
		#endregion

		#region Passes
		/// <summary> The four layout passes over the tree. </summary>
		internal static void Rebuild(RectTransform root)
		{
			if (root == null)
				return;
			PerformLayoutCalculation(root, true);
			PerformLayoutControl(root, true);
			PerformLayoutCalculation(root, false);
			PerformLayoutControl(root, false);
		}

		private static bool IsEnabled(Component component)
		{
			Behaviour behaviour = component as Behaviour;
			return behaviour == null || behaviour.isActiveAndEnabled;
		}

		private static bool HasEnabled<T>(RectTransform rect) where T : class
		{
			Component[] components = rect.GetComponents<Component>();
			for (int i = 0; i < components.Length; i++)
			{
				if (components[i] is T && IsEnabled(components[i]))
					return true;
			}
			return false;
		}

		/// <summary> Children first, then the object's own layout elements compute their sizes. </summary>
		private static void PerformLayoutCalculation(RectTransform rect, bool horizontal)
		{
			if (rect == null)
				return;
			Component[] components = rect.GetComponents<Component>();
			bool hasElements = false;
			for (int i = 0; i < components.Length; i++)
			{
				if (components[i] is ILayoutElement && IsEnabled(components[i]))
					hasElements = true;
			}
			if (!hasElements && !HasEnabled<ILayoutGroup>(rect))
				return;

			for (int i = 0; i < rect.childCount; i++)
				PerformLayoutCalculation(rect.GetChild(i) as RectTransform, horizontal);

			for (int i = 0; i < components.Length; i++)
			{
				ILayoutElement element = components[i] as ILayoutElement;
				if (element == null || !IsEnabled(components[i]))
					continue;
				if (horizontal)
					element.CalculateLayoutInputHorizontal();
				else
					element.CalculateLayoutInputVertical();
			}
		}

		/// <summary> The object's self-sizing controllers, then its groups, then its children. </summary>
		private static void PerformLayoutControl(RectTransform rect, bool horizontal)
		{
			if (rect == null)
				return;
			Component[] components = rect.GetComponents<Component>();
			bool any = false;
			for (int pass = 0; pass < 2; pass++)
			{
				for (int i = 0; i < components.Length; i++)
				{
					ILayoutController controller = components[i] as ILayoutController;
					if (controller == null || !IsEnabled(components[i]))
						continue;
					if ((controller is ILayoutSelfController) != (pass == 0))
						continue;
					any = true;
					if (horizontal)
						controller.SetLayoutHorizontal();
					else
						controller.SetLayoutVertical();
				}
			}
			if (!any)
				return;
			for (int i = 0; i < rect.childCount; i++)
				PerformLayoutControl(rect.GetChild(i) as RectTransform, horizontal);
		}
		#endregion
	}
}
