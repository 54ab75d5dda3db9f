/*
 * Drives one roaming map monster: it wanders between free battle tiles, fights the dragons that
 * attack it, and after a timed battle may pay coin and leave an item to collect before it fades
 * out. Each frame Update runs CheckAnimationState, which reads the outer state and then the normal
 * or battle sub-state, and plays the matching animation or step. Timing lives in coroutines whose
 * enumerators are kept in fields: appear, disappear, alpha fade, kill time and drop-item time.
 * SetMonster must be called first; it fills MonsterInfo, loads the Spine resource and calls
 * InitBattleData, which resets the timers and starts the appear sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using Spine.Unity;
using uTools;
using System;

/// <summary>
/// Tiles are claimed through TargetBattleMoveObject. SetMonster always claims its start tile,
/// ObjectMoveTile claims and releases only BLOCK_BATTLE tiles, and Saunter skips any neighbour that
/// is claimed.
/// </summary>
public class MapMonster : MapMoveObject, IMapMoveObjectState
{
	public enum MONSTER_STATE
	{
		MONSTER_NORMAL,
		MONSTER_MOTION,
		MONSTER_BATTLE,
	}
	public enum MONSTER_NORMAL_STATE
	{
		MONSTER_NORMAL_IDLE,
		MONSTER_NORMAL_SAUNTER,
		MONSTER_NORMAL_MOVE,
		MONSTER_NORMAL_APPEAR,
		MONSTER_NORMAL_DISAPPEAR,
		/// <summary>
		/// Bounds of the roaming states (idle, saunter, move), in which a monster can be picked
		/// for a battle; not states of their own.
		/// </summary>
		UPPER_GO_INIT = MONSTER_NORMAL_IDLE,
		IDLE = MONSTER_NORMAL_MOVE,
	}
	public enum MONSTER_BATTLE_STATE
	{
		MONSTER_BATTLE_START,
		MONSTER_BATTLE_ATTACK,
		MONSTER_BATTLE_MOVE,
		MONSTER_BATTLE_WAIT,
		MONSTER_BATTLE_DIE,
		MONSTER_BATTLE_END,
		/// <summary>
		/// Bounds of the battle states in which a monster can be picked for a battle, that is
		/// before its battle starts; not states of their own.
		/// </summary>
		UPPER_GO_INIT = MONSTER_BATTLE_START,
		BATTLE = MONSTER_BATTLE_START,
	}

	[Header("[BehaviorObject]")]
	[SerializeField]
	private MONSTER_STATE m_eMonsterState;
	[SerializeField]
	private MONSTER_NORMAL_STATE m_eMonsterNormalState;
	[SerializeField]
	private MONSTER_BATTLE_STATE m_eMonsterBattleState;

	public MONSTER_STATE MONSTERSTATE { get { return m_eMonsterState; } set { m_eMonsterState = value; } }
	public MONSTER_NORMAL_STATE MONSTERNORMALSTATE { get { return m_eMonsterNormalState; } set { m_eMonsterNormalState = value; } }
	public MONSTER_BATTLE_STATE MONSTERBATTLESTATE { get { return m_eMonsterBattleState; } set { m_eMonsterBattleState = value; } }

	public MonsterInfo MonsterInfo { get; private set; }
	public CfgMonster CfgMonster { get { return this.MonsterInfo.CfgMonster; } }	
	private const int KILL_TIME_PENALTY_VALUE = 5;
	/// <summary>
	/// Seconds taken off the kill time for each attacker beyond the first. One attacker gives 0,
	/// and three give (3 - 1) * 5 = 10. CheckBattleKillTime reads this every frame, so dragons that
	/// join mid-battle shorten the time left.
	/// </summary>
	public int KillTimePenalty
	{
		get
		{
			if (null == m_ltAttackedObject || 0 == m_ltAttackedObject.Count)
				return 0;
			return (m_ltAttackedObject.Count - 1) * KILL_TIME_PENALTY_VALUE;
		}
	}

	[SerializeField]
	private MapDragon destinationDragon;

	/// <summary>
	/// Lets only the first Attacked call start a battle. InitBattleData sets it back for a reused
	/// monster.
	/// </summary>
	private bool m_bFirstAttacked = true;

	private MeshRenderer m_mrSpineAnimation;
	private MaterialPropertyBlock m_mpbSpineAnimation;

	private MeshRenderer m_mrSmokeAnimation;
	private SkeletonAnimation m_spMonsterSmoke;
	/// <summary>
	/// Builds the smoke effect on first access, as a child on the MAP_MONSTER layer with a
	/// non-looping Spine skeleton. The sorting order is set on every access, not only at creation,
	/// so the smoke stays one step above the monster's current RenderOrder.
	/// </summary>
	public SkeletonAnimation MonsterSmoke 
	{ 
		get 
		{
			if (null == m_spMonsterSmoke)
			{
				var m_goSmoke = new GameObject("Effect");
				m_goSmoke.transform.SetParent(this.transform);
				m_goSmoke.transform.localPosition = new Vector3(0f, 0f, 0f);
				m_goSmoke.layer = LayerMask.NameToLayer("MAP_MONSTER");
				m_spMonsterSmoke = m_goSmoke.AddComponent<SkeletonAnimation>();
				m_spMonsterSmoke.skeletonDataAsset = SingletoneObject<ResourceManager>.Instance.Load<SkeletonDataAsset>("Base/Effect/Monster_Smoke/Spine/monster_smoke_SkeletonData", null);
				m_spMonsterSmoke.loop = false;
				m_mrSmokeAnimation = m_spMonsterSmoke.GetComponent<MeshRenderer>();
				m_mrSmokeAnimation.sortingLayerName = Define.MAP.SORTING_LAYER_OBJECT;
			}
			m_mrSmokeAnimation.sortingOrder = RenderOrder +1;
			return m_spMonsterSmoke; 
		} 
	}
	
	/// <summary>
	/// Each coroutine is kept as its enumerator so it can be stopped, replaced or resumed by
	/// OnEnable. Each coroutine started in this class sets its own field back to null when it
	/// finishes.
	/// </summary>
	private IEnumerator m_ieCheckAppearStartTime;
	private IEnumerator m_ieCheckDisappearTime;
	private IEnumerator m_ieMonsterAlphaEffectTime;
	private IEnumerator m_ieFlashRoutineTime;
	private uTweenPosition m_tpMonsterObject;
	/// <summary>
	/// Added lazily to the skeleton's GameObject, so the appear bounce moves only the drawn body
	/// and not the root transform that holds the tile position.
	/// </summary>
	public uTweenPosition MonsterObject
	{
		get
		{
			if (null == m_tpMonsterObject)
				m_tpMonsterObject = skeletonAnimation.gameObject.AddComponent<uTweenPosition>();
			
			return m_tpMonsterObject;
		}
	}

	[SerializeField]
	private List<MapDragon> m_ltAttackedObject = new List<MapDragon>();
	[SerializeField]
	private List<MapDragon> m_ltTargetedObject = new List<MapDragon>();

	private IEnumerator m_ieCheckKillTime;

	private uTweenPosition tweenPositon;
	private uTweenRotation tweenRotation;

	private IEnumerator m_ieCheckDropItemTime;

	/// <summary>
	/// Unity stops coroutines when an object is deactivated. Starting the same stored enumerator
	/// again continues it from its last yield, so timers resume instead of restarting, and null
	/// fields for finished or stopped coroutines are skipped.
	/// </summary>
	protected override void OnEnable()
	{
		if (m_ieCheckAppearStartTime != null)
			StartCoroutine(m_ieCheckAppearStartTime);
		if (m_ieCheckDisappearTime != null)
			StartCoroutine(m_ieCheckDisappearTime);
		if (m_ieMonsterAlphaEffectTime != null)
			StartCoroutine(m_ieMonsterAlphaEffectTime);
        if (m_ieFlashRoutineTime != null)
            StartCoroutine(m_ieFlashRoutineTime);

        if (m_ieCheckKillTime != null)
			StartCoroutine(m_ieCheckKillTime);

		if (m_ieCheckDropItemTime != null)
			StartCoroutine(m_ieCheckDropItemTime);


	}

	/// <summary>
	/// State and animation are settled before the base OnUpdate runs each frame.
	/// </summary>
	void Update()
	{
		CheckAnimationState();
		OnUpdate();
	}
	/// <summary>
	/// Runs every frame, so each Play call and step here repeats for as long as its state lasts.
	/// MONSTER_BATTLE_END does nothing while the disappear fade and the closing smoke play.
	/// </summary>
	public void CheckAnimationState()
	{		
		switch(MONSTERSTATE)
		{
		case MONSTER_STATE.MONSTER_NORMAL:
			switch(MONSTERNORMALSTATE)
			{
			case MONSTER_NORMAL_STATE.MONSTER_NORMAL_IDLE: PlayIdle(); break;
			case MONSTER_NORMAL_STATE.MONSTER_NORMAL_APPEAR: PlayIdle(); break;			
			case MONSTER_NORMAL_STATE.MONSTER_NORMAL_SAUNTER: Saunter(); break;
			case MONSTER_NORMAL_STATE.MONSTER_NORMAL_MOVE:	
				// A dragon targeted the monster mid-walk. It switches to a battle move whose path
				// holds only its current tile, so it walks back to that tile's center, and
				// ObjectMoveTile then sets WAIT.
				if(m_ltTargetedObject.Count > 0)
				{
					MONSTERSTATE = MONSTER_STATE.MONSTER_BATTLE;
					MONSTERBATTLESTATE = MONSTER_BATTLE_STATE.MONSTER_BATTLE_MOVE;
					// 바로 타겟에 따라붙는 현상을 방지
					movePath.Clear();
					movePath.Add(StandardTile);
				}				
				else
				{
					PlayWalk();
					ObjectMoveTile();					
				}
				break;
			case MONSTER_NORMAL_STATE.MONSTER_NORMAL_DISAPPEAR: PlayIdle(); break;
			}
			break;
		case MONSTER_STATE.MONSTER_BATTLE:
			switch(MONSTERBATTLESTATE)
			{
			case MONSTER_BATTLE_STATE.MONSTER_BATTLE_START: StartBattle(); break;
			case MONSTER_BATTLE_STATE.MONSTER_BATTLE_ATTACK: PlayAttack(); break;
			case MONSTER_BATTLE_STATE.MONSTER_BATTLE_MOVE: 
				PlayWalk(); 
				ObjectMoveTile(); 
				break;
			case MONSTER_BATTLE_STATE.MONSTER_BATTLE_WAIT: 
				PlayIdle();
				BattleWaitState(); 
				break;

			case MONSTER_BATTLE_STATE.MONSTER_BATTLE_DIE: 
				PlayDie(); 
				break;
			case MONSTER_BATTLE_STATE.MONSTER_BATTLE_END: 
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Prepares a pooled or new monster for monster number _mNo; an existing MonsterInfo is reused
	/// with its reward key and rewards cleared. When createTile is null, a random tile from
	/// GetBattleTile is used, and if that list is empty StandardTile stays as it was. The monster
	/// is placed 0.41 above the tile center, the same offset ObjectMoveTile walks to.
	/// </summary>
	public void SetMonster(int _mNo, MapTile createTile = null)
	{
		this.gameObject.SetActive(true);

		var goSkelTon = skeletonAnimation.gameObject;						
		// Root, collider and skeleton all go on MAP_MONSTER. SetResource copies the root layer to
		// the skeleton again after reloading.
		var BattleLayerIndex = LayerMask.NameToLayer("MAP_MONSTER");
		this.gameObject.layer = BattleLayerIndex;
		boxCollider.gameObject.layer = BattleLayerIndex;
		goSkelTon.layer = BattleLayerIndex;		

		if (null == MonsterInfo)
		{
			this.MonsterInfo = new MonsterInfo(_mNo);	
		}
		else
		{
			this.MonsterInfo.mNo = _mNo;
			this.MonsterInfo.rKey = string.Empty;
			this.MonsterInfo.reward.Clear();
		}

		gameObject.name = string.Format("{0}_{1}", CfgMonster.group_no, CfgMonster.no);
		// SetResource runs first so that InitBattleData sets alpha and skin on the freshly loaded
		// skeleton.
		SetResource();
		InitBattleData();

		if (null == createTile)
		{
			var battelTileList = SingletoneObject<MapManager>.Instance.GetBattleTile();
			if (0 < battelTileList.Count)
			{
				StandardTile = battelTileList[UnityEngine.Random.Range(0, battelTileList.Count)];
			}	
		}
		else
		{
			StandardTile = createTile;
		}
		StandardTile.TargetMoveObject.Add(this);
		StandardTile.TargetBattleMoveObject = this;
		SingletoneObject<MapManager>.Instance.CheckBattleTile(StandardTile);

		this.transform.position = new Vector3(StandardTile.transform.position.x, StandardTile.transform.position.y + 0.41f, StandardTile.transform.position.z);
		
		RefreshRenderOrder();
		InitSpeed(2f, 3f);
	}	

	/// <summary>
	/// If no Spine data exists for the group, the previous skeleton data stays assigned. The
	/// component is disabled after loading, so the explicit Update and LateUpdate calls apply the
	/// skin and idle pose to the mesh once.
	/// </summary>
	public override void SetResource()
	{
		var m_soMonsterSpine = GameHelper.GetMonsterSpine(CfgMonster.group_no);
		if (null != m_soMonsterSpine)
		{			
			skeletonAnimation.skeletonDataAsset = m_soMonsterSpine;						
			skeletonAnimation.Initialize(reset: true);
			skeletonAnimation.gameObject.layer = this.gameObject.layer;
			skeletonAnimation.enabled = false;			
			skeletonAnimation.SetSkin(MonsterInfo.mNo.ToString());
			PlayIdle();
		}
		skeletonAnimation.Update();
		skeletonAnimation.LateUpdate();

		base.SetResource();
	}
	
	/// <summary>
	/// Stops every tracked coroutine and nulls its field so OnEnable cannot resume a stale one. It
	/// also restores full alpha after an earlier fade and resets the first-hit flag. Direction is
	/// RIGHT or TOP at random, and both pick the back-facing _b clips, since only BOTTOM and LEFT
	/// pick _f. MonsterAppearState then replaces the saunter set by InitMonsterState with APPEAR.
	/// </summary>
	public void InitBattleData()
	{
		if (m_ieCheckAppearStartTime != null)
		{
			StopCoroutine(m_ieCheckAppearStartTime);
			m_ieCheckAppearStartTime = null;
		}

		if (m_ieCheckDisappearTime != null)
		{
			StopCoroutine(m_ieCheckDisappearTime);
			m_ieCheckDisappearTime = null;
		}

		if (m_ieMonsterAlphaEffectTime != null)
		{
			StopCoroutine(m_ieMonsterAlphaEffectTime);
			m_ieMonsterAlphaEffectTime = null;
		}

        if (m_ieFlashRoutineTime != null)
        {
            StopCoroutine(m_ieFlashRoutineTime);
            m_ieFlashRoutineTime = null;
        }

        if (m_ieCheckKillTime != null)
		{
			StopCoroutine(m_ieCheckKillTime);
			m_ieCheckKillTime = null;
		}

		if (m_ieCheckDropItemTime != null)
		{
			StopCoroutine(m_ieCheckDropItemTime);
			m_ieCheckDropItemTime = null;
		}

		skeletonAnimation.skeleton.A = 1.0f;
		skeletonAnimation.SetSkin(MonsterInfo.mNo.ToString());
		SetCollider();		
		Direction = UnityEngine.Random.Range(0, 2) == 0 ? EDirection.RIGHT : EDirection.TOP;
		m_bFirstAttacked = true;
		InitMonsterState();
		MonsterAppearState();
	}
	/// <summary>
	/// Returns the monster to roaming and resets the battle sub-state to START, so an old attack or
	/// wait value is not reused on the next battle.
	/// </summary>
	private void InitMonsterState()
	{
		MONSTERSTATE = MONSTER_STATE.MONSTER_NORMAL;
		MONSTERNORMALSTATE = MONSTER_NORMAL_STATE.MONSTER_NORMAL_SAUNTER;
		MONSTERBATTLESTATE = MONSTER_BATTLE_STATE.MONSTER_BATTLE_START;
	}
	/// <summary>
	/// Also forgets the dragon chosen by PlayAttack.
	/// </summary>
	protected override void ClearDestination()
	{
		base.ClearDestination();
		destinationDragon = null;
	}
	/// <summary>
	/// Picks one random neighbour that is a movable battle tile with no battle occupant and makes
	/// it a one-tile path. The shuffled index list is used from the front: ltOrder[0] is tested
	/// and, if rejected, Remove drops that same first entry, so each neighbour is tried once. With
	/// no free neighbour the monster goes IDLE, which CheckAnimationState never leaves on its own.
	/// </summary>
	private void Saunter()
	{
		MapTile newTile = null;
		int len;
		int index = 0;
		List<int> ltOrder = CommonHelper.RandomShuffle(0, StandardTile.NearTiles.Count);
		while (true)
		{
			len = ltOrder.Count;
			if (0 == len)
				break;

			index = ltOrder[0];
			if (null != StandardTile.NearTiles[index] &&
				StandardTile.NearTiles[index].IsMovalbeBattleTile &&
				null == StandardTile.NearTiles[index].TargetBattleMoveObject)
			{
				// 타겟이 존재하지 않으면 이동
				newTile = StandardTile.NearTiles[index];
				break;				
			}
			ltOrder.Remove(index);
		}
		movePath.Clear();
		if (null == newTile)
		{
			MONSTERSTATE = MONSTER_STATE.MONSTER_NORMAL;
			MONSTERNORMALSTATE = MONSTER_NORMAL_STATE.MONSTER_NORMAL_IDLE;
		}
		else
		{			
			movePath.Add(newTile);
			destinationTile = movePath[movePath.Count - 1];

			MONSTERSTATE = MONSTER_STATE.MONSTER_NORMAL;
			MONSTERNORMALSTATE = MONSTER_NORMAL_STATE.MONSTER_NORMAL_MOVE;
		}
	}
	
	/// <summary>
	/// Steps toward movePath[0] at moveSpeed units per second. Both distances are measured before
	/// the step, and fStandardTileDist uses StandardTile as it was before any handover. When moving
	/// to a neighbour, the tile is handed over once the monster is within 0.5 of the new center.
	/// The path entry is removed on a later frame, once the monster is within TILE_CENTER_DISTANCE
	/// of that center as its new StandardTile.
	/// </summary>
	protected override void ObjectMoveTile()
	{
		base.ObjectMoveTile();

		if (null == movePath || 0 == movePath.Count)
			return;

		MoveTile = movePath[0];

		// Battle Tile이 아닌 경우 Skip 시킨다.
		if (false == MoveTile.IsMovalbeBattleTile)
		{
			// The monster does not move this frame; the next entry is tried on the next frame.
			movePath.RemoveAt(0);
			return;
		}

		// Targets keep the monster's own z, and Vector2.Distance ignores z, so only x and y
		// matter.
		Vector3 nextPos = new Vector3(MoveTile.transform.position.x, MoveTile.transform.position.y + 0.41f, this.transform.position.z);		
		Vector3 standardStilePos = new Vector3(this.StandardTile.transform.position.x, this.StandardTile.transform.position.y + 0.41f, this.transform.position.z);
		float fTileDist = Vector2.Distance(nextPos, this.transform.position);
		float fStandardTileDist = Vector2.Distance(standardStilePos, this.transform.position);
		transform.position = Vector3.MoveTowards(this.transform.position, nextPos, Time.deltaTime * moveSpeed);				
		ObjectDirection(nextPos - transform.position);		
		RefreshRenderOrder();
		// 타일의 중앙을 기준으로 이동할 타일을 재설정 한다.		
		if (fTileDist <= 0.5f)
		{						
			if (StandardTile != MoveTile)
			{
				
				// Only BLOCK_BATTLE tiles are released and claimed here; Saunter reads this
				// occupant to keep two monsters off one tile.
				if (StandardTile.EState == ETileState.BLOCK_BATTLE)
					StandardTile.TargetBattleMoveObject = null;
				RefreshStandardTile(MoveTile);

                if (StandardTile.EState == ETileState.BLOCK_BATTLE)
                {
                    StandardTile.TargetBattleMoveObject = this;
                }                   
				
			}
			
			if (fStandardTileDist < TILE_CENTER_DISTANCE)
			{				          
				if (0 < movePath.Count)
				{
					movePath.RemoveAt(0);
				}

				// The path is finished. In normal state an untargeted monster saunters again,
				// while a targeted one stays in MOVE and the next CheckAnimationState turns that
				// into a battle move. In battle, a targeted monster switches to WAIT.
				if (0 == movePath.Count)
				{
					switch (MONSTERSTATE)
					{
					case MapMonster.MONSTER_STATE.MONSTER_NORMAL:
						// 노말 상태일때 타겟으로 잡히면 배틀로 전환하고 없으면 계속 배회한다						
                        if (0 == m_ltTargetedObject.Count)
                        {
                            MONSTERSTATE = MONSTER_STATE.MONSTER_NORMAL;
                            MONSTERNORMALSTATE = MONSTER_NORMAL_STATE.MONSTER_NORMAL_SAUNTER;
                        }
						break;
					case MapMonster.MONSTER_STATE.MONSTER_BATTLE:
						if (0 < m_ltTargetedObject.Count)
							MONSTERBATTLESTATE = MONSTER_BATTLE_STATE.MONSTER_BATTLE_WAIT;
						break;
					}					
					return;
				}				
			}
			
		}		
	}
	/// <summary>
	/// Front (_f) clips play for BOTTOM or LEFT and back (_b) clips for any other direction. Walk,
	/// attack and die use the same rule.
	/// </summary>
	public void PlayIdle()
	{
		var str = ((Direction == EDirection.BOTTOM || Direction == EDirection.LEFT) ?("idle_f") : ("idle_b"));
		skeletonAnimation.PlayAnimation(str, true);
	}	
	/// <summary>
	/// Neither dragon list takes duplicates, and a null list is created on the first add.
	/// </summary>
	public void AddTargetedObject(MapDragon mapDragon)
	{
		if (null == m_ltTargetedObject)
			m_ltTargetedObject = new List<MapDragon>();

		if (!m_ltTargetedObject.Contains(mapDragon))
			m_ltTargetedObject.Add(mapDragon);
	}
	public void RemoveTargetedObject(MapDragon mapDragon)
	{
		if (null != m_ltTargetedObject)
		{
			if (m_ltTargetedObject.Contains(mapDragon))
				m_ltTargetedObject.Remove(mapDragon);
		}		
	}
	public void RemoveAllTargetedObject()
	{
		if (null != m_ltTargetedObject)
			m_ltTargetedObject.Clear();
	}

	/// <summary>
	/// Returns the list itself, not a copy, so a caller's changes alter this monster's targeting.
	/// </summary>
	public List<MapDragon> GetTargetedObject()
	{
		return m_ltTargetedObject;
	}
	
	public void AddAttackedObject(MapDragon mapDragon)
	{
		if (null == m_ltAttackedObject)
			m_ltAttackedObject = new List<MapDragon>();

		if (!m_ltAttackedObject.Contains(mapDragon))
			m_ltAttackedObject.Add(mapDragon);
	}
	public void RemoveAttackedObject(MapDragon mapDragon)
	{
		if (null != m_ltAttackedObject)
		{
			if (m_ltAttackedObject.Contains(mapDragon))
				m_ltAttackedObject.Remove(mapDragon);
		}
	}
	public void RemoveAllAttackedObject()
	{
		if (null != m_ltAttackedObject)
			m_ltAttackedObject.Clear();
	}

	/// <summary>
	/// Runs every frame in ATTACK. It picks the first attacker that is itself in battle and
	/// attacking, faces it and loops the attack clip; with no such dragon, the monster waits
	/// instead. The clip's attack event deals the hit only if the monster is still in ATTACK and
	/// the dragon is still an attacker and still attacking. destinationDragon is then cleared, so a
	/// chosen target takes at most one hit until it is chosen again.
	/// </summary>
	private void PlayAttack()
	{
		destinationDragon = null;
		// 타겟티드 오브젝트가 존재 하지 않으면 쉬도록 전환.
		if (null == m_ltAttackedObject || 0 == m_ltAttackedObject.Count)
        {
            MONSTERSTATE = MONSTER_STATE.MONSTER_BATTLE;
            MONSTERBATTLESTATE = MONSTER_BATTLE_STATE.MONSTER_BATTLE_WAIT;
            return;
        }			

        foreach (var data in m_ltAttackedObject)
		{
			if (null == data)
				continue;

			// 타겟이 배틀 상태이고 공격중일때 타겟으로 맞춤.
			if (MapDragon.DRAGON_STATE.DRAGON_BATTLE == data.DRAGONSTATE &&
				MapDragon.DRAGON_BATTLE_STATE.DRAGON_BATTLE_ATTACK == data.DRAGONBATTLESTATE)
			{
				destinationDragon = data;
				break;
			}				
		}

		if (null == destinationDragon)
        {
            MONSTERSTATE = MONSTER_STATE.MONSTER_BATTLE;
            MONSTERBATTLESTATE = MONSTER_BATTLE_STATE.MONSTER_BATTLE_WAIT;
            return;
        }			
		
		ObjectDirection(destinationDragon.transform.position - this.transform.position);
		// Walk, attack and die run at the game-wide animation speed setting; idle leaves timeScale
		// as it was.
		skeletonAnimation.timeScale = SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality;
		var strAnimation = ((Direction == EDirection.BOTTOM || Direction == EDirection.LEFT) ? ("attack1_f") : ("attack1_b"));
		var trackEntry = skeletonAnimation.PlayAnimation(strAnimation, true);
		if (null == trackEntry)
			return;

		trackEntry.Event += delegate (Spine.TrackEntry track, Spine.Event e)
		{
			// Attack Event
			if (e.Data.Name == "attack")
			{
				if (MONSTER_BATTLE_STATE.MONSTER_BATTLE_ATTACK != MONSTERBATTLESTATE)
					return;

				if (null == m_ltAttackedObject)
					return;
				if (m_ltAttackedObject.Contains(destinationDragon))
				{
					if (MapDragon.DRAGON_STATE.DRAGON_BATTLE == destinationDragon.DRAGONSTATE &&
						MapDragon.DRAGON_BATTLE_STATE.DRAGON_BATTLE_ATTACK == destinationDragon.DRAGONBATTLESTATE)
					{
						destinationDragon.Attacked(this);
					}
					destinationDragon = null;
				}
			}
		};
	}
	private void PlayWalk()
	{
		skeletonAnimation.timeScale = SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality;
		var str = ((Direction == EDirection.BOTTOM || Direction == EDirection.LEFT) ? ("walk_f") : ("walk_b"));
		skeletonAnimation.PlayAnimation(str, true);		
	}
	private void PlayDie()
	{
		skeletonAnimation.timeScale = SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality;
		var str = ((Direction == EDirection.BOTTOM || Direction == EDirection.LEFT) ? ("die_f") : ("die_b"));
		skeletonAnimation.PlayAnimation(str, false);
	}
	/// <summary>
	/// When the smoke completes, the appear phase ends. The monster starts roaming, or stays idle
	/// in tutorial 10040, and its item UI is rebuilt from the rewards and shown greyed and
	/// unclickable until it dies.
	/// </summary>
	private void PlaySmokeStart()
	{
		if (null == MonsterSmoke)
			return;
		UIHelper.SetActive(MonsterSmoke, true);
		MonsterSmoke.Initialize(true);
		var trackEntry = MonsterSmoke.PlayAnimation("start", false);
		if (trackEntry == null)
			return;

		trackEntry.Complete += delegate (Spine.TrackEntry trackEntity)
		{						
            MONSTERSTATE = MONSTER_STATE.MONSTER_NORMAL;
			MONSTERNORMALSTATE = TutorialManager.TutorialNo == 10040 ? MONSTER_NORMAL_STATE.MONSTER_NORMAL_IDLE : MONSTER_NORMAL_STATE.MONSTER_NORMAL_SAUNTER;

			HideItems();
            CreateRewardItem();
			ChangeMapUIItemClickState(false);
            UIHelper.SetActive(MonsterSmoke, false);
		};
	}
	/// <summary>
	/// Once the closing smoke completes, every coroutine of this monster stops, including a
	/// drop-item timer that is still waiting, and MonsterController takes the monster back.
	/// </summary>
	private void PlaySmokeEnd()
	{
		UIHelper.SetActive(MonsterSmoke, true);
		MonsterSmoke.Initialize(true);
		var trackEntry = MonsterSmoke.PlayAnimation("end", false);
		if (trackEntry == null)
			return;

		trackEntry.Complete += delegate (Spine.TrackEntry trackEntity)
		{			
			UIHelper.SetActive(MonsterSmoke, false);
			StopAllCoroutines();
			SingletoneObject<MonsterController>.Instance.RemoveBattleMonster(this);
		};
	}
	
	/// <summary>
	/// The disappear timer is not started in tutorial 10040, so there the monster never times out.
	/// The body stays hidden for 1.7 s while the smoke plays, then bounces in. APPEAR, set last,
	/// plays idle without moving until the smoke completion changes the state.
	/// </summary>
	private void MonsterAppearState()
	{
		if (m_ieCheckDisappearTime != null)
		{
			StopCoroutine(m_ieCheckDisappearTime);
			m_ieCheckDisappearTime = null;
		}

		if (TutorialManager.TutorialNo != 10040) 
		{
			m_ieCheckDisappearTime = CheckDisappearTime();
			StartCoroutine(m_ieCheckDisappearTime);
		}


		if (m_ieCheckAppearStartTime != null)
		{
			StopCoroutine(m_ieCheckAppearStartTime);
			m_ieCheckAppearStartTime = null;
		}

		m_ieCheckAppearStartTime = CheckAppearStartTime(1.7f);
		StartCoroutine(m_ieCheckAppearStartTime);		
		PlaySmokeStart();
		MONSTERSTATE = MONSTER_STATE.MONSTER_NORMAL;
		MONSTERNORMALSTATE = MONSTER_NORMAL_STATE.MONSTER_NORMAL_APPEAR;
	}
	/// <summary>
	/// Two 0.1 s tweens run in sequence. The body rises 1 unit from its local origin, the first
	/// finish callback turns the same tween back down, and the second callback disables it.
	/// </summary>
	private void MonsterAppearTween()
	{
		UIHelper.SetActive(skeletonAnimation, true);
		MonsterObject.ClearFinishedEvent();
		MonsterObject.from = Vector3.zero;
		MonsterObject.to = new Vector2(0f, 1f);
		MonsterObject.duration = 0.1f;
		MonsterObject.loopStyle = LoopStyle.Once;
		MonsterObject.AddFinishedEvent(() =>
		{
			MonsterObject.ClearFinishedEvent();
			MonsterObject.from = new Vector2(0f, 1f);
			MonsterObject.to = Vector3.zero;
			MonsterObject.duration = 0.1f;
			MonsterObject.loopStyle = LoopStyle.Once;
			MonsterObject.AddFinishedEvent(() =>
			{				
				MonsterObject.enabled = false;
			});
			MonsterObject.enabled = true;
		});
		MonsterObject.enabled = true;
	}

	/// <summary>
	/// The body is hidden at once, even with a zero delay, and WaitForSeconds counts scaled game
	/// time.
	/// </summary>
	private IEnumerator CheckAppearStartTime(float fDelay = 0f)
	{
		UIHelper.SetActive(skeletonAnimation, false);
		yield return new WaitForSeconds(fDelay);
		MonsterAppearTween();
		
		if (m_ieCheckAppearStartTime != null)
			m_ieCheckAppearStartTime = null;
		yield break;
	}
	/// <summary>
	/// Counts only time spent outside battle, so a battle pauses the countdown without resetting
	/// it. With disappear_time 30, 10 s of roaming, 20 s of battle and 20 s more of roaming, the
	/// monster disappears 50 s after it appeared.
	/// </summary>
	private IEnumerator CheckDisappearTime()
	{
		float fTime = 0f;
		while (true)
		{
			if (MapMonster.MONSTER_STATE.MONSTER_BATTLE != MONSTERSTATE)
			{
				fTime += Time.deltaTime;
				if (fTime >= CfgMonster.disappear_time)
				{
					MonsterDisappearState();
					if (m_ieCheckDisappearTime != null)
						m_ieCheckDisappearTime = null;
					yield break;
				}				
			}
			yield return null;
		}
	}

	/// <summary>
	/// Used both for timeouts and after rewards. A monster in battle goes to END, which starts no
	/// animation, so whatever was playing continues while it fades; otherwise DISAPPEAR plays idle.
	/// Targets, attackers, destination and item UI are cleared at once, while the fade and the
	/// closing smoke run on.
	/// </summary>
	private void MonsterDisappearState()
	{
		if (MapMonster.MONSTER_STATE.MONSTER_BATTLE == MONSTERSTATE)
		{
			MONSTERBATTLESTATE = MONSTER_BATTLE_STATE.MONSTER_BATTLE_END;
		}
		else
		{
			MONSTERSTATE = MONSTER_STATE.MONSTER_NORMAL;
			MONSTERNORMALSTATE = MONSTER_NORMAL_STATE.MONSTER_NORMAL_DISAPPEAR;
		}

		if (m_ieMonsterAlphaEffectTime != null)
		{
			StopCoroutine(m_ieMonsterAlphaEffectTime);
			m_ieMonsterAlphaEffectTime = null;
		}

		m_ieMonsterAlphaEffectTime = MonsterAlphaEffect();
		StartCoroutine(m_ieMonsterAlphaEffectTime);
		PlaySmokeEnd();

		RemoveAllTargetedObject();
		RemoveAllAttackedObject();
		ClearDestination();
		HideItems();
	}
	/// <summary>
	/// Lowers alpha by TILE_CENTER_DISTANCE per frame, not per second, so the fade takes 1 /
	/// TILE_CENTER_DISTANCE frames rounded up and is shorter at higher frame rates. Alpha may end
	/// slightly below 0.
	/// </summary>
	private IEnumerator MonsterAlphaEffect()
	{
		skeletonAnimation.skeleton.A = 1.0f;
		while (skeletonAnimation.skeleton.A > 0f)
		{
			skeletonAnimation.skeleton.A -= TILE_CENTER_DISTANCE;			
			yield return null;
		}
		
		if (m_ieMonsterAlphaEffectTime != null)
			m_ieMonsterAlphaEffectTime = null;

		yield break;
	}

	/// <summary>
	/// Entered through the START sub-state. It restarts the kill timer and sets ATTACK, so
	/// PlayAttack runs from the next frame.
	/// </summary>
	private void StartBattle()
    {		
		if (m_ieCheckKillTime != null)
		{
			StopCoroutine(m_ieCheckKillTime);
			m_ieCheckKillTime = null;
		}
		m_ieCheckKillTime = CheckBattleKillTime();
		StartCoroutine(m_ieCheckKillTime);
        MONSTERSTATE = MONSTER_STATE.MONSTER_BATTLE;
        MONSTERBATTLESTATE = MONSTER_BATTLE_STATE.MONSTER_BATTLE_ATTACK;
    }	
		
	/// <summary>
	/// Called when a dragon lands a hit; the hit sound plays only while the monster is inside the
	/// camera area. Only the first hit since InitBattleData forces a battle START. Later hits just
	/// add the dragon to the attackers and flash the body.
	/// </summary>
	public void Attacked(MapDragon mapDragon)
	{
		if (SingletoneObject<MapManager>.Instance.mapCamera.IsInCameraArea(this.transform.position))
		{
			SoundManager.Play(ESoundEffect.BATTLE_ATTACKED_MONSTER, 0f, false);
		}

		if (m_bFirstAttacked)
		{
			MONSTERSTATE = MONSTER_STATE.MONSTER_BATTLE;
			MONSTERBATTLESTATE = MONSTER_BATTLE_STATE.MONSTER_BATTLE_START;
			m_bFirstAttacked = false;
		}
			
		AddAttackedObject(mapDragon);		
		skeletonAnimation.BlinkColor(1f);
	}

	/// <summary>
	/// Counts battle time except while waiting. The limit is kill_time, or a fixed 5 s in tutorial
	/// 10040, minus KillTimePenalty; with kill_time 20 and three attackers, the battle ends after
	/// 10 s. On expiry, coin is paid first. Then a monster without a reward key disappears, and one
	/// with a key dies and leaves its items.
	/// </summary>
	private IEnumerator CheckBattleKillTime()
	{
		float fTime = 0f;
		while (true)
		{
			if (MapMonster.MONSTER_STATE.MONSTER_BATTLE == MONSTERSTATE &&
				MapMonster.MONSTER_BATTLE_STATE.MONSTER_BATTLE_WAIT != MONSTERBATTLESTATE)
			{
				fTime += Time.deltaTime;
				// 100044 튜토리얼에서 몬스터는 5초만 체크 2016-12-29
				float monsterTime = CfgMonster.kill_time;
				if (TutorialManager.TutorialNo == 10040) {
					monsterTime = 5f;
				}
				if (fTime >= monsterTime - KillTimePenalty)
				{
					GetRewardGold();
					// GetRewardItem이 없는 경우					
					if (string.IsNullOrEmpty(MonsterInfo.rKey))
					{
						MonsterDisappearState();
					}					
					else
					{
						MonsterDieState();
					}
					if (m_ieCheckKillTime != null)
						m_ieCheckKillTime = null;
					yield break;
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Makes the item button clickable and starts the drop timer, which removes the monster if its
	/// items are not collected in time. Targets, attackers and destination are cleared.
	/// </summary>
	public void MonsterDieState()
	{
		MONSTERSTATE = MONSTER_STATE.MONSTER_BATTLE;
		MONSTERBATTLESTATE = MONSTER_BATTLE_STATE.MONSTER_BATTLE_DIE;
		ChangeMapUIItemClickState(true);
		if (m_ieCheckDropItemTime != null)
		{
			StopCoroutine(m_ieCheckDropItemTime);
			m_ieCheckDropItemTime = null;
		}
		m_ieCheckDropItemTime = CheckDropItemTime();
		StartCoroutine(m_ieCheckDropItemTime);

		RemoveAllTargetedObject();
		RemoveAllAttackedObject();
		ClearDestination();
	}

	public void ClickDieMonsterWithItem()
	{
		SoundManager.Play(ESoundEffect.BATTLE_GET_ITEM, 0f, false);
		GetRewardItem();
	}

	/// <summary>
	/// The deadline is the MonsterRDTime setting plus WebManager.ServerTime read when the coroutine
	/// starts, both in ServerTime's units. Removal happens only while the monster is still in DIE.
	/// After a collect has moved it on, the loop keeps waiting until StopAllCoroutines in
	/// PlaySmokeEnd or InitBattleData ends it.
	/// </summary>
	public IEnumerator CheckDropItemTime()
	{		
		var iMonsterRDTime = CfgSettingValue.GetInt32("MonsterRDTime") + WebManager.ServerTime;
		while (true)
		{
			if (MONSTER_STATE.MONSTER_BATTLE == MONSTERSTATE &&
				MONSTER_BATTLE_STATE.MONSTER_BATTLE_DIE == MONSTERBATTLESTATE &&
				WebManager.ServerTime >= iMonsterRDTime)
			{
				HideItems();
				MonsterDisappearState();
				if (m_ieCheckDropItemTime != null)
					m_ieCheckDropItemTime = null;
				yield break;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Order matters. Attackers send the monster back to ATTACK, but if no dragon targets it any
	/// more, InitMonsterState runs afterwards and returns it to roaming even while attackers
	/// remain.
	/// </summary>
	private void BattleWaitState()
	{		
		if (null != m_ltAttackedObject && 0 < m_ltAttackedObject.Count)
        {
            MONSTERSTATE = MONSTER_STATE.MONSTER_BATTLE;
            MONSTERBATTLESTATE = MONSTER_BATTLE_STATE.MONSTER_BATTLE_ATTACK;
        }
			
		if (null == m_ltTargetedObject || 0 == m_ltTargetedObject.Count)
			InitMonsterState();
	}
	
	/// <summary>
	/// Pays only the first reward whose type parses to M and whose number is the Coin money type,
	/// then stops. Enum.Parse throws for a type string that is not an ERewardType name.
	/// </summary>
	private void GetRewardGold()
	{
		foreach (var rData in MonsterInfo.reward)
		{
			ERewardType RewardType = (ERewardType)System.Enum.Parse(typeof(ERewardType), rData.type);
			if (ERewardType.M != RewardType)
				continue;

			EMoneyType MoneyType = (EMoneyType)rData.no;
			if (EMoneyType.Coin != MoneyType)
				continue;
			
			SingletoneObject<UserManager>.Instance.IncreaseBankCoin(rData.cnt);
			CoinEffect(rData.no);			
			return;
		}
	}

	/// <summary>
	/// Builds the coin sprite child once and reuses it. It rises 2 units and turns 360 degrees
	/// around y over 0.4 s, and it hides itself when the position tween finishes. Its position is
	/// reset to the tween's start before the camera check, so the sound test uses the monster's own
	/// position.
	/// </summary>
	private void CoinEffect(int iCoinIndex = 12)
	{
		if (null == tweenPositon && null == tweenRotation)
		{
			var goEffect = new GameObject("Coin_Effect") { layer = LayerMask.NameToLayer("MAP_MONSTER") };
			UIHelper.SetParent(goEffect, this.gameObject);
			goEffect.transform.localScale = Vector3.one * 0.6f;
			var spriteEffect = goEffect.AddComponent<SpriteRenderer>();
			spriteEffect.sprite = GameHelper.GetItemSprite(iCoinIndex);
			spriteEffect.sortingLayerName = Define.MAP.SORTING_LAYER_MAPUI;
			tweenPositon = goEffect.AddComponent<uTweenPosition>();
			tweenPositon.duration = 0.4f;
			tweenPositon.stay = TILE_CENTER_DISTANCE;
			tweenPositon.easeType = EaseType.easeOutSine;
			tweenPositon.from = new Vector3(0, 0, 0);
			tweenPositon.to = new Vector3(0, 2, 0);
			tweenRotation = goEffect.AddComponent<uTweenRotation>();
			tweenRotation.duration = 0.4f;
			tweenRotation.stay = TILE_CENTER_DISTANCE;
			tweenRotation.easeType = EaseType.easeOutSine;
			tweenRotation.from = Vector3.zero;
			tweenRotation.to = new Vector3(0, 360, 0);			
		}
		
		tweenPositon.gameObject.SetActive(true);
		tweenPositon.AddFinishedEvent(() =>
		{
			tweenPositon.gameObject.SetActive(false);
		});
		tweenPositon.enabled = true;
		tweenRotation.enabled = true;
		tweenPositon.transform.localPosition = Vector3.zero;
		tweenPositon.transform.localPosition += tweenPositon.from;

        // 카메라 Area를 벗어나면 사운드 제거
        Vector2 areaX = new Vector2(SingletoneObject<MapManager>.Instance.mapCamera.transform.position.x - MapCamera.cameraSize.x, SingletoneObject<MapManager>.Instance.mapCamera.transform.position.x + MapCamera.cameraSize.x);
        Vector2 areaY = new Vector2(SingletoneObject<MapManager>.Instance.mapCamera.transform.position.y - MapCamera.cameraSize.y, SingletoneObject<MapManager>.Instance.mapCamera.transform.position.y + MapCamera.cameraSize.y);
        if(areaX.x < tweenPositon.transform.position.x && tweenPositon.transform.position.x < areaX.y && areaY.x < tweenPositon.transform.position.y && tweenPositon.transform.position.y < areaY.y)
        {
            SoundManager.Play(ESoundEffect.COMMUNITY_PROFIT, 0f, false);
        }
    }

    /// <summary>
    /// The tap position is read once, before any popup, and is passed with every item granted. For
    /// an ad item, the popup offers two outcomes: the first grants 2 of the item and reports the ad
    /// flag, the second grants the normal count and reports 0. Every path removes the item from the
    /// UI, reports the reward to MonsterController and starts disappearance.
    /// </summary>
    private void GetRewardItem()
	{
        Vector3 TouchPos = UIHelper.GetTouchMapPosToUIPos();
        foreach (var rData in MonsterInfo.reward)
		{
			ERewardType RewardType = (ERewardType)System.Enum.Parse(typeof(ERewardType), rData.type);
			if (ERewardType.I != RewardType)
				continue;

            if(rData.is_ad == 1)
            {
                SingletoneObject<UIManager>.Instance.Show<AdRewardAskPopup>().SetInfo(() =>
                {
                    SingletoneObject<UserManager>.Instance.AddItem(rData.no, 2, true, TouchPos);
                    RemoveMapUIItem(rData.no);
                    SingletoneObject<MonsterController>.Instance.ReqGetBattleReward(MonsterInfo.mNo, MonsterInfo.rKey, rData.is_ad);
                    MonsterDisappearState();
                },
                () =>
                {
                    SingletoneObject<UserManager>.Instance.AddItem(rData.no, rData.cnt, true, TouchPos);
                    RemoveMapUIItem(rData.no);
                    SingletoneObject<MonsterController>.Instance.ReqGetBattleReward(MonsterInfo.mNo, MonsterInfo.rKey, 0);
                    MonsterDisappearState();
                });
            }
            else
            {
                SingletoneObject<UserManager>.Instance.AddItem(rData.no, rData.cnt, true, TouchPos);
                RemoveMapUIItem(rData.no);
                SingletoneObject<MonsterController>.Instance.ReqGetBattleReward(MonsterInfo.mNo, MonsterInfo.rKey, 0);
                MonsterDisappearState();
            }
		}
	}
	/// <summary>
	/// An item keeps its ad flag only if isDoAd is set and DoShowRewardAd returns true. The cleared
	/// flag is written into the reward data, so GetRewardItem later sees the same value.
	/// </summary>
	private void CreateRewardItem()
	{
		foreach (var rData in MonsterInfo.reward)
		{
			ERewardType RewardType = (ERewardType)System.Enum.Parse(typeof(ERewardType), rData.type);
			if (ERewardType.I != RewardType)
				continue;

            if(UserManager.USER.isDoAd)
            {
                if(false == SingletoneObject<ADMobManager>.Instance.DoShowRewardAd())
                {                    
                    rData.is_ad = 0;
                }
            }
            else
            {
                rData.is_ad = 0;
            }
			

			AddMapUIItem(rData.no, rData.is_ad);
		}
	}

	public void AddMapUIItem(int iNo,int is_ad)
	{
		var mapUIItem = SingletoneObject<UIManager>.Instance.ShowMapUI<MapUIItemList>(this, false, false);
		if (null != mapUIItem)
		{
			mapUIItem.AddItem(iNo, is_ad);
		}
	}
	/// <summary>
	/// true makes the item button clickable at full alpha. false makes it unclickable and draws the
	/// button and item images at 0.7 alpha. Nothing happens when this monster has no item list UI.
	/// </summary>
	public void ChangeMapUIItemClickState(bool PossibleState = true)
	{
		var mapUIItem = SingletoneObject<UIManager>.Instance.GetMapUI<MapUIItemList>(this);
		if (null != mapUIItem)
		{
			if (PossibleState)
            {
				mapUIItem.btItem.interactable = true;

				Image imgPanel = mapUIItem.btItem.GetComponent<Image>();
				if (imgPanel != null)
				{
					imgPanel.color = new Color(1, 1, 1, 1);
				}

				//해당 image 색상
				foreach (var data in mapUIItem.imgItems)
				{
					if (data != null)
					{
						data.color = new Color(1, 1, 1, 1);
					}
				}
			}
            else
            {
				mapUIItem.btItem.interactable = false;

				Image imgPanel = mapUIItem.btItem.GetComponent<Image>();
				if (imgPanel != null)
				{
					imgPanel.color = new Color(1, 1, 1, 0.7f);
				}

				//해당 image 색상
				foreach (var data in mapUIItem.imgItems)
				{
					if (data != null)
					{
						data.color = new Color(1, 1, 1, 0.7f);
					}
				}
			}

			return;
		}
	}
	public void RemoveMapUIItem(Product product)
	{
		RemoveMapUIItem(product.pNo);
	}
	/// <summary>
	/// Any open AdRewardAskPopup is hidden first, so an ad prompt does not outlive its item.
	/// </summary>
	public void RemoveMapUIItem(int iNo)
	{
		var MapUIItemView = GetMapUI<MapUIItemList>();
		if (null != MapUIItemView)
		{
			if(SingletoneObject<UIManager>.Instance.GetUI<AdRewardAskPopup>())
				SingletoneObject<UIManager>.Instance.Hide<AdRewardAskPopup>();
			
			MapUIItemView.RemoveItem(iNo);
		}
	}
	/// <summary>
	/// Removes the UI entry of every item reward but keeps the rewards, so CreateRewardItem can
	/// show them again.
	/// </summary>
	private void HideItems()
	{
		foreach (var rData in MonsterInfo.reward)
		{
			ERewardType RewardType = (ERewardType)System.Enum.Parse(typeof(ERewardType), rData.type);
			if (ERewardType.I != RewardType)
				continue;

			RemoveMapUIItem(rData.no);
		}
	}

    public override void ActivateEditModeEvent()
    {
		base.ActivateEditModeEvent();
    }
    public override void DeactivateEditModeEvent()
    {
		base.DeactivateEditModeEvent();
    }

    /// <summary>
    /// Besides the base reset, drops all dragon references so a pooled monster starts without old
    /// attackers or targets.
    /// </summary>
    public override void Init()
    {
		base.Init();

		RemoveAllTargetedObject();
		RemoveAllAttackedObject();
	}
}
