// Stand-in for the Unity engine's UnityEngine.UI.CanvasScaler (the engine can't be had here): sets its
// top canvas's scaleFactor every frame from the screen size, as the engine does.

namespace UnityEngine.UI
{
	/// <summary> Scales a screen-space canvas to the screen. </summary>
	public class CanvasScaler : EventSystems.UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
		public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

		private const float kLogBase = 2;
		private const float kPointsPerInch = 72f;
		private const float kDefaultDpi = 96f;

		public ScaleMode uiScaleMode { get; set; } = ScaleMode.ConstantPixelSize;
		public float referencePixelsPerUnit { get; set; } = 100f;
		public float scaleFactor { get; set; } = 1f;
		public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
		public ScreenMatchMode screenMatchMode { get; set; } = ScreenMatchMode.MatchWidthOrHeight;
		public float matchWidthOrHeight { get; set; }

		/// <summary> Applies the scale to the canvas once a frame. </summary>
		protected virtual void Update()
		{
			Handle();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			Handle();
		}

		/// <summary> Sets the canvas's scaleFactor and referencePixelsPerUnit for the scale mode. </summary>
		protected virtual void Handle()
		{
			Canvas canvas = GetComponent<Canvas>();
			if (canvas == null || !canvas.isRootCanvas || canvas.renderMode == RenderMode.WorldSpace)
				return;

			switch (uiScaleMode)
			{
				case ScaleMode.ConstantPixelSize:
					canvas.scaleFactor = scaleFactor;
					canvas.referencePixelsPerUnit = referencePixelsPerUnit;
					break;
				case ScaleMode.ScaleWithScreenSize:
					canvas.scaleFactor = ScaleWithScreenSize(new Vector2(Screen.width, Screen.height));
					canvas.referencePixelsPerUnit = referencePixelsPerUnit;
					break;
				case ScaleMode.ConstantPhysicalSize:
					float dpi = Screen.dpi > 0 ? Screen.dpi : kDefaultDpi;
					canvas.scaleFactor = dpi / kPointsPerInch;
					canvas.referencePixelsPerUnit = referencePixelsPerUnit * kPointsPerInch / kDefaultDpi;
					break;
			}
		}

		/// <summary> The engine's scale for a screen: width and height matched by the match mode. </summary>
		private float ScaleWithScreenSize(Vector2 screenSize)
		{
			if (referenceResolution.x <= 0 || referenceResolution.y <= 0 || screenSize.x <= 0 || screenSize.y <= 0)
				return 1f;
			switch (screenMatchMode)
			{
				case ScreenMatchMode.Expand:
					return Mathf.Min(screenSize.x / referenceResolution.x, screenSize.y / referenceResolution.y);
				case ScreenMatchMode.Shrink:
					return Mathf.Max(screenSize.x / referenceResolution.x, screenSize.y / referenceResolution.y);
				default:
					float logWidth = Mathf.Log(screenSize.x / referenceResolution.x, kLogBase);
					float logHeight = Mathf.Log(screenSize.y / referenceResolution.y, kLogBase);
					float logWeightedAverage = Mathf.Lerp(logWidth, logHeight, matchWidthOrHeight);
					return Mathf.Pow(kLogBase, logWeightedAverage);
			}
		}
	}
}
