using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

/// <summary>
/// A dragon on the map. DragonController draws one per DragonInfo and calls OnUpdate every frame,
/// which runs the state machine: a normal dragon idles, saunters tile by tile and now and then walks
/// to a building, entering it for a while when it is a finished public building (MapPublicBuilding,
/// within GameManager's public-event budget). A dragon doing an action (DragonInfo.aNo) sits in the
/// action's public building, or stands on the map under its action icon; a dragon resting
/// (DragonInfo.cEt) stands under its cool-time icon until the rest ends. A delivery is a flight from
/// the delivery building to the destination, a dock flight keeps the dragon away until
/// DragonInfo.IsUseFlight ends, and a battle walks the dragon up to its monster and fights it until
/// the monster dies or leaves.
/// </summary>
public class MapDragon : MapMoveObject, IMapMoveObjectState
{
	#region Enums
	/// <summary>
	/// 드래곤의 상태. Each state other than DRAGON_NORMAL has its own sub-state below.
	/// </summary>
	public enum DRAGON_STATE
	{
		/// <summary> Idling, sauntering, visiting a public building or resting. </summary>
		DRAGON_NORMAL,
		/// <summary> Playing one animation (SpecialAnimationName), then back to normal. </summary>
		DRAGON_MOTION,
		/// <summary> Doing an action (DragonInfo.aNo). </summary>
		DRAGON_ACTION,
		/// <summary> Fighting a monster. </summary>
		DRAGON_BATTLE,
		/// <summary> Flying a delivery to its destination. </summary>
		DRAGON_DELIVERY,
		/// <summary> Away with the dock's ship (DragonInfo.IsUseFlight). </summary>
		DRAGON_FLIGHT,
	}

	public enum DRAGON_MOTION_STATE
	{
		/// <summary> The motion is asked for; the next frame plays it. </summary>
		DRAGON_MOTION_START,
		/// <summary> The animation runs; its completion ends the motion. </summary>
		DRAGON_MOTION_PLAY,
		/// <summary> Done; the next frame returns the dragon to normal. </summary>
		DRAGON_MOTION_END,
	}

	public enum DRAGON_ACTION_STATE
	{
		/// <summary> In the action's public building, hidden; the building shows the action icon. </summary>
		DRAGON_ACTION_ENTRANCE_BUILDING,
		/// <summary> On the map under its own action icon. </summary>
		DRAGON_ACTION_IDLE,
		/// <summary> Just let out of the building; the next frame puts it back on the map. </summary>
		DRAGON_ACTION_EXIT_BUILDING,
	}

	/// <summary>
	/// Battle steps in order. Every value from DRAGON_BATTLE_NONE through
	/// DRAGON_BATTLE_POINT_ITEM_RIDE is a busy one (DragonController relies on this order); only
	/// DRAGON_BATTLE_END comes after them.
	/// </summary>
	public enum DRAGON_BATTLE_STATE
	{
		/// <summary> No battle step yet. </summary>
		DRAGON_BATTLE_NONE,
		/// <summary> The battle is asked for; the next frame sets off to the monster. </summary>
		DRAGON_BATTLE_START,
		/// <summary> Going to the tile beside the monster. </summary>
		DRAGON_BATTLE_MOVE,
		/// <summary> Attacking; the monster hits back only dragons in this step. </summary>
		DRAGON_BATTLE_ATTACK,
		/// <summary> The monster died and dropped items; the dragon stands by them until they are gone. </summary>
		DRAGON_BATTLE_POINT_ITEM_RIDE,
		/// <summary> Over; the next frame returns the dragon to normal. </summary>
		DRAGON_BATTLE_END,
	}

	public enum DRAGON_FLIGHT_STATE
	{
		/// <summary> Taking off with the ship. </summary>
		DRAGON_FLIGHT_START,
		/// <summary> Away with the ship. </summary>
		DRAGON_FLIGHT_IN,
		/// <summary> The flight is over; the next frame lands the dragon beside the dock. </summary>
		DRAGON_FLIGHT_OUT,
		/// <summary> Landed; the next frame returns the dragon to normal. </summary>
		DRAGON_FLIGHT_END,
	}

	/// <summary> What a normal dragon is doing. </summary>
	private enum ENormalState
	{
		IDLE,
		SAUNTER,
		MOVE,
		REST,
	}

	private enum EDeliveryState
	{
		TAKE_OFF,
		FLY,
	}
	#endregion

	#region Variables
	/// <summary> Seconds a dragon stands before the next saunter step: 1 to 3. </summary>
	private const float MIN_IDLE_TIME = 1f;
	private const float MAX_IDLE_TIME = 3f;
	/// <summary> Seconds between the order and the take-off of a delivery (as UIDelivery counts it). </summary>
	private const float DELIVERY_TAKE_OFF_TIME = 0.7f;
	/// <summary> Buildings just visited that the next visit skips. </summary>
	private const int MAX_IGNORE_BUILDING = 3;
	/// <summary> Animation of a tapped or cheering dragon. </summary>
	private const string DEFAULT_MOTION_ANIMATION = "cheer_f";

	[Header("[BehaviorObject]")]
	[SerializeField]
	private DRAGON_STATE m_eDragonState;
	[SerializeField]
	private DRAGON_MOTION_STATE m_eDragonMotionState;
	[SerializeField]
	private DRAGON_ACTION_STATE m_eDragonActionState;
	[SerializeField]
	private DRAGON_BATTLE_STATE m_eDragonBattleState;
	[SerializeField]
	private DRAGON_FLIGHT_STATE m_eDragonFlightState;
	[SerializeField]
	private ENormalState m_eNormalState;

	private float m_fIdleTime;

	// 배틀
	private MapMonster m_targetMonster;
	private MapTile m_battleTile;
	private bool m_bFirstStrike;

