using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The airship of one dock tab (UIDock): its destination, the crates of items it asks for, and its
/// voyage. A ship is docked (loading: its crates show and it can sail once a dragon is aboard),
/// sailing (its end time is ahead of the server clock; the rest can be bought with cash), or back
/// (stat 1 and the time has run out: its treasure waits to be collected). Ship sNo belongs to tab
/// sNo - 1, and its dragons sit in slots (sNo - 1) * 3 to (sNo - 1) * 3 + 2.
/// </summary>
public class UIDockShip : MonoBehaviour
{
	#region Const
	/// <summary> Dragon slots per ship, as in UIDock. </summary>
	private const int SHIP_DRAGON_COUNT = 3;

	private enum EShipState { NONE, READY, SAILING, RETURN }
	#endregion

	#region Component
	[Header("[Ship]")]
	public Image imgShip;
	public Text txtDestination;
	public Text txtSailTime;

	[Header("[Require Box]")]
	public UIDockBox[] DockBoxes;
	public CanvasGroup cgRequireBox;

	[Header("[Sailing]")]
	public GameObject goSailing;
	public Text txtRemainTime;
	public Text txtImmediatelyCash;

	[Header("[Return]")]
	public GameObject goReturn;
	public Image imgTreasure;
	public Text txtTreasureCount;

	[Header("[Fly Dragon]")]
	public GameObject[] goFlyDragons;
	#endregion

	#region Data
	/// <summary>
	/// The ship shown; an unbought slot's ship has stat -1.
	/// </summary>
	[HideInInspector]
	public AirfieldShipInfo shipInfo;

	private EShipState eShipState = EShipState.NONE;
	private UIDock uiDock;
	#endregion

	#region Property
	private UIDock Dock
	{
		get
		{
			if (null == uiDock) uiDock = GetComponentInParent<UIDock>();
			return uiDock;
		}
	}

	/// <summary>
	/// The dragons registered to this ship, from the dock building's list.
	/// </summary>
	private List<DragonInfo> ShipDragons
	{
		get
		{
			List<DragonInfo> ltDragon = new List<DragonInfo>();
			MapDock mapDock = SingletoneObject<BuildingController>.Instance.mapAirport;
			if (null == shipInfo || null == mapDock)
				return ltDragon;

			List<DragonInfo> ltRegist = SingletoneObject<DragonController>.Instance.GetRegistDragons(mapDock.BuildingInfo);
			if (null == ltRegist)
				return ltDragon;

			int tab = shipInfo.sNo - 1;
			ltDragon.AddRange(ltRegist.FindAll(item => item.bSlot / SHIP_DRAGON_COUNT == tab));
			return ltDragon;
		}
	}
	#endregion

	#region UnityCallBack
	/// <summary>
	/// Counts a voyage down; when it ends the ship shows as back and the tabs and the sail button
	/// follow.
	/// </summary>
	void Update()
	{
		if (EShipState.SAILING != eShipState)
			return;

		if (shipInfo.et <= WebManager.ServerTime)
		{
			RefreshState();
			if (null != Dock)
			{
				Dock.UpdateTabBtn();
				CheckStartState();
			}
			return;
		}

		RefreshRemainTime();
	}
	#endregion

	#region Ship
	/// <summary>
	/// Shows ship info. bResetDragon hides the dragons flying from an earlier ship. thumbnail is the
	/// picture of a friend who has just filled a crate: it goes to helped crates (is_help 2) that
	/// have no picture yet.
	/// </summary>
	public void SetShip(AirfieldShipInfo info, bool bResetDragon, string thumbnail = null)
	{
		shipInfo = info;

		if (bResetDragon)
			HideFlyDragonSpine();

		CfgDestination cfgDestination = CfgDestination.Get(info.des);
		txtDestination.text = null != cfgDestination ? Localize.GetValue(cfgDestination.text_id) : string.Empty;

		CfgDockDestination cfgDockDestination = CfgDockDestination.Get(info.des);
		txtSailTime.text = CommonHelper.ConvertTimeToClock("{0}:{1}:{2}", null != cfgDockDestination ? cfgDockDestination.sail_time : 0);

		for (int i = 0; i < DockBoxes.Length; i++)
		{
			bool bActive = i < info.nItem.Count;
			UIHelper.SetActive(DockBoxes[i], bActive);
			if (!bActive)
				continue;

			DockRequireInfo requireInfo = info.nItem[i];
			bool bNewHelper = requireInfo.is_help == 2 && string.IsNullOrEmpty(requireInfo.fThumb);
			DockBoxes[i].SetInfo(requireInfo, bNewHelper ? thumbnail : null);
		}

		RefreshState();
	}

