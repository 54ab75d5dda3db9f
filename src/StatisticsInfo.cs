using System.Collections.Generic;

/// <summary>
/// The user's statistics as the server lists them (Achieve 4: "statistics").
/// </summary>
public class StatisticsInfo
{
	/// <summary>
	/// 통계 목록
	/// </summary>
	public List<StatisticsItemInfo> statistics = new List<StatisticsItemInfo>();
}