	// 배달
	private EDeliveryState m_eDeliveryState;
	private MapBuilding m_deliveryBuilding;
	private Vector3 m_vecDeliveryTarget;
	private float m_fDeliveryDelay;
	private float m_fDeliverySpeed;
	#endregion

	#region Properties
	public DragonInfo DragonInfo { get; private set; }

	public CfgDragon CfgDragon { get { return (null == DragonInfo) ? null : DragonInfo.CfgDragon; } }

	/// <summary>
	/// Every change is reported to DragonController, which keeps the list of dragons free for a
	/// command.
	/// </summary>
	public DRAGON_STATE DRAGONSTATE
	{
		get { return m_eDragonState; }
		set
		{
			m_eDragonState = value;
			SingletoneObject<DragonController>.Instance.CheckNoneActionWithBattleDragon(this);
		}
	}

	public DRAGON_MOTION_STATE DRAGONMOTIONSTATE
	{
		get { return m_eDragonMotionState; }
		set { m_eDragonMotionState = value; }
	}

	public DRAGON_ACTION_STATE DRAGONACTIONSTATE
	{
		get { return m_eDragonActionState; }
		set
		{
			m_eDragonActionState = value;
			SingletoneObject<DragonController>.Instance.CheckNoneActionWithBattleDragon(this);
		}
	}

	public DRAGON_BATTLE_STATE DRAGONBATTLESTATE
	{
		get { return m_eDragonBattleState; }
		set
		{
			m_eDragonBattleState = value;
			SingletoneObject<DragonController>.Instance.CheckNoneActionWithBattleDragon(this);
		}
	}

	public DRAGON_FLIGHT_STATE DRAGONFLIGHTSTATE
	{
		get { return m_eDragonFlightState; }
		set { m_eDragonFlightState = value; }
	}

	/// <summary>
	/// Every tile change is reported to DragonController, which keeps the list of dragons standing
	/// in the battle area.
	/// </summary>
	public override MapTile StandardTile
	{
		get { return base.StandardTile; }
		set
		{
			base.StandardTile = value;
			SingletoneObject<DragonController>.Instance.CheckBattleAreaDragon(this);
		}
	}
	#endregion

	#region Set, Init
	/// <summary>
	/// Shows the dragon for dragonInfo beside a random building and starts the state its info
	/// holds: away on a flight (hidden), in an action, resting, or normal.
	/// </summary>
	public void SetDragon(DragonInfo dragonInfo)
	{
		this.DragonInfo = dragonInfo;

		this.gameObject.name = string.Format("{0}_{1}", dragonInfo.dNo, dragonInfo.dIdx);
		this.gameObject.SetActive(true);

		int layer = LayerMask.NameToLayer("MAP_DRAGON");
		this.gameObject.layer = this.boxCollider.gameObject.layer = this.skeletonAnimation.gameObject.layer = layer;

		ReleaseBattle();
		ClearMapDragonData();
		IsInUsePublicBuilding = false;
		SpecialAnimationName = null;

		// A redrawn dragon leaves the tile it stood on before.
		if (null != StandardTile)
		{
			StandardTile.TargetMoveObject.Remove(this);
		}

		MapBuilding peekBuilding = SingletoneObject<BuildingController>.Instance.PeekRandomBuildingNotBlockedAround();
		StandardTile = MoveNearTile(peekBuilding);
		StandardTile.TargetMoveObject.Add(this);

		Vector3 pos = StandardTile.transform.position;
		this.transform.position = new Vector3(pos.x, pos.y + 0.41f, pos.z);

		InitSpeed(2f, 3f);
		SetResource();

		InitDragonState();
	}

	/// <summary> Starts the state that DragonInfo holds. </summary>
	private void InitDragonState()
	{
		m_eDragonState = DRAGON_STATE.DRAGON_NORMAL;
		m_eDragonMotionState = DRAGON_MOTION_STATE.DRAGON_MOTION_START;
		m_eDragonActionState = DRAGON_ACTION_STATE.DRAGON_ACTION_IDLE;
		m_eDragonBattleState = DRAGON_BATTLE_STATE.DRAGON_BATTLE_NONE;
		m_eDragonFlightState = DRAGON_FLIGHT_STATE.DRAGON_FLIGHT_IN;

		if (DragonInfo.IsUseFlight)
		{
			DRAGONSTATE = DRAGON_STATE.DRAGON_FLIGHT;
			DRAGONFLIGHTSTATE = DRAGON_FLIGHT_STATE.DRAGON_FLIGHT_IN;
			UIHelper.SetActive(this, false);
		}
		else if (DragonInfo.aNo > 0)
		{
			StartActionState();
		}
		else if (DragonInfo.cEt > 0)
		{
			StartRest();
		}
		else
		{
			SetNormalState(ENormalState.IDLE);
		}
	}

	public override void SetResource()
	{
		this.transform.localScale = Vector3.one;

		SkeletonDataAsset skeletonAsset = GameHelper.GetDragonSpine(DragonInfo.dNo);
		if (null != skeletonAsset)
		{
			this.skeletonAnimation.skeletonDataAsset = skeletonAsset;
			this.skeletonAnimation.Initialize(true);
			this.skeletonAnimation.SetSkin(DragonInfo.SkinName);
			PlayIdle();
		}

		// As with the other movers, GameManager ticks the skeleton, so the component stays disabled
		// and one manual Update and LateUpdate pose it right away.
		this.skeletonAnimation.clearStateOnDisable = false;
		this.skeletonAnimation.enabled = false;
		this.skeletonAnimation.Update();
		this.skeletonAnimation.LateUpdate();

		base.SetResource();
	}

	/// <summary> Puts DragonInfo's current skin on the skeleton. </summary>
	public void RefreshDragonSkin()
	{
		if (null == DragonInfo)
			return;

		this.skeletonAnimation.SetSkin(DragonInfo.SkinName);
		this.skeletonAnimation.Update();
		this.skeletonAnimation.LateUpdate();
	}

