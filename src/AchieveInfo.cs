using System.Collections.Generic;

/// <summary>
/// The user's achievements as the server lists them (Achieve 1: "achieve").
/// </summary>
public class AchieveInfo
{
	/// <summary>
	/// 업적 목록
	/// </summary>
	public List<AchieveItemInfo> achieve = new List<AchieveItemInfo>();
}
