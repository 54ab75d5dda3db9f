/// <summary>
/// A listener of the two-finger pinch only (the map UI keeps its scale in step with the zoom).
/// </summary>
public interface IPinchEvent
{
	/// <summary> offset is the change of the fingers' distance in pixels this frame (positive apart). </summary>
	void OnPinchUpdated(float offset, float zoomSpeed, bool isFirstTouchedUI);
}