	/// <summary>
	/// Back to the pool: leaves its battle and its tile, and forgets its building and state.
	/// DragonInfo stays until the next SetDragon.
	/// </summary>
	public override void Init()
	{
		base.Init();

		ReleaseBattle();
		ClearMapDragonData();

		if (null != StandardTile)
		{
			StandardTile.TargetMoveObject.Remove(this);
		}

		IsInUsePublicBuilding = false;
		SpecialAnimationName = null;

		m_eDragonState = DRAGON_STATE.DRAGON_NORMAL;
		m_eNormalState = ENormalState.IDLE;
		m_eDragonBattleState = DRAGON_BATTLE_STATE.DRAGON_BATTLE_NONE;
	}

	/// <summary>
	/// Forgets where the dragon was going and the building it was in. The state stays as it is.
	/// </summary>
	public void ClearMapDragonData()
	{
		ClearAllData();
		movePointPath.Clear();
		ignoreMapBuidlings.Clear();
		publicBuilding = null;
	}
	#endregion

	#region Update
	protected override void OnObjectEnable()
	{
		base.OnObjectEnable();

		if (null == DragonInfo || null == StandardTile)
			return;

		switch (DRAGONSTATE)
		{
			case DRAGON_STATE.DRAGON_NORMAL:
				// A building may have been put on its tile while it was hidden.
				if (false == StandardTile.IsMovable)
				{
					ForceMove(MoveNearTile(StandardTile), true);
				}
				break;

			case DRAGON_STATE.DRAGON_MOTION:
				// The completion of an animation cut off by hiding never comes, so it starts over.
				if (DRAGON_MOTION_STATE.DRAGON_MOTION_PLAY == DRAGONMOTIONSTATE)
				{
					DRAGONMOTIONSTATE = DRAGON_MOTION_STATE.DRAGON_MOTION_START;
				}
				break;

			case DRAGON_STATE.DRAGON_FLIGHT:
				if (false == DragonInfo.IsUseFlight)
				{
					DRAGONFLIGHTSTATE = DRAGON_FLIGHT_STATE.DRAGON_FLIGHT_OUT;
				}
				break;
		}
	}

	public override void OnUpdate()
	{
		if (null == DragonInfo || null == StandardTile)
			return;

		// A rest ends at cEt. During a delivery the rest starts only on landing.
		if (DRAGON_STATE.DRAGON_DELIVERY != DRAGONSTATE && DragonInfo.cEt > 0 && DragonInfo.cEt <= WebManager.ServerTime)
		{
			EndRest();
		}

		CheckAnimationState();
		base.OnUpdate();
	}

	public void CheckAnimationState()
	{
		switch (DRAGONSTATE)
		{
			case DRAGON_STATE.DRAGON_NORMAL:
				switch (m_eNormalState)
				{
					case ENormalState.IDLE:
						PlayIdle();
						m_fIdleTime -= Time.deltaTime;
						if (m_fIdleTime <= 0f)
						{
							m_eNormalState = ENormalState.SAUNTER;
						}
						break;
					case ENormalState.SAUNTER: Saunter(); break;
					case ENormalState.MOVE:
						PlayWalk();
						ObjectMoveTile();
						break;
					case ENormalState.REST: PlayIdle(); break;
				}
				break;

			case DRAGON_STATE.DRAGON_MOTION:
				switch (DRAGONMOTIONSTATE)
				{
					case DRAGON_MOTION_STATE.DRAGON_MOTION_START: PlayMotion(); break;
					case DRAGON_MOTION_STATE.DRAGON_MOTION_PLAY: break;
					case DRAGON_MOTION_STATE.DRAGON_MOTION_END:
						SpecialAnimationName = null;
						if (false == IsInUsePublicBuilding)
						{
							publicBuilding = null;
						}
						DRAGONSTATE = DRAGON_STATE.DRAGON_NORMAL;
						SetNormalState(ENormalState.IDLE);
						break;
				}
				break;

			case DRAGON_STATE.DRAGON_ACTION:
				switch (DRAGONACTIONSTATE)
				{
					case DRAGON_ACTION_STATE.DRAGON_ACTION_ENTRANCE_BUILDING: break;
					case DRAGON_ACTION_STATE.DRAGON_ACTION_IDLE:
						PlayIdle();
						// The icon shown when the dragon was drawn (in 02.Main) went with the scene's
						// map UIs: it comes back on the map the dragon is on now.
						if (null == GetMapUI<MapUIDragonActionIcon>())
						{
							SingletoneObject<UIManager>.Instance.ShowMapUI<MapUIDragonActionIcon>(this, false, false);
						}
						break;
					case DRAGON_ACTION_STATE.DRAGON_ACTION_EXIT_BUILDING: ExitActionBuilding(); break;
				}
				break;

			case DRAGON_STATE.DRAGON_BATTLE:
				switch (DRAGONBATTLESTATE)
				{
					case DRAGON_BATTLE_STATE.DRAGON_BATTLE_START:
						if (CheckBattleOver()) break;
						movePointPath.Clear();
						movePointPath.Add(new Vector3(m_battleTile.transform.position.x, m_battleTile.transform.position.y + 0.41f, transform.position.z));
						DRAGONBATTLESTATE = DRAGON_BATTLE_STATE.DRAGON_BATTLE_MOVE;
						break;
					case DRAGON_BATTLE_STATE.DRAGON_BATTLE_MOVE:
						if (CheckBattleOver()) break;
						PlayWalk();
						ObjectMovePoint();
						break;
					case DRAGON_BATTLE_STATE.DRAGON_BATTLE_ATTACK:
						if (CheckBattleOver()) break;
						// The first blow lands on arrival; the attack animation's "attack" events
						// strike again.
						if (false == m_bFirstStrike)
						{
							m_bFirstStrike = true;
							m_targetMonster.Attacked(this);
						}
						ObjectDirection(m_targetMonster.transform.position - transform.position);
						PlayAttack();
						break;
					case DRAGON_BATTLE_STATE.DRAGON_BATTLE_POINT_ITEM_RIDE:
						PlayIdle();
						// The items are gone once the monster leaves its die step.
						if (null == m_targetMonster || false == m_targetMonster.isActiveAndEnabled ||
							MapMonster.MONSTER_BATTLE_STATE.MONSTER_BATTLE_DIE != m_targetMonster.MONSTERBATTLESTATE)
						{
							DRAGONBATTLESTATE = DRAGON_BATTLE_STATE.DRAGON_BATTLE_END;
						}
						break;
					case DRAGON_BATTLE_STATE.DRAGON_BATTLE_END: EndBattle(); break;
				}
				break;

			case DRAGON_STATE.DRAGON_DELIVERY: DeliveryFly(); break;

			case DRAGON_STATE.DRAGON_FLIGHT:
				switch (DRAGONFLIGHTSTATE)
				{
					case DRAGON_FLIGHT_STATE.DRAGON_FLIGHT_START:
					case DRAGON_FLIGHT_STATE.DRAGON_FLIGHT_IN:
						if (DragonInfo.IsUseFlight)
							PlayFly();
						else
							DRAGONFLIGHTSTATE = DRAGON_FLIGHT_STATE.DRAGON_FLIGHT_OUT;
						break;
					case DRAGON_FLIGHT_STATE.DRAGON_FLIGHT_OUT:
						// Lands beside the dock, or anywhere walkable when there is none.
						ForceMove(MoveNearTile(SingletoneObject<BuildingController>.Instance.mapAirport), true);
						DRAGONFLIGHTSTATE = DRAGON_FLIGHT_STATE.DRAGON_FLIGHT_END;
						break;
					case DRAGON_FLIGHT_STATE.DRAGON_FLIGHT_END:
						DRAGONSTATE = DRAGON_STATE.DRAGON_NORMAL;
						SetNormalState(ENormalState.IDLE);
						break;
				}
				break;
		}
	}

