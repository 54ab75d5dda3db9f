/// <summary>
/// 알 보관함 가득 참 팝업
/// Shown instead of claiming an egg from the mailbox while the egg list is full (seven eggs lie in
/// the list). OK takes the player to the hatchery to hatch some; closing leaves the egg in the
/// mailbox.
/// </summary>
[UIAttribute(Type = typeof(UIFullEggPopup), UniqueID = "UIFullEggPopup", PrefabPath = "Depth3/UIFullEggPopup", IsMovable = true, HideUIMain = false)]
public class UIFullEggPopup : UIBehaviour
{
	#region 버튼 이벤트
	/// <summary>
	/// Closes every screen (the mailbox too), moves the camera to the hatchery and opens it.
	/// </summary>
	public override void OnButtonOK()
	{
		base.OnButtonOK();

		MapDragonSummon mapDragonSummon = SingletoneObject<BuildingController>.Instance.mapDragonSummon;
		// Away from home, or without a hatchery, OK only closes the popup.
		if (UserManager.IsVisitingFriendVillage || null == mapDragonSummon)
		{
			Hide();
			return;
		}

		SingletoneObject<UIManager>.Instance.HideAll();
		SingletoneObject<MapManager>.Instance.mapCamera.ForceMove(mapDragonSummon);
		mapDragonSummon.ShowUI();
	}
	#endregion
}