	/// <summary>
	/// The attribute of the ship's destination, which the dragon list puts first; null without a
	/// destination.
	/// </summary>
	public int? GetShipDestAttribute()
	{
		if (null == shipInfo)
			return null;

		CfgDestination cfgDestination = CfgDestination.Get(shipInfo.des);
		if (null == cfgDestination)
			return null;
		return cfgDestination.attribute;
	}

	/// <summary>
	/// The dock's sail button shows only for a docked ship of your own, and works once a dragon is
	/// aboard.
	/// </summary>
	public void CheckStartState()
	{
		if (null == Dock || null == Dock.btnStart)
			return;

		bool bReady = EShipState.READY == eShipState && !UserManager.IsVisitingFriendVillage;
		UIHelper.SetActive(Dock.btnStart, bReady);
		if (bReady)
			Dock.btnStart.interactable = Dock.SlotDragonCheck();
	}

	/// <summary>
	/// Locks the crates (no input) while bLock is set: a docked ship with no dragon aboard.
	/// </summary>
	public void SetRequireBoxCanvasGroup(bool bLock)
	{
		if (null == cgRequireBox)
			return;

		cgRequireBox.interactable = !bLock;
		cgRequireBox.blocksRaycasts = !bLock;
	}

	public void HideFlyDragonSpine()
	{
		for (int i = 0; i < goFlyDragons.Length; i++)
		{
			UIHelper.SetActive(goFlyDragons[i], false);
		}
	}

	/// <summary>
	/// Sends the ship off (the items were taken by UIDock; iCash pays for the missing ones). The
	/// voyage lasts the destination's sail time cut by the dragons aboard: each takes off its
	/// level's decrease_air_time × rarity airfield_ratio percent, rounded. Example: 600 seconds with
	/// two dragons at 6% each gives 528.
	/// </summary>
	public void StartSail(int iCash)
	{
		CfgDockDestination cfgDockDestination = CfgDockDestination.Get(shipInfo.des);
		int sailTime = null != cfgDockDestination ? cfgDockDestination.sail_time : 0;

		List<DragonInfo> ltDragon = ShipDragons;
		float fCut = 0f;
		for (int i = 0; i < ltDragon.Count; i++)
		{
			CfgDragonLv cfgDragonLv = CfgDragonLv.Get(ltDragon[i].lv);
			CfgRarity cfgRarity = CfgRarity.Get(ltDragon[i].Rarity);
			if (null == cfgDragonLv || null == cfgRarity)
				continue;
			fCut += Mathf.Round(cfgDragonLv.decrease_air_time * cfgRarity.airfield_ratio);
		}
		sailTime = Mathf.RoundToInt(sailTime * Mathf.Max(0f, 100f - fCut) / 100f);

		int rt = WebManager.ServerTime;
		shipInfo.stat = 1;
		shipInfo.et = rt + sailTime;
		Operation.DockStartSail(shipInfo.sNo, rt, iCash);
		// The server picks the voyage's treasure: the dock is read again and MapDock refreshes this
		// screen with it (UIDock.RefreshDock), as the sail button does for a crate that waits for help.
		SingletoneObject<UIManager>.Instance.isRefreshUI = true;
		Operation.Airfield();

		// The dragons aboard fly off with the ship.
		for (int i = 0; i < goFlyDragons.Length; i++)
		{
			UIHelper.SetActive(goFlyDragons[i], i < ltDragon.Count);
		}
		SoundManager.Play(ESoundEffect.AIRPORT_ROAR);

		RefreshState();
		if (null != Dock)
		{
			Dock.UpdateTabBtn();
			CheckStartState();
		}
	}