	private void SetNormalState(ENormalState eState)
	{
		m_eNormalState = eState;
		if (ENormalState.IDLE == eState)
		{
			m_fIdleTime = Random.Range(MIN_IDLE_TIME, MAX_IDLE_TIME);
		}
	}
	#endregion

	#region Move
	/// <summary>
	/// One step to a random walkable neighbour. Every saunterInitCount steps (5 to 9) the dragon
	/// heads for a building instead, when one can be reached.
	/// </summary>
	private void Saunter()
	{
		saunterCount++;
		if (saunterCount >= saunterInitCount)
		{
			saunterCount = 0;
			if (MoveToBuilding())
				return;
		}

		MapTile nextTile = null;
		List<int> indexes = CommonHelper.RandomShuffle(0, StandardTile.NearTiles.Count);
		for (int i = 0; i < indexes.Count; i++)
		{
			MapTile tile = StandardTile.NearTiles[indexes[i]];
			if (null != tile && tile.IsMovable)
			{
				nextTile = tile;
				break;
			}
		}

		ClearAllData();
		if (null == nextTile)
		{
			// Shut in: a dragon left on a blocked tile is put on a walkable one nearby.
			if (false == StandardTile.IsMovable)
			{
				ForceMove(MoveNearTile(StandardTile), true);
			}
			SetNormalState(ENormalState.IDLE);
			return;
		}

		movePath.Add(nextTile);
		destinationTile = nextTile;
		m_eNormalState = ENormalState.MOVE;
	}

	/// <summary>
	/// Sets a path to the walkable tile nearest the dragon around a random building (the last few
	/// visited ones skipped). False when no building or no path is found.
	/// </summary>
	private bool MoveToBuilding()
	{
		MapBuilding mapBuilding = SingletoneObject<BuildingController>.Instance.PeekRandomBuildingNotBlockedAround(ignoreMapBuidlings);
		if (null == mapBuilding)
			return false;

		List<MapTile> outerTiles = mapBuilding.GetNearestOuterTiles(StandardTile);
		if (0 == outerTiles.Count)
			return false;

		ClearAllData();
		MapTile targetTile = outerTiles[0];
		if (targetTile != StandardTile)
		{
			AStar.Instance.StarStart(StandardTile, targetTile, ref movePath);
			if (0 == movePath.Count)
			{
				pathFindFailCount++;
				return false;
			}
		}

		pathFindFailCount = 0;
		destinationTile = targetTile;
		destinationBuilding = mapBuilding;
		m_eNormalState = ENormalState.MOVE;
		return true;
	}

	/// <summary>
	/// Walks the path tile by tile, as the other movers do: the standard tile switches within 0.5 of
	/// the next tile, and the step is done once the dragon is on its centre. A blocked tile on the
	/// way drops the path.
	/// </summary>
	protected override void ObjectMoveTile()
	{
		base.ObjectMoveTile();

		if (null == movePath || 0 == movePath.Count)
		{
			ArriveDestination();
			return;
		}

		MoveTile = movePath[0];
		if (false == MoveTile.IsMovable)
		{
			ClearAllData();
			SetNormalState(ENormalState.IDLE);
			return;
		}

		Vector3 to = new Vector3(MoveTile.transform.position.x, MoveTile.transform.position.y + 0.41f, transform.position.z);
		Vector3 standTile = new Vector3(StandardTile.transform.position.x, StandardTile.transform.position.y + 0.41f, transform.position.z);
		float toDist = Vector2.Distance(to, transform.position);
		float standDist = Vector2.Distance(standTile, transform.position);

		this.transform.position = Vector3.MoveTowards(this.transform.position, to, Time.deltaTime * moveSpeed);
		ObjectDirection(to - transform.position);
		RefreshRenderOrder();

		if (toDist <= TILE_CHANGE_DISTANCE)
		{
			RefreshStandardTile(MoveTile);
			if (standDist < TILE_CENTER_DISTANCE)
			{
				movePath.RemoveAt(0);
			}
		}
	}

