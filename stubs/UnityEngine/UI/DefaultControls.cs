// Stand-in for the Unity engine's UnityEngine.UI.DefaultControls (the engine can't be had here): makes
// the standard UI objects.
namespace UnityEngine.UI
{
	/// <summary> Makes standard UI objects. </summary>
	public static class DefaultControls
	{
		/// <summary> The sprites the made objects use. </summary>
		public struct Resources
		{
			public Sprite standard;
			public Sprite background;
			public Sprite inputField;
			public Sprite knob;
			public Sprite checkmark;
			public Sprite dropdown;
			public Sprite mask;
		}

		private static readonly Vector2 s_ImageElementSize = new Vector2(100f, 100f);

		/// <summary> An object named "Image" with an Image, 100 by 100. </summary>
		public static GameObject CreateImage(Resources resources)
		{
			GameObject go = new GameObject("Image");
			RectTransform rt = go.transform as RectTransform;
			if (rt != null)
				rt.sizeDelta = s_ImageElementSize;
			go.AddComponent<Image>();
			return go;
		}
	}
}
