/*
 * Runs the bank building on the village map: its UI, its warning icon and its fill-level
 * animation. In the player's own village, finishing construction marks the bank as built,
 * registers it for item refreshes and creates its MapUIBank. RefreshItem updates the coin icon and
 * then plays an idle animation chosen by how full the bank is. When the app pauses, the bank coins
 * are saved along with the current UTC time.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


//#############################################################################
public class MapBank : MapBuilding
{
	//--------------------------------------------------------------------------
	private MapUIBank mapUIBank = null;
	/// <summary>
	/// Remembers whether the coin icon has already been turned on, so it is only activated when the
	/// threshold is crossed.
	/// </summary>
	private bool	bCoinIconState = false;
	//--------------------------------------------------------------------------
	public override void SetBuilding(BuildingInfo buildingInfo, CfgBuild cfgBuild = null)
	{
		base.SetBuilding(buildingInfo, cfgBuild);

		SetResource();

		// 건설이 끝났으면
		if(UserManager.IsVisitingFriendVillage == false && BuildingInfo.bIdx > 0 && BuildingInfo.et == 0) {
			// This setup runs only in the player's own village. When visiting a friend, mapUIBank
			// stays null and CheckIconCondition skips its UI work.
			UserManager.USER.bankInfo.build_complete = true;
			SingletoneObject<BuildingController>.Instance.AddRefreshItemMapBuilding(this);
			this.mapUIBank = SingletoneObject<UIManager>.Instance.ShowMapUI<MapUIBank>(this, false, false);
		}
	}
	//--------------------------------------------------------------------------
	public override void CompletedConstruction()
	{
		base.CompletedConstruction();

		if(UserManager.IsVisitingFriendVillage == false) {
			UserManager.USER.bankInfo.build_complete = true;
			SingletoneObject<BuildingController>.Instance.AddRefreshItemMapBuilding(this);
			this.mapUIBank = SingletoneObject<UIManager>.Instance.ShowMapUI<MapUIBank>(this, false, false);

			RefreshItem();
		}
	}
	//--------------------------------------------------------------------------
	public override void RefreshItem()
	{
		base.RefreshItem();

		CheckIconCondition();
		this.PlayAnimation("idle");
	}
	//--------------------------------------------------------------------------
	public override void CheckIconCondition()
	{
        base.CheckIconCondition();

        if (UserManager.IsVisitingFriendVillage == true) {
			this.bCoinIconState = false;
			this.HideMapUIIcon();
		}
		else {
			if(this.mapUIBank != null) {
				this.mapUIBank.SetData(this);
				if(UserManager.USER.bankInfo == null) {
					return;
				}
				// The warning threshold is 20% of max_store. With max_store 1000, the icon appears
				// at 200 coins or more.
				int iWarning = System.Convert.ToInt32((float)UserManager.USER.bankInfo.cfgBankLv.max_store * 0.2f);
				if(UserManager.USER.bankCoin >= iWarning) {
					if(this.bCoinIconState == false) {
						this.bCoinIconState = true;
						this.mapUIBank.goIcon.SetActive(true);
					}
				}
				else {
					// The flag is reset below the threshold so that the next crossing activates
					// the icon again.
					this.bCoinIconState = false;
				}	
			}
		}
	}
	//--------------------------------------------------------------------------
	public override void PlayAnimation(string animationName, bool loop = true)
	{

		// A plain "idle" request is swapped for the idle variant that matches how full the bank
		// is.
		if(animationName == "idle") {
			animationName = this.CheckAnimationState ();
		}

		base.PlayAnimation (animationName, loop);
	}
	//--------------------------------------------------------------------------
	private string CheckAnimationState() {
		if(UserManager.USER.bankInfo == null || UserManager.USER.bankInfo.build_complete == false) {
			return "idle_1";
		}
		// The coin count is split into quarters of max_store. With 1000 the limits are 250, 500,
		// 750 and 1000, so 600 coins give "idle_3".
		int lv_1 = System.Convert.ToInt32((float)UserManager.USER.bankInfo.cfgBankLv.max_store * 0.25f);
		int lv_2 = System.Convert.ToInt32((float)UserManager.USER.bankInfo.cfgBankLv.max_store * 0.5f);
		int lv_3 = System.Convert.ToInt32((float)UserManager.USER.bankInfo.cfgBankLv.max_store * 0.75f);
		int lv_4 = System.Convert.ToInt32((float)UserManager.USER.bankInfo.cfgBankLv.max_store * 1.0f);
		int nCoin = UserManager.USER.bankCoin;

		if(0 <= nCoin && nCoin <= lv_1) {
			return "idle_1";
		}
		else if(lv_1 < nCoin && nCoin <= lv_2) {
			return "idle_2";
		}
		else if(lv_2 < nCoin && nCoin <= lv_3) {
			return "idle_3";
		}
		else if(lv_3 < nCoin && nCoin <= lv_4) {
			return "idle_4";
		}

		// Negative counts and counts above max_store fall back to the emptiest idle state.
		return "idle_1";
	}
	//--------------------------------------------------------------------------
	void OnApplicationPause(bool pause) {
		// Saving happens only when the app goes to the background, not when it resumes.
		if(pause == true) {
			SingletoneObject<UserManager>.Instance.SaveBankCoin();
			double currentTime = CommonHelper.ConvertToUnixTimestamp(System.DateTime.UtcNow);
			DevicePrefs.SetDouble(EDevicePrefs.APP_PAUSE_TIME,  currentTime);
		}
	}
}