	/// <summary>
	/// Goes straight to the next point (a battle tile need not be walkable), at twice the walking
	/// speed. On arrival it stands on the battle tile and attacks.
	/// </summary>
	protected override void ObjectMovePoint()
	{
		if (0 == movePointPath.Count)
			return;

		Vector3 point = movePointPath[0];
		float distance = Vector2.Distance(point, transform.position);

		this.transform.position = Vector3.MoveTowards(this.transform.position, point, Time.deltaTime * moveSpeed * 2f);
		ObjectDirection(point - transform.position);
		RefreshRenderOrder();

		if (distance <= 0.1f)
		{
			movePointPath.Clear();
			RefreshStandardTile(m_battleTile);
			DRAGONBATTLESTATE = DRAGON_BATTLE_STATE.DRAGON_BATTLE_ATTACK;
		}
	}

	/// <summary>
	/// At the end of a walk: a finished public building is entered while GameManager's public-event
	/// budget allows it; otherwise the dragon just stands there a while.
	/// </summary>
	private void ArriveDestination()
	{
		MapBuilding mapBuilding = destinationBuilding;
		ClearAllData();
		SetNormalState(ENormalState.IDLE);

		if (null == mapBuilding)
			return;

		ignoreMapBuidlings.Add(mapBuilding);
		if (ignoreMapBuidlings.Count > MAX_IGNORE_BUILDING)
		{
			ignoreMapBuidlings.RemoveAt(0);
		}

		MapPublicBuilding mapPublicBuilding = mapBuilding as MapPublicBuilding;
		if (null == mapPublicBuilding || null == mapPublicBuilding.BuildingInfo || mapPublicBuilding.BuildingInfo.et > 0)
			return;

		if (false == SingletoneObject<GameManager>.Instance.CheckPublicEvent(mapPublicBuilding))
			return;

		publicBuilding = mapPublicBuilding;
		mapPublicBuilding.EnterDragon(this);
	}
	#endregion

	#region Animation
	public void PlayIdle()
	{
		skeletonAnimation.timeScale = SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality;
		skeletonAnimation.PlayAnimation((EDirection.BOTTOM == Direction || EDirection.LEFT == Direction) ? "idle_f" : "idle_b", true);
	}

	private void PlayWalk()
	{
		skeletonAnimation.timeScale = SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality;
		skeletonAnimation.PlayAnimation((EDirection.BOTTOM == Direction || EDirection.LEFT == Direction) ? "walk_f" : "walk_b", true);
	}

	private void PlayFly()
	{
		skeletonAnimation.timeScale = SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality;
		skeletonAnimation.PlayAnimation((EDirection.BOTTOM == Direction || EDirection.LEFT == Direction) ? "fly_f" : "fly_b", true);
	}

	/// <summary>
	/// Started once per facing, so the handler is added once: each "attack" event of the animation
	/// strikes the monster while the dragon is still attacking.
	/// </summary>
	private void PlayAttack()
	{
		string animationName = (EDirection.BOTTOM == Direction || EDirection.LEFT == Direction) ? "attack_f" : "attack_b";
		if (animationName.Equals(skeletonAnimation.AnimationName))
			return;

		skeletonAnimation.timeScale = SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality;
		var trackEntry = skeletonAnimation.PlayAnimation(animationName, true);
		if (null == trackEntry)
			return;

		trackEntry.Event += delegate (Spine.TrackEntry track, Spine.Event e)
		{
			if ("attack" != e.Data.Name)
				return;

			if (DRAGON_STATE.DRAGON_BATTLE != DRAGONSTATE || DRAGON_BATTLE_STATE.DRAGON_BATTLE_ATTACK != DRAGONBATTLESTATE || null == m_targetMonster)
				return;

			m_targetMonster.Attacked(this);
		};
	}

	/// <summary>
	/// Plays SpecialAnimationName (cheer_f when none is set) once, facing front; its completion ends
	/// the motion. An animation the skeleton lacks ends it at once.
	/// </summary>
	private void PlayMotion()
	{
		string animationName = string.IsNullOrEmpty(SpecialAnimationName) ? DEFAULT_MOTION_ANIMATION : SpecialAnimationName;

		ClearAllData();
		Direction = EDirection.BOTTOM;
		DRAGONMOTIONSTATE = DRAGON_MOTION_STATE.DRAGON_MOTION_PLAY;

		skeletonAnimation.timeScale = SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality;
		var trackEntry = skeletonAnimation.PlayAnimation(animationName, false);
		if (null == trackEntry)
		{
			DRAGONMOTIONSTATE = DRAGON_MOTION_STATE.DRAGON_MOTION_END;
			return;
		}

		trackEntry.Complete += delegate (Spine.TrackEntry track)
		{
			if (DRAGON_STATE.DRAGON_MOTION == DRAGONSTATE && DRAGON_MOTION_STATE.DRAGON_MOTION_PLAY == DRAGONMOTIONSTATE)
			{
				DRAGONMOTIONSTATE = DRAGON_MOTION_STATE.DRAGON_MOTION_END;
			}
		};
	}
	#endregion

