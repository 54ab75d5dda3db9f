using UnityEngine;

/// <summary>
/// A listener of the pointer gestures TouchManager reads each frame. Positions are screen pixels;
/// isFirstTouchedUI tells whether the gesture began over a UI object, so map listeners can leave
/// it to the UI.
/// </summary>
public interface ITouchEvent
{
	/// <summary> The first finger (or the mouse button) went down. </summary>
	void OnTouchBegan(Vector3 pos, bool isFirstTouchedUI);

	/// <summary> The finger is held without moving; time is how long it has been down. </summary>
	void OnTouchStationary(Vector3 pos, float time, bool isFirstTouchedUI);

	/// <summary> The finger moved from lastPos to newPos this frame (past the drag threshold). </summary>
	void OnTouchMoved(Vector3 lastPos, Vector3 newPos, bool isFirstTouchedUI);

	/// <summary> The finger was lifted. </summary>
	void OnTouchEnded(Vector3 pos, bool isFirstTouchedUI);

	/// <summary> The gesture was broken off: touch was turned off or blocked while it ran. </summary>
	void OnTouchCanceled(Vector3 pos, bool isFirstTouchedUI);

	/// <summary> The finger has been held still for TouchManager's long-touch time. </summary>
	void OnLongTouched(Vector3 pos, bool isFirstTouchedUI);

	/// <summary> A tap: lifted without a drag or a long touch. Sent after OnTouchEnded. </summary>
	void OnClicked(Vector3 pos, bool isFirstTouchedUI);

	/// <summary> Two fingers: offset is the change of their distance in pixels (positive apart). </summary>
	void OnPinchUpdated(float offset, float zoomSpeed, bool isFirstTouchedUI);
}