	/// <summary>
	/// Buys the rest of the voyage with cash (the price of the time left): the ship is back at once.
	/// Short of cash, the lack-of-cash popup opens.
	/// </summary>
	public void OnEndPort()
	{
		if (EShipState.SAILING != eShipState)
			return;

		int needCash = GameHelper.CashPerSecond(GameHelper.GetRemainTime(shipInfo.et));
		if (SingletoneObject<UserManager>.Instance.DecreaseCash(needCash))
		{
			Operation.DockImmediatelyPort(shipInfo.sNo, needCash);
			shipInfo.et = WebManager.ServerTime;
			SoundManager.Play(ESoundEffect.AIRPORT_RETURN);

			RefreshState();
			if (null != Dock)
			{
				Dock.UpdateTabBtn();
				CheckStartState();
			}
		}
		else
		{
			SingletoneObject<UIManager>.Instance.Show<UILackOfCash>().SetCash(SingletoneObject<UserManager>.Instance.GetNeedCash(needCash));
		}
	}

	/// <summary>
	/// Collects the treasure of a ship that is back; the ship is then docked again.
	/// </summary>
	public void GetTitem()
	{
		if (EShipState.RETURN != eShipState)
			return;

		if (null != shipInfo.tItem && !string.IsNullOrEmpty(shipInfo.tItem.type))
		{
			RewardInfo rewardInfo = new RewardInfo();
			rewardInfo.type = shipInfo.tItem.type;
			rewardInfo.no = shipInfo.tItem.no;
			rewardInfo.cnt = shipInfo.tItem.cnt;

			if (GameHelper.GetAllRewardItem(new List<RewardInfo> { rewardInfo }))
				SoundManager.Play(ESoundEffect.AIRPORT_REWARD);
		}

		Operation.DockGetTreasure(shipInfo.sNo, false);
		shipInfo.tItem = null;
		shipInfo.stat = 0;
		HideFlyDragonSpine();

		RefreshState();
		if (null != Dock)
		{
			Dock.UpdateTabBtn();
			CheckStartState();
		}
	}
	#endregion

	#region etc
	/// <summary>
	/// Reads the ship's state as the dock's tabs do (an end time ahead is sailing, then stat 1 is
	/// back, else docked) and shows its part.
	/// </summary>
	private void RefreshState()
	{
		if (null == shipInfo || shipInfo.stat < 0)
			eShipState = EShipState.NONE;
		else if (shipInfo.et > WebManager.ServerTime)
			eShipState = EShipState.SAILING;
		else if (1 == shipInfo.stat)
			eShipState = EShipState.RETURN;
		else
			eShipState = EShipState.READY;

		UIHelper.SetActive(cgRequireBox, EShipState.READY == eShipState);
		UIHelper.SetActive(goSailing, EShipState.SAILING == eShipState);
		UIHelper.SetActive(goReturn, EShipState.RETURN == eShipState);

		if (EShipState.SAILING == eShipState)
			RefreshRemainTime();

		if (EShipState.RETURN == eShipState)
		{
			bool bTreasure = null != shipInfo.tItem && !string.IsNullOrEmpty(shipInfo.tItem.type);
			if (bTreasure)
			{
				imgTreasure.sprite = GameHelper.CehckRewardTypeIcon(shipInfo.tItem.type, shipInfo.tItem.no);
				txtTreasureCount.text = string.Format("x{0}", shipInfo.tItem.cnt);
			}
			UIHelper.SetActive(imgTreasure, bTreasure);
			UIHelper.SetActive(txtTreasureCount, bTreasure);
		}
	}

	private void RefreshRemainTime()
	{
		int remainTime = GameHelper.GetRemainTime(shipInfo.et);
		txtRemainTime.text = CommonHelper.ConvertTimeToClock("{0}:{1}:{2}", remainTime);
		txtImmediatelyCash.text = GameHelper.CashPerSecond(remainTime).ToString();
	}
	#endregion
}