	#region UI
	/// <summary>
	/// A tap: on a dragon in an action or a rest it works as a tap on its icon (the buy-now pop-up,
	/// or completing a finished action); an idle dragon cheers. In a friend's village the dragon only
	/// cheers.
	/// </summary>
	public override void ShowUI()
	{
		if (TutorialManager.IsPlaying && false == isTutorialUnlock) return;
		if (null == DragonInfo) return;

		base.ShowUI();

		if (UserManager.IsVisitingFriendVillage)
		{
			PlayTouchMotion();
			return;
		}

		if (DRAGON_STATE.DRAGON_ACTION == DRAGONSTATE && DRAGON_ACTION_STATE.DRAGON_ACTION_IDLE == DRAGONACTIONSTATE)
		{
			MapUIDragonActionIcon mapUIDragonActionIcon = SingletoneObject<UIManager>.Instance.ShowMapUI<MapUIDragonActionIcon>(this, false, false);
			if (null != mapUIDragonActionIcon)
				mapUIDragonActionIcon.OnButtonUI();
		}
		else if (DRAGON_STATE.DRAGON_NORMAL == DRAGONSTATE && ENormalState.REST == m_eNormalState)
		{
			MapUIDragonCoolTimeIcon mapUIDragonCoolTimeIcon = SingletoneObject<UIManager>.Instance.ShowMapUI<MapUIDragonCoolTimeIcon>(this, false, false);
			if (null != mapUIDragonCoolTimeIcon)
				mapUIDragonCoolTimeIcon.OnButtonUI();
		}
		else
		{
			PlayTouchMotion();
		}
	}

	public override void PlayEffectSound()
	{
		base.PlayEffectSound();

		SoundManager.Play(ESoundEffect.ACTION_DRAGON_TAP);
	}

	/// <summary> A normal (not resting) dragon stops and cheers. </summary>
	private void PlayTouchMotion()
	{
		if (DRAGON_STATE.DRAGON_NORMAL != DRAGONSTATE || ENormalState.REST == m_eNormalState)
			return;

		SpecialAnimationName = DEFAULT_MOTION_ANIMATION;
		DRAGONSTATE = DRAGON_STATE.DRAGON_MOTION;
		DRAGONMOTIONSTATE = DRAGON_MOTION_STATE.DRAGON_MOTION_START;
	}
	#endregion

	#region Action
	/// <summary>
	/// The building an action is done in: the number the server's action info targets, else the
	/// one CfgDragonAction names; null when it is not a public building on the map.
	/// </summary>
	private MapPublicBuilding GetActionBuilding()
	{
		int buildNo = 0;
		if (null != DragonInfo.action && DragonInfo.action.ContainsKey(DragonInfo.aNo))
		{
			buildNo = DragonInfo.action[DragonInfo.aNo].target_no;
		}
		else
		{
			CfgDragonAction cfgDragonAction = CfgDragonAction.Get(DragonInfo.aNo);
			if (null != cfgDragonAction)
				buildNo = cfgDragonAction.target_build_no;
		}

		if (buildNo <= 0)
			return null;

		return SingletoneObject<BuildingController>.Instance.GetMapBuilding(buildNo) as MapPublicBuilding;
	}

	/// <summary>
	/// An action is done inside its public building (hidden there, the building showing the
	/// icon), or else on the map under the dragon's own action icon.
	/// </summary>
	private void StartActionState()
	{
		ClearAllData();

		MapPublicBuilding mapPublicBuilding = GetActionBuilding();
		if (null != mapPublicBuilding)
		{
			ForceMove(MoveNearTile(mapPublicBuilding), true);
			publicBuilding = mapPublicBuilding;
			mapPublicBuilding.EnterActionDragon(this);
			return;
		}

		DRAGONSTATE = DRAGON_STATE.DRAGON_ACTION;
		DRAGONACTIONSTATE = DRAGON_ACTION_STATE.DRAGON_ACTION_IDLE;
		SingletoneObject<UIManager>.Instance.ShowMapUI<MapUIDragonActionIcon>(this, false, false);
	}

	/// <summary>
	/// Back on the map after the building let the dragon out: on a walkable tile, still under its
	/// action icon if the action is not over, otherwise normal.
	/// </summary>
	private void ExitActionBuilding()
	{
		if (false == StandardTile.IsMovable)
		{
			ForceMove(MoveNearTile(StandardTile), true);
		}

		if (DragonInfo.aNo > 0)
		{
			DRAGONACTIONSTATE = DRAGON_ACTION_STATE.DRAGON_ACTION_IDLE;
			SingletoneObject<UIManager>.Instance.ShowMapUI<MapUIDragonActionIcon>(this, false, false);
			return;
		}

		publicBuilding = null;
		DRAGONSTATE = DRAGON_STATE.DRAGON_NORMAL;
		SetNormalState(ENormalState.IDLE);
	}

	/// <summary>
	/// Ends the action: grants its reward (the server's action info, else CfgDragonAction's exp and
	/// coin), asks the server to end it (cash when it is bought before aEt), and lets the dragon out
	/// of the building or off its icon.
	/// </summary>
	public void DragonActionComplete(int? cash = null)
	{
		if (null == DragonInfo || 0 >= DragonInfo.aNo)
			return;

		int aNo = DragonInfo.aNo;
		if (null != DragonInfo.action && DragonInfo.action.ContainsKey(aNo))
		{
			GameHelper.GetAllRewardItem(DragonInfo.action[aNo].reward);
		}
		else
		{
			CfgDragonAction cfgDragonAction = CfgDragonAction.Get(aNo);
			if (null != cfgDragonAction)
			{
				Vector3 position = UIHelper.GetUIPosition(this);
				SingletoneObject<UserManager>.Instance.IncreaseExp(cfgDragonAction.reward_exp, position);
				SingletoneObject<UserManager>.Instance.IncreaseCoin(cfgDragonAction.reward_coin, position);
			}
		}
		SoundManager.Play(ESoundEffect.ACTION_COMPLETE);

		SingletoneObject<DragonController>.Instance.ReqDragonActionEnd(DragonInfo.dIdx, cash);
		DragonInfo.aNo = 0;
		DragonInfo.aEt = 0;

		MapUIDragonActionIcon mapUIDragonActionIcon = GetMapUI<MapUIDragonActionIcon>();
		if (null != mapUIDragonActionIcon)
		{
			mapUIDragonActionIcon.Hide();
		}

		if (DRAGON_STATE.DRAGON_ACTION == DRAGONSTATE)
		{
			bool bInBuilding = DRAGON_ACTION_STATE.DRAGON_ACTION_ENTRANCE_BUILDING == DRAGONACTIONSTATE;
			if (bInBuilding && null != publicBuilding)
			{
				// The building lets the dragon out; ExitActionBuilding puts it back on the map.
				publicBuilding.ExitActionDragon(this);
			}
			else
			{
				publicBuilding = null;
				DRAGONSTATE = DRAGON_STATE.DRAGON_NORMAL;
				SetNormalState(ENormalState.IDLE);
				if (bInBuilding)
				{
					UIHelper.SetActive(this, true);
				}
			}
		}

		SingletoneObject<UserManager>.Instance.RefreshButtonFindDragon();
	}
	#endregion

