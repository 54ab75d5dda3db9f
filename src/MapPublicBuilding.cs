/*
 * Runs a public building on the village map that dragons visit for a fixed time and leave with
 * coins, plus a separate set of action dragons that only enter and exit. EnterDragon hides a
 * dragon, lists it in the building's map UI and starts an ExitDragon timer kept in
 * dicExitCoroutine. When the timer ends, ExitDragon plays the coin tween, shows the dragon with a
 * cheer motion, pays bank coins unless a friend's village is being visited, and tells GameManager
 * the visit is over. The force-exit methods do the same release at once, and RefreshItem records
 * whether completion will be paid by items or by cash.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MapPublicBuilding : MapBuilding
{
	#region Declaration
	/// <summary>
	/// Seconds a dragon stays hidden inside before ExitDragon releases it and pays coins.
	/// </summary>
	private const float PUBLIC_BUILDING_USAGE_TIME = 5f;

	// 코인 연출
	private uTools.uTweenPosition		tweenPositon;
	private uTools.uTweenRotation		tweenRotation;

	// 드래곤
	protected List<MapDragon>	ltMapDragon = new List<MapDragon>();
	/// <summary>
	/// Maps each visiting dragon to its pending ExitDragon coroutine so a single dragon's timer can
	/// be stopped; the entry is removed when the timer finishes or is cancelled.
	/// </summary>
	private Dictionary<MapDragon, Coroutine>	dicExitCoroutine = new Dictionary<MapDragon, Coroutine>();

	// 드래곤 액션
	protected List<MapDragon>	ltMapActionDragon = new List<MapDragon>();

	/// <summary>
	/// Set by RefreshItem from the three open-item counts and read by CompletedConstruction to
	/// choose between the item and cash completion requests.
	/// </summary>
	private bool				bEnoughMaterial;
	#endregion	// Declaration
	
	#region Method
	public MapPublicBuilding()
	{

	}

	/// <summary>
	/// Dragons without a config are ignored. A dragon entered twice is listed twice, and
	/// dicExitCoroutine keeps only its newest timer while the earlier coroutine still runs.
	/// </summary>
	public void EnterDragon(MapDragon mapDragon)
	{
		if(mapDragon.CfgDragon == null)		return;
		if(ltMapDragon == null)
			ltMapDragon = new List<MapDragon>();

		ltMapDragon.Add(mapDragon);
		mapDragon.IsInUsePublicBuilding = true;

		// The dragon stays hidden while inside; ExitDragon or a force exit shows it again.
		UIHelper.SetActive(mapDragon, false);

		// ShowMapUI returns this building's MapUIPublicBuilding or null; on null only the UI list
		// update is skipped.
		MapUIPublicBuilding mapUIPublicBuilding = SingletoneObject<UIManager>.Instance.ShowMapUI<MapUIPublicBuilding>(this, false, false);
		if(mapUIPublicBuilding != null)
			mapUIPublicBuilding.AddPublicDragon(mapDragon.CfgDragon.no);

		// The coroutine runs on this component, so StopAllCoroutines in ForceExitAllDragon and
		// Init cancels it.
		dicExitCoroutine[mapDragon] = StartCoroutine(ExitDragon(mapDragon));
	}
	
	private IEnumerator ExitDragon(MapDragon mapDragon)
	{
		yield return new WaitForSeconds(PUBLIC_BUILDING_USAGE_TIME);

		// If the dragon lost its config during the wait, the coroutine ends without paying coins
		// or removing the dragon from ltMapDragon or dicExitCoroutine.
		if(mapDragon.CfgDragon == null)		yield break;

		CoinEffect();

		mapDragon.IsInUsePublicBuilding = false;

		// The cheer_f animation with DRAGON_MOTION_START is set the same way in every release path
		// of visiting dragons.
		mapDragon.SpecialAnimationName = "cheer_f";
		mapDragon.DRAGONSTATE = MapDragon.DRAGON_STATE.DRAGON_MOTION;
		mapDragon.DRAGONMOTIONSTATE = MapDragon.DRAGON_MOTION_STATE.DRAGON_MOTION_START;

		UIHelper.SetActive(mapDragon, true);

		MapUIPublicBuilding mapUIPublicBuilding = SingletoneObject<UIManager>.Instance.ShowMapUI<MapUIPublicBuilding>(this, false, false);
		if(mapUIPublicBuilding != null)
			mapUIPublicBuilding.RemovePublicDragon(mapDragon.CfgDragon.no);

		// 친구 찾기가 아닌 경우에 코인을 지급
		if(!UserManager.IsVisitingFriendVillage)
		{
			// The amount depends on the dragon's level and on whether this building is the
			// dragon's favourite, as GameHelper computes it.
			int coin = GameHelper.GetBuildingInDragonCoin(mapDragon.DragonInfo.lv, mapDragon.CfgDragon.CheckFavoriteBuilding(BuildingNo));
			SingletoneObject<UserManager>.Instance.IncreaseBankCoin(coin);
		}

		// Bookkeeping is removed only after payment, and ExitPublicBuilding is called once per
		// released dragon.
		ltMapDragon.Remove(mapDragon);
		dicExitCoroutine.Remove(mapDragon);
		SingletoneObject<GameManager>.Instance.ExitPublicBuilding();
	}

	/// <summary>
	/// Releases one dragon at once with the same state, UI and coin steps as ExitDragon. With
	/// bShowEffect false no coin tween plays and the dragon stays hidden, because the same flag
	/// goes to SetActive.
	/// </summary>
	public void ForceExitDragon(MapDragon mapDragon, bool bShowEffect = true)
	{
		if(ltMapDragon == null)		return;
		// Only the pending ExitDragon timer of the dragon passed in is cancelled; the others keep running.
		Coroutine coExit;
		if(dicExitCoroutine.TryGetValue(mapDragon, out coExit))
		{
			if(coExit != null)	StopCoroutine(coExit);
			dicExitCoroutine.Remove(mapDragon);
		}

		// 코인 이펙트를 발생
		if(bShowEffect)
		{
			CoinEffect();
		}

		mapDragon.IsInUsePublicBuilding = false;

		mapDragon.SpecialAnimationName = "cheer_f";
		mapDragon.DRAGONSTATE = MapDragon.DRAGON_STATE.DRAGON_MOTION;
		mapDragon.DRAGONMOTIONSTATE = MapDragon.DRAGON_MOTION_STATE.DRAGON_MOTION_START;

		UIHelper.SetActive(mapDragon, bShowEffect);

		MapUIPublicBuilding mapUIPublicBuilding = SingletoneObject<UIManager>.Instance.ShowMapUI<MapUIPublicBuilding>(this, false, false);
		if(mapUIPublicBuilding != null)
			mapUIPublicBuilding.RemovePublicDragon(mapDragon.CfgDragon.no);

		if(!UserManager.IsVisitingFriendVillage)
		{
			int coin = GameHelper.GetBuildingInDragonCoin(mapDragon.DragonInfo.lv, mapDragon.CfgDragon.CheckFavoriteBuilding(BuildingNo));
			SingletoneObject<UserManager>.Instance.IncreaseBankCoin(coin);
		}

		ltMapDragon.Remove(mapDragon);
		SingletoneObject<GameManager>.Instance.ExitPublicBuilding();
	}

	public void ForceExitAllDragon()
	{
		// Returns when no dragon is inside, so an empty building plays no coin tween.
		if(ltMapDragon == null || ltMapDragon.Count == 0)		return;

		// Stopping the timers first keeps an ExitDragon coroutine from paying a second time for a
		// dragon released here.
		StopAllCoroutines();

		CoinEffect();

		// 퇴장하는 드래곤마다 코인을 얻는게 아니라 총합으로 지급
		int totalCoin = 0;
		MapDragon mapDragon = null;
		MapUIPublicBuilding mapUIPublicBuilding = SingletoneObject<UIManager>.Instance.ShowMapUI<MapUIPublicBuilding>(this, false, false);


		for(int i = 0; i < ltMapDragon.Count; i++)
		{
			// Null entries are skipped and get no GameManager notification.
			if(ltMapDragon[i] == null)		continue;

			mapDragon = ltMapDragon[i];

			mapDragon.IsInUsePublicBuilding = false;

			mapDragon.SpecialAnimationName = "cheer_f";
			mapDragon.DRAGONSTATE = MapDragon.DRAGON_STATE.DRAGON_MOTION;
			mapDragon.DRAGONMOTIONSTATE = MapDragon.DRAGON_MOTION_STATE.DRAGON_MOTION_START;

			UIHelper.SetActive(mapDragon, true);

			if(mapUIPublicBuilding != null)
				mapUIPublicBuilding.RemovePublicDragon(mapDragon.CfgDragon.no);

			// Coins are summed only while BuildingInfo is set; three dragons worth 10, 20 and 30
			// give a single IncreaseBankCoin(60) call after the loop.
			if(!UserManager.IsVisitingFriendVillage && BuildingInfo != null)
			{
				totalCoin += GameHelper.GetBuildingInDragonCoin(mapDragon.DragonInfo.lv, mapDragon.CfgDragon.CheckFavoriteBuilding(BuildingNo));
			}

			SingletoneObject<GameManager>.Instance.ExitPublicBuilding();
		}

		// Both collections are cleared after the loop rather than inside it, so index i stays
		// valid while iterating.
		ltMapDragon.Clear();
		dicExitCoroutine.Clear();

		if(!UserManager.IsVisitingFriendVillage)
		{
			SingletoneObject<UserManager>.Instance.IncreaseBankCoin(totalCoin);
		}
	}

	/// <summary>
	/// Action dragons are tracked apart from visiting dragons and earn nothing. With bActiveState
	/// false the dragon gets the entrance action and is hidden; with true its state is left as it
	/// is and it stays visible. The UI entry is added only the first time a dragon is listed.
	/// </summary>
	public void EnterActionDragon ( MapDragon mapDragon, bool bActiveState = false )
	{
		if ( ltMapActionDragon == null )
			ltMapActionDragon = new List< MapDragon >();

		if ( !bActiveState )
		{
			mapDragon.DRAGONSTATE = MapDragon.DRAGON_STATE.DRAGON_ACTION;
			mapDragon.DRAGONACTIONSTATE = MapDragon.DRAGON_ACTION_STATE.DRAGON_ACTION_ENTRANCE_BUILDING;
		}

		UIHelper.SetActive ( mapDragon, bActiveState );

		if ( !ltMapActionDragon.Contains ( mapDragon ) )
		{
			ltMapActionDragon.Add ( mapDragon );

			MapUIPublicBuilding mapUIPublicBuilding = SingletoneObject< UIManager >.Instance.ShowMapUI< MapUIPublicBuilding >( this, false, false );
			if ( mapUIPublicBuilding != null )
				mapUIPublicBuilding.AddActionDragon ( mapDragon );
		}
	}

	/// <summary>
	/// Sets the exit action and shows the dragon, then calls ClearMapDragonData before removing it
	/// from the list; the force variants below do not call ClearMapDragonData.
	/// </summary>
	public void ExitActionDragon ( MapDragon mapDragon )
	{
		if ( mapDragon == null )	return;
		
		MapUIPublicBuilding mapUIPublicBuilding = SingletoneObject< UIManager >.Instance.ShowMapUI< MapUIPublicBuilding >( this, false, false );
		if ( mapUIPublicBuilding != null )
			mapUIPublicBuilding.RemoveActionDragon ( mapDragon );

		mapDragon.DRAGONSTATE = MapDragon.DRAGON_STATE.DRAGON_ACTION;
		mapDragon.DRAGONACTIONSTATE = MapDragon.DRAGON_ACTION_STATE.DRAGON_ACTION_EXIT_BUILDING;
		
		UIHelper.SetActive ( mapDragon, true );

		mapDragon.ClearMapDragonData();

		if ( ltMapActionDragon != null )
			ltMapActionDragon.Remove ( mapDragon );
	}

	/// <summary>
	/// With bShowEffect false the dragon is left hidden after its exit action is set.
	/// </summary>
	public void ForceExitActionDragon ( MapDragon mapDragon, bool bShowEffect = true )
	{
		if ( ltMapActionDragon == null )	return;
		
		MapUIPublicBuilding mapUIPublicBuilding = SingletoneObject< UIManager >.Instance.ShowMapUI< MapUIPublicBuilding >( this, false, false );
		if ( mapUIPublicBuilding != null )
			mapUIPublicBuilding.RemoveActionDragon ( mapDragon );

		mapDragon.DRAGONSTATE = MapDragon.DRAGON_STATE.DRAGON_ACTION;
		mapDragon.DRAGONACTIONSTATE = MapDragon.DRAGON_ACTION_STATE.DRAGON_ACTION_EXIT_BUILDING;

		UIHelper.SetActive ( mapDragon, bShowEffect );
		
		ltMapActionDragon.Remove ( mapDragon );
	}

	/// <summary>
	/// Releases every action dragon visibly and clears the list once after the loop; no coins are
	/// paid and GameManager is not told.
	/// </summary>
	public void ForceExitAllActionDragon()
	{
		if ( ltMapActionDragon == null )	return;
		
		MapDragon mapDragon		= null;
		MapUIPublicBuilding mapUIPublicBuilding = SingletoneObject< UIManager >.Instance.ShowMapUI< MapUIPublicBuilding >( this, false, false );

		for(int i = 0; i < ltMapActionDragon.Count; i++)
		{

			mapDragon = ltMapActionDragon[i];

			mapDragon.DRAGONSTATE = MapDragon.DRAGON_STATE.DRAGON_ACTION;
			mapDragon.DRAGONACTIONSTATE = MapDragon.DRAGON_ACTION_STATE.DRAGON_ACTION_EXIT_BUILDING;

			UIHelper.SetActive ( mapDragon, true );

			// 나갈 때는 ActionDragon만 삭제!
			if ( mapUIPublicBuilding != null )
				mapUIPublicBuilding.RemoveActionDragon ( mapDragon );
		}

		ltMapActionDragon.Clear();
	}

	/// <summary>
	/// Init releases every dragon without paying coins, unlike the force-exit paths, and stops
	/// their pending exits.
	/// </summary>
	public override void Init ()
	{
		StopAllCoroutines();
		base.Init();

		dicExitCoroutine.Clear();

		MapUIPublicBuilding mapUIPublicBuilding = SingletoneObject<UIManager>.Instance.ShowMapUI<MapUIPublicBuilding>(this, false, false);

		MapDragon mapDragon = null;
		for(int i = 0; i < ltMapDragon.Count; i++)
		{
			if(ltMapDragon[i] == null)		continue;

			mapDragon = ltMapDragon[i];
			mapDragon.IsInUsePublicBuilding = false;

			mapDragon.SpecialAnimationName = "cheer_f";
			mapDragon.DRAGONSTATE = MapDragon.DRAGON_STATE.DRAGON_MOTION;
			mapDragon.DRAGONMOTIONSTATE = MapDragon.DRAGON_MOTION_STATE.DRAGON_MOTION_START;

			UIHelper.SetActive(mapDragon, true);
			if(mapUIPublicBuilding != null)
				mapUIPublicBuilding.RemovePublicDragon(mapDragon.CfgDragon.no);

			SingletoneObject<GameManager>.Instance.ExitPublicBuilding();
		}
		ltMapDragon.Clear();

		
		// Action dragons are released the same way as in ForceExitAllActionDragon.
		for( int i = 0; i < ltMapActionDragon.Count; i++ )
		{
			mapDragon = ltMapActionDragon[i];
			mapDragon.DRAGONSTATE = MapDragon.DRAGON_STATE.DRAGON_ACTION;
			mapDragon.DRAGONACTIONSTATE = MapDragon.DRAGON_ACTION_STATE.DRAGON_ACTION_EXIT_BUILDING;

			UIHelper.SetActive ( mapDragon, true );
				
			if ( mapUIPublicBuilding != null )
				mapUIPublicBuilding.RemoveActionDragon ( mapDragon );
		}

		ltMapActionDragon.Clear();
	}

	/// <summary>
	/// Creates the coin sprite under this building on first use, scaled to 0.6 on the MAP_DRAGON
	/// layer, then replays both tweens from their start; the coin rises from local y 2.5 to 3.5
	/// while turning 360 degrees over 0.4 seconds.
	/// </summary>
	private	void	CoinEffect()
	{
		if(null == tweenPositon && null == tweenRotation)
		{
			GameObject goCoin = new GameObject ( "Coin_Effect" );
			goCoin.layer = LayerMask.NameToLayer ( "MAP_DRAGON" );
			UIHelper.SetParent ( goCoin, this.gameObject );
			goCoin.transform.localScale = Vector3.one * 0.6f;

			SpriteRenderer sprite = goCoin.AddComponent< SpriteRenderer >();
			sprite.sprite = GameHelper.GetItemSprite((int)EMoneyType.Coin);
			sprite.sortingLayerName = Define.MAP.SORTING_LAYER_MAPUI;

			tweenPositon = goCoin.AddComponent<uTools.uTweenPosition>();
			tweenPositon.duration = 0.4f;
			tweenPositon.stay = 0.05f;
			tweenPositon.easeType = uTools.EaseType.easeOutSine;
			tweenPositon.from = new Vector3(0, 2.5f, 0);
			tweenPositon.to = new Vector3(0, 3.5f, 0);

			
			tweenRotation = goCoin.AddComponent<uTools.uTweenRotation>();
			tweenRotation.duration = 0.4f;
			tweenRotation.stay = 0.05f;
			tweenRotation.easeType = uTools.EaseType.easeOutSine;
			tweenRotation.from = Vector3.zero;
			tweenRotation.to = new Vector3(0, 360f, 0);

		}

		tweenPositon.gameObject.SetActive(true);
		// When the position tween finishes, the coin object is hidden again until the next payout.
		tweenPositon.AddFinishedEvent(delegate()
		  {
			tweenPositon.gameObject.SetActive(false);
		  });
		tweenPositon.enabled = tweenRotation.enabled = true;
		// Resetting to the tween's start point lets the effect restart from the bottom even if an
		// earlier tween was still running.
		tweenPositon.transform.localPosition = Vector3.zero;
		tweenPositon.transform.localPosition += tweenPositon.from;

		// The profit sound plays only when the coin is inside the map camera's area, so off-screen
		// buildings stay silent.
		if(SingletoneObject<MapManager>.Instance.mapCamera.IsInCameraArea(tweenPositon.transform.position))
			SoundManager.Play(ESoundEffect.COMMUNITY_PROFIT, 0, false);
	}

	public override void ActivateEditModeEvent()
	{
		base.ActivateEditModeEvent();
		// Entering edit mode forces visiting dragons out, and they are paid as in any force exit.
		ForceExitAllDragon();
	}

	public override void SetBuilding (BuildingInfo buildingInfo, CfgBuild cfgBuild = null)
	{
		base.SetBuilding(buildingInfo, cfgBuild);
		// RefreshItem runs after the base setup so the material check uses the new building data.
		RefreshItem();
	}

	public override void RefreshItem ()
	{
		// Only grade 3 buildings with a positive et are checked and registered with
		// BuildingController; any other building is unregistered. For example, required counts 2,
		// 1 and 0 against holdings 5, 1 and 0 make bEnoughMaterial true and show icon_complete.
		if(BuildingGrade == 3 && BuildingInfo.et > 0)
		{
			int item1 = SingletoneObject< UserManager >.Instance.GetItemCount(CfgBuild.open_item1_no);
			int item2 = SingletoneObject< UserManager >.Instance.GetItemCount(CfgBuild.open_item2_no);
			int item3 = SingletoneObject< UserManager >.Instance.GetItemCount(CfgBuild.open_item3_no);
			
			bEnoughMaterial = (CfgBuild.open_item1_cnt <= item1 &&
								CfgBuild.open_item2_cnt <= item2 &&
			                   	CfgBuild.open_item3_cnt <= item3);

			if(bEnoughMaterial)
				ShowMapUIIcon("icon_complete");
			else
				HideMapUIIcon();

			SingletoneObject<BuildingController>.Instance.AddRefreshItemMapBuilding(this);
		}
		else
		{
			SingletoneObject<BuildingController>.Instance.RemoveRefreshItemMapBuilding(this);
		}
	}

	public override void ImmediatelyConstruction()
	{
		base.ImmediatelyConstruction();
		// After instant construction the material check runs again so the icon and bEnoughMaterial
		// match the new state.
		RefreshItem();
	}

	public override void CompletedConstruction()
	{
		// et is cleared first, so a later RefreshItem no longer treats the building as awaiting
		// completion.
		BuildingInfo.et = 0;
		DeactivateSelectEffect();
		SetResource();

		SingletoneObject<EffectManager>.Instance.PlayEffect(trResource, EEffect.Eff_Firework_1);				// 건물 건설 효과
		SingletoneObject<EffectManager>.Instance.PlayEffect(trResource, EEffect.Eff_Firework_2);				// 건물 건설 효과

		SoundManager.Play(ESoundEffect.BUILD_COMPLETE, 0, false);

		Vector3 position = UIHelper.GetUIPosition(this, true);
		SingletoneObject<UserManager>.Instance.IncreaseReputation(CfgBuild.reputation, position);
		SingletoneObject<UserManager>.Instance.IncreaseExp(CfgBuild.b_exp, position);

		// 재료가 충분했다면
		if(bEnoughMaterial)
			Operation.BuildingComplete(BuildingInfo.bIdx);
		// 그렇지 않았다면 캐시 사용
		else
			Operation.BuildingCompleteUseCash(BuildingInfo.bIdx);

		HideMapUIIcon();
	}

	public override void ActivateEdit()
	{
		// Visiting dragons are forced out, with coins, before base edit mode starts; action
		// dragons are not released here.
		if(ltMapDragon != null)
			ForceExitAllDragon();

		base.ActivateEdit();
	}

	public override void DeactivateEdit(bool bEditCancel = false)
	{
		base.DeactivateEdit(bEditCancel);
	}
	#endregion	// Method
}
