/// <summary>
/// The dragon hall (EBuildingType.DRAGON_HALL), where achievements are collected in UIDragonHall.
/// BuildingController keeps it as mapDragonHall. While an achievement of the player's own waits
/// for its reward (stat 1), the hall shows the achievement icon; UIDragonHall hides it once
/// nothing is left to collect.
/// </summary>
public class MapDragonHall : MapBuilding
{
	#region Const
	private const string ICON_ACHIEVE = "icon_achieve_main";

	/// <summary> AchieveItemInfo.stat of an achievement whose reward waits. </summary>
	private const int ACHIEVE_STAT_REWARD = 1;
	#endregion

	#region Override Method
	/// <summary>
	/// Shows the achievement icon while one of the player's achievements waits for its reward, and
	/// hides it otherwise (also in a friend's village and while the hall is being built).
	/// </summary>
	public override void CheckIconCondition()
	{
		base.CheckIconCondition();

		bool bRewardWaiting = false;
		if (false == UserManager.IsVisitingFriendVillage
			&& null != BuildingInfo && 0 == BuildingInfo.et
			&& null != UserManager.USER && null != UserManager.USER.ResAchieve && null != UserManager.USER.ResAchieve.achieve)
		{
			bRewardWaiting = UserManager.USER.ResAchieve.achieve.Exists(item => item.stat == ACHIEVE_STAT_REWARD);
		}

		if (bRewardWaiting)
		{
			ShowMapUIIcon(ICON_ACHIEVE, ShowUI);
		}
		else
		{
			HideMapUIIcon();
		}
	}

	public override void CompletedConstruction()
	{
		base.CompletedConstruction();

		CheckIconCondition();
	}
	#endregion
}