	#region Rest (CoolTime)
	/// <summary> Rests under the cool-time icon until cEt; a rest already over just ends. </summary>
	private void StartRest()
	{
		ClearAllData();
		DRAGONSTATE = DRAGON_STATE.DRAGON_NORMAL;
		if (DragonInfo.cEt <= WebManager.ServerTime)
		{
			EndRest();
			SetNormalState(ENormalState.IDLE);
			return;
		}

		m_eNormalState = ENormalState.REST;
		SingletoneObject<UIManager>.Instance.ShowMapUI<MapUIDragonCoolTimeIcon>(this, false, false);
	}

	/// <summary>
	/// Clears the rest times (a positive cEt keeps DragonInfo busy whatever the time) and lets a
	/// resting dragon move again.
	/// </summary>
	private void EndRest()
	{
		DragonInfo.cSt = 0;
		DragonInfo.cEt = 0;

		MapUIDragonCoolTimeIcon mapUIDragonCoolTimeIcon = GetMapUI<MapUIDragonCoolTimeIcon>();
		if (null != mapUIDragonCoolTimeIcon)
		{
			mapUIDragonCoolTimeIcon.Hide();
		}

		if (DRAGON_STATE.DRAGON_NORMAL == DRAGONSTATE && ENormalState.REST == m_eNormalState)
		{
			SetNormalState(ENormalState.IDLE);
		}

		SingletoneObject<DragonController>.Instance.CheckNoneActionWithBattleDragon(this);
	}

	/// <summary> Ends the rest now, bought with cash. </summary>
	public void EndDragonCoolTime(int cash)
	{
		if (null == DragonInfo)
			return;

		Operation.DragonCoolTimeImmediatelyEnd(DragonInfo.dIdx, cash);
		EndRest();
	}
	#endregion

	#region Delivery
	/// <summary>
	/// Flies the delivery: the dragon takes off from the front of fromBuilding, waits the take-off
	/// time, and flies to above toBuilding so that it lands when the delivery ends
	/// (deliveryInfo.et); there it rests for the cool time UIDelivery set.
	/// </summary>
	public void StartDelivery(DeliveryInfo deliveryInfo, MapBuilding fromBuilding, MapBuilding toBuilding)
	{
		if (IsInUsePublicBuilding && null != publicBuilding)
		{
			publicBuilding.ForceExitDragon(this, false);
		}
		ClearMapDragonData();

		Vector3 fromPos = (fromBuilding.StandardTile.transform.position + SingletoneObject<MapManager>.Instance.GetTile(fromBuilding.X, fromBuilding.Y + 1).transform.position) * 0.5f;
		Vector3 toPos = toBuilding.transform.position;
		if (toBuilding.SizeX != toBuilding.SizeY)
		{
			toPos.x += (toBuilding.SizeX - toBuilding.SizeY) * 0.41f;
		}
		toPos.y += (toBuilding.SizeX - 1) * 0.41f + (toBuilding.SizeY - 1) * 0.41f + 0.41f;

		transform.position = new Vector3(fromPos.x, fromPos.y, transform.position.z);
		m_vecDeliveryTarget = new Vector3(toPos.x, toPos.y, transform.position.z);
		m_deliveryBuilding = toBuilding;

		// Speed such that take-off plus flight last from drt to et; one unit a second when that
		// leaves no time.
		float distance = Vector2.Distance(transform.position, m_vecDeliveryTarget);
		float flightTime = (deliveryInfo.et - deliveryInfo.drt) - DELIVERY_TAKE_OFF_TIME;
		m_fDeliverySpeed = (flightTime > 0f) ? distance / flightTime : 1f;
		m_fDeliveryDelay = DELIVERY_TAKE_OFF_TIME;
		m_eDeliveryState = EDeliveryState.TAKE_OFF;

		ObjectDirection(m_vecDeliveryTarget - transform.position);
		DRAGONSTATE = DRAGON_STATE.DRAGON_DELIVERY;
		UIHelper.SetActive(this, true);

		SoundManager.Play(ESoundEffect.DELIVERY_JUMP);
	}

	private void DeliveryFly()
	{
		PlayFly();

		switch (m_eDeliveryState)
		{
			case EDeliveryState.TAKE_OFF:
				m_fDeliveryDelay -= Time.deltaTime;
				if (m_fDeliveryDelay <= 0f)
				{
					// In the air the dragon draws above the map objects, as a flying NPC does.
					skeletonAnimation.meshRenderer.sortingLayerName = Define.MAP.SORTING_LAYER_BTWEEN_OBJECT_MAPUI;
					m_eDeliveryState = EDeliveryState.FLY;
					SoundManager.Play(ESoundEffect.DELIVERY_FLY);
				}
				break;

			case EDeliveryState.FLY:
				transform.position = Vector3.MoveTowards(transform.position, m_vecDeliveryTarget, Time.deltaTime * m_fDeliverySpeed);
				if (Vector2.Distance(transform.position, m_vecDeliveryTarget) < 0.01f)
				{
					skeletonAnimation.meshRenderer.sortingLayerName = Define.MAP.SORTING_LAYER_OBJECT;
					ForceMove(MoveNearTile(m_deliveryBuilding), true);
					m_deliveryBuilding = null;
					StartRest();
				}
				break;
		}
	}
	#endregion

