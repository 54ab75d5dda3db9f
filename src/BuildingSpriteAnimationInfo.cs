using UnityEngine;

/// <summary>
/// One sprite clip of a building: its frames in play order and the seconds one pass takes, so
/// each frame shows for time / sprites.Length.
/// </summary>
public class BuildingSpriteAnimationInfo
{
	/// <summary>
	/// 프레임 스프라이트
	/// </summary>
	public Sprite[] sprites;
	/// <summary>
	/// 한 번 재생 시간 (초)
	/// </summary>
	public float time;
}
