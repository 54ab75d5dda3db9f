using System.Collections.Generic;

/// <summary>
/// The animals of a village, grouped by group_no. A group exists only when the server sent an
/// animal of it, so reading a missing group throws.
/// </summary>
public class AnimalCenterInfo
{
	#region Fields
	/// <summary>
	/// 그룹 번호별 동물 목록
	/// </summary>
	public Dictionary<int, List<AnimalInfo>> AnimalGroupDic = new Dictionary<int, List<AnimalInfo>>();
	#endregion

	#region Methods
	/// <summary>
	/// Replaces every group with the given animals, keeping their order within each group.
	/// </summary>
	public void SetAnimals(List<AnimalInfo> animals)
	{
		AnimalGroupDic.Clear();
		for (int i = 0; i < animals.Count; i++)
		{
			List<AnimalInfo> group;
			if (!AnimalGroupDic.TryGetValue(animals[i].group_no, out group))
			{
				group = new List<AnimalInfo>();
				AnimalGroupDic.Add(animals[i].group_no, group);
			}
			group.Add(animals[i]);
		}
	}
	#endregion
}