	#region Battle
	/// <summary>
	/// Takes mapMonster as the target when it is still up for a fight (not leaving, not dead) and a
	/// free tile beside it is left; the tile is held for this dragon and the monster is told it is
	/// targeted. BattleStartState then starts the fight.
	/// </summary>
	public bool FindBattleMonster(MapMonster mapMonster)
	{
		if (null == mapMonster || false == mapMonster.isActiveAndEnabled)
			return false;

		if (MapMonster.MONSTER_STATE.MONSTER_NORMAL == mapMonster.MONSTERSTATE)
		{
			if (MapMonster.MONSTER_NORMAL_STATE.MONSTER_NORMAL_DISAPPEAR == mapMonster.MONSTERNORMALSTATE)
				return false;
		}
		else if (MapMonster.MONSTER_STATE.MONSTER_BATTLE == mapMonster.MONSTERSTATE)
		{
			if (mapMonster.MONSTERBATTLESTATE >= MapMonster.MONSTER_BATTLE_STATE.MONSTER_BATTLE_DIE)
				return false;
		}

		MapTile battleTile = mapMonster.CheckUseNearMovalbeTile();
		if (null == battleTile)
			return false;

		ReleaseBattle();

		m_targetMonster = mapMonster;
		m_battleTile = battleTile;
		m_battleTile.TargetBattleMoveObject = this;
		SingletoneObject<MapManager>.Instance.CheckBattleTile(m_battleTile);

		mapMonster.AddTargetedObject(this);
		return true;
	}

	/// <summary> Starts the fight with the monster FindBattleMonster took. </summary>
	public void BattleStartState()
	{
		if (null == m_targetMonster)
			return;

		ClearAllData();
		movePointPath.Clear();
		m_bFirstStrike = false;

		DRAGONSTATE = DRAGON_STATE.DRAGON_BATTLE;
		DRAGONBATTLESTATE = DRAGON_BATTLE_STATE.DRAGON_BATTLE_START;

		Speak(ESpeechBubbleID.BATTLE_START);
	}

	/// <summary> The monster's blow. </summary>
	public void Attacked(MapMonster mapMonster)
	{
		if (SingletoneObject<MapManager>.Instance.mapCamera.IsInCameraArea(this.transform.position))
		{
			SoundManager.Play(ESoundEffect.BATTLE_ATTACKED_DRAGON, 0f, false);
		}

		skeletonAnimation.BlinkColor(1f);
	}

	/// <summary>
	/// The fight is over once the monster is gone or has let go of its targets: standing by its
	/// dropped items when it died with some, else ending.
	/// </summary>
	private bool CheckBattleOver()
	{
		if (null == m_targetMonster || false == m_targetMonster.isActiveAndEnabled)
		{
			DRAGONBATTLESTATE = DRAGON_BATTLE_STATE.DRAGON_BATTLE_END;
			return true;
		}

		if (m_targetMonster.GetTargetedObject().Contains(this))
			return false;

		if (MapMonster.MONSTER_STATE.MONSTER_BATTLE == m_targetMonster.MONSTERSTATE &&
			MapMonster.MONSTER_BATTLE_STATE.MONSTER_BATTLE_DIE == m_targetMonster.MONSTERBATTLESTATE)
		{
			DRAGONBATTLESTATE = DRAGON_BATTLE_STATE.DRAGON_BATTLE_POINT_ITEM_RIDE;
		}
		else
		{
			DRAGONBATTLESTATE = DRAGON_BATTLE_STATE.DRAGON_BATTLE_END;
		}
		return true;
	}

	private void EndBattle()
	{
		Speak(ESpeechBubbleID.BATTLE_END);

		ReleaseBattle();

		// A dragon left inside the battle area with no walkable neighbour is put back on walkable
		// ground.
		if (false == StandardTile.IsMovable && false == IsMovableNearTile())
		{
			ForceMove(MoveNearTile(StandardTile), true);
		}

		m_eDragonBattleState = DRAGON_BATTLE_STATE.DRAGON_BATTLE_NONE;
		DRAGONSTATE = DRAGON_STATE.DRAGON_NORMAL;
		SetNormalState(ENormalState.IDLE);
	}

	/// <summary>
	/// Lets SpeechBubbleManager roll a line of this kind for this dragon. Only kinds the bubble
	/// table holds are asked for: SpeechBubbleManager keeps no data for the others.
	/// </summary>
	private void Speak(ESpeechBubbleID eSpeechBubbleID)
	{
		if (null == CfgSpeechBubble.Get(eSpeechBubbleID.ToString()))
			return;

		SingletoneObject<SpeechBubbleManager>.Instance.StartSpeech(eSpeechBubbleID, DragonInfo.dNo);
	}

	/// <summary> Lets go of the target monster and of the tile held beside it. </summary>
	private void ReleaseBattle()
	{
		if (null != m_targetMonster)
		{
			m_targetMonster.RemoveTargetedObject(this);
			m_targetMonster.RemoveAttackedObject(this);
			m_targetMonster = null;
		}

		if (null != m_battleTile)
		{
			if (m_battleTile.TargetBattleMoveObject == this)
			{
				m_battleTile.TargetBattleMoveObject = null;
			}
			SingletoneObject<MapManager>.Instance.CheckBattleTile(m_battleTile);
			m_battleTile = null;
		}
	}
	#endregion
}
