/// <summary>
/// State machine of a moving map object (MapNpc, MapMonster, MapDragon). The object keeps its own
/// state values; CheckAnimationState runs once a frame, acts on the current state (walks, waits,
/// fights) and plays the matching animation, and PlayIdle shows the resting pose for the facing.
/// </summary>
public interface IMapMoveObjectState
{
	/// <summary>
	/// Runs the current state for one frame: moves or switches state as it requires, and plays the
	/// state's animation.
	/// </summary>
	void CheckAnimationState();

	/// <summary>
	/// Plays the looping idle animation for the current facing.
	/// </summary>
	void PlayIdle();
}
