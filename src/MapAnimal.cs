/*
 * Drives one animal on the map: it holds a top-level state with per-category sub-states and
 * timers, plays Spine clips chosen by facing, and moves the object along a tile path, a point path
 * or toward one target position. SetAnimal is the entry point. It stores the data, sets layers and
 * the object name, then calls InitData to reset state, clear paths and place the animal near a
 * random building, and then SetResource to load the Spine asset and skin. Each move method steps
 * the position by Time.deltaTime * moveSpeed, turns the sprite, refreshes render order and sets
 * m_bDestinationArrivalState on arrival. Target picking asks the AnimalController and
 * DragonController singletons for nearby objects.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;
using UnityCustomDebug;

public class MapAnimal : MapMoveObject
{
    /// <summary>
    /// Limit values that pair by name with the accumulated m_f...Time fields declared further down.
    /// </summary>
    protected float m_fLandLimitDistance		= 1.0f;
	protected float m_fLandLimitTime			= 4.0f;
	protected float m_fIdle1LimitTime			= 2.0f;
	protected float m_fIdle2LimitTime			= 2.0f;
    protected float m_fWalkLimitTime			= 2.0f;
	protected float m_fRunLimitTime				= 2.0f;
	protected float m_fNormalLimitTime			= 1.0f;
	protected float m_fJumpLimitTime			= 1.0f;
	protected float m_fEscapeLimitTime			= 2.0f;
	protected float m_fFollowLimitTime			= 1.0f;

	/// <summary>
	/// TargetFollowPosition multiplies this by Define.MAP.TILE_TO_TILE_DISTNACE, so the default 1
	/// searches within one tile spacing.
	/// </summary>
	protected int m_iWeightTargetRadius			= 1;			//랜덤 타겟을 찾기 위해 선택하게 되는 가중치 반경
	/// <summary>
	/// Compared against Vector3.Angle, which lies between 0 and 180 degrees. At 120, targets up to
	/// 120 degrees off the Velocity direction pass, and any value of 180 or more lets every target
	/// pass.
	/// </summary>
	public float m_fMaxFOV						= 120.0f;
    
    /// <summary>
    /// InitData sets this from CfgAnimal.size_rate, or to 0 when the animal has no config.
    /// </summary>
    protected float m_fMultipleScale			= 1.0f;				//크고 작게 길때 곱해지는 비율
	private EDirection m_eDirection;
	private Vector2 m_velocity;

	/// <summary>
	/// The goal for ObjectMoveInStorage. SetWanderTarget writes it, and InitData resets it to
	/// Vector3.zero.
	/// </summary>
	protected Vector3 m_vecMoveTargetPos = Vector3.zero;
	protected bool m_bMoveTileState = true;

	public enum ANIMALSTATE
	{
		ANIMAL_IDLE			= 0,
		ANIMAL_MOVE			,
		ANIMAL_FLY			,
		ANIMAL_SEPARATION   ,//분리 상태
		ANIMAL_STORAGE		,


		ANIMAL_NON			,
		ANIMAL_STATE_CANCLE	,
        ANIMAL_END			,
	}

	public ANIMALSTATE m_eAnimalState				= ANIMALSTATE.ANIMAL_IDLE;



	public enum ANIMALIDLESTATE
	{
		ANIMAL_IDLE_1		= 0,
		ANIMAL_IDLE_2		,
		ANIMAL_IDLE_END		,		//END결과 같은 기능을 한다.
	}

	public ANIMALIDLESTATE m_eAnimalIdleState		= ANIMALIDLESTATE.ANIMAL_IDLE_1;



	public enum ANIMALMOVESTATE
	{
		ANIMAL_MOVE_NORMAL	= 0,
		ANIMAL_MOVE_WALK	,
		ANIMAL_MOVE_RUN		,
		ANIMAL_MOVE_JUMP	,
		ANIMAL_MOVE_FOLLOW	,
		ANIMAL_MOVE_ESCAPE	,
		ANIMAL_MOVE_END		,		//END결과 같은 기능을 한다.
    }

	public ANIMALMOVESTATE m_eAnimalMoveState		= ANIMALMOVESTATE.ANIMAL_MOVE_WALK;



	public enum ANIMALFLYSTATE
	{
		ANIMAL_FLY_TAKE_OFF	= 0,
		ANIMAL_FLY_LOOP		,
		ANIMAL_FLY_LAND		,
		ANIMAL_FLY_END		,		//END결과 같은 기능을 한다.
	}

	public ANIMALFLYSTATE m_eAnimalFlyState			= ANIMALFLYSTATE.ANIMAL_FLY_TAKE_OFF;


	public enum ANIMALSTORAGESTATE
	{
		ANIMAL_STORAGE_IDLE	= 0,
		ANIMAL_STORAGE_WALK	,
		ANIMAL_STORAGE_END	,
	}

	public ANIMALSTORAGESTATE m_eAnimalStorageState	= ANIMALSTORAGESTATE.ANIMAL_STORAGE_IDLE;

	/// <summary>
	/// Per-state accumulators. InitData and InitTimeOverData reset all of them except m_fLandTime,
	/// m_fNormalTime and m_fJumpTime.
	/// </summary>
	protected float m_fLandTime			= 0.0f;
	protected float m_fIdle1Time		= 0.0f;
	protected float m_fIdle2Time		= 0.0f;
	protected float m_fWalkTime			= 0.0f;
	protected float m_fRunTime			= 0.0f;
	protected float m_fNormalTime		= 0.0f;
	protected float m_fJumpTime			= 0.0f;
	protected float m_fEscapeTime		= 0.0f;
	protected float m_fFollowTime		= 0.0f;

    public AnimalInfo AnimalInfo { get; set; }

    /// <summary>
    /// IsInFOV uses this as the forward direction when it measures the angle to a candidate.
    /// </summary>
    public Vector2 Velocity
    {
        get { return m_velocity; }
        set
        {
            m_velocity = value;
        }
    }
    public override void OnUpdate()
	{
		base.OnUpdate();
	}

    public override void RefreshRenderOrder()
    {
        base.RefreshRenderOrder();       
    }

    /// <summary>
    /// 동물 행동 함수
    /// </summary>

    protected bool GetMovePath(int iCount = 1) 
    {
		List<MapTile> tilePath = MakePathMoveTile(iCount);

		if (tilePath == null || tilePath.Count == 0)
		{
			return false;
		}

        // Empties the old list object before the reference is replaced, so any other holder of
        // that list sees it empty.
        movePath.Clear();
        movePath							= tilePath;
		return true;
	}

	/// <summary>
	/// Measures distance before stepping, so arrival is detected on a call where the object already
	/// started within 0.1 of the target. Arrival resets Speed, raises the arrival flag and plays a
	/// looping idle.
	/// </summary>
	protected void ObjectMoveInStorage()
	{
		float distance						= Vector2.Distance ( m_vecMoveTargetPos, this.transform.position );
		
		this.transform.position				= Vector3.MoveTowards ( this.transform.position,		m_vecMoveTargetPos,								(Time.deltaTime * moveSpeed) );
		
		// 동물 이미지 방향 조정
		ObjectDirection						( (m_vecMoveTargetPos - this.transform.position ), null );
        
		RefreshRenderOrder					( );

		if ( distance <= 0.1f)
		{
			Speed							= initSpeedRatio;
			m_bDestinationArrivalState		= true;

			PlayIdle						( true );
		}
	}

    //  타임 오버된 데이터 초기화 
    protected virtual void InitTimeOverData						()
	{
		m_fIdle1Time				= 0.0f;
		m_fIdle2Time				= 0.0f;
		m_fWalkTime					= 0.0f;
		m_fRunTime					= 0.0f;
		m_fEscapeTime				= 0.0f;
		m_fFollowTime				= 0.0f;

		Speed = initSpeedRatio;
		m_bDestinationArrivalState	= false;
	}

	/// <summary>
	/// Empty hook that subclasses override for the storage state.
	/// </summary>
	protected virtual void InitTimeOverDataInStorageState		()
	{
	}
	
	/// <summary>
	/// Always plays the looping front fly clip, whatever the facing, at the GameManager's animation
	/// quality rate.
	/// </summary>
	public void PlayFly				( )
	{
		skeletonAnimation.timeScale = SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality;

		string strAnimal			= "fly_f";

		skeletonAnimation.PlayAnimation( strAnimal, true );
	}
	
	/// <summary>
	/// Front clips play for BOTTOM and LEFT. Any other direction uses the back clip only when
	/// m_bUseBackAnimationState is set, so a non-bottom, non-left facing with the flag off still
	/// gets "idle_f".
	/// </summary>
	protected void PlayIdle		( bool bLoopState = true )
	{
		skeletonAnimation.timeScale		= SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality;

		string strAnimal					= Direction == EDirection.BOTTOM || Direction == EDirection.LEFT	? "idle_f"
											: m_bUseBackAnimationState ? "idle_b" : "idle_f";

		skeletonAnimation.PlayAnimation	( strAnimal, bLoopState );
	}
	
	/// <summary>
	/// Plays the same clip as PlayFly, but the caller chooses whether it loops.
	/// </summary>
	protected void PlayIdleFly		( bool bLoopState = true )
	{
		skeletonAnimation.timeScale		= SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality;

		string strAnimal					= "fly_f";

		skeletonAnimation.PlayAnimation	( strAnimal, bLoopState );
	}
	
	/// <summary>
	/// Picks the walk clip with the same front/back rule as PlayIdle.
	/// </summary>
	protected void PlayWalk			( bool bLoopState = true )
	{
        skeletonAnimation.timeScale = SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality;

		string strAnimal				= Direction == EDirection.BOTTOM || Direction == EDirection.LEFT	? "walk_f"
										: m_bUseBackAnimationState ? "walk_b" : "walk_f";

        skeletonAnimation.PlayAnimation	( strAnimal, bLoopState );
	}
	
	/// <summary>
	/// Reuses the walk clip at 1.3 times the quality rate so that running looks faster.
	/// </summary>
	protected void PlayRun			( bool bLoopState = true )
	{
        skeletonAnimation.timeScale = SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality * 1.3f;

		string strAnimal				= Direction == EDirection.BOTTOM || Direction == EDirection.LEFT	? "walk_f"
										: m_bUseBackAnimationState ? "walk_b" : "walk_f";


		skeletonAnimation.PlayAnimation	( strAnimal, bLoopState );
	}

	/// <summary>
	/// Plays the walk clip at the plain quality rate; only the caller's state sets escape apart
	/// from walking.
	/// </summary>
	protected void PlayEscape			( bool bLoopState = true )
	{
        skeletonAnimation.timeScale = SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality;

		string strAnimal				= Direction == EDirection.BOTTOM || Direction == EDirection.LEFT	? "walk_f"
										: m_bUseBackAnimationState ? "walk_b" : "walk_f";


		skeletonAnimation.PlayAnimation	( strAnimal, bLoopState );
	}

	/// <summary>
	/// Walk clip at 1.2 times the quality rate.
	/// </summary>
	protected void PlayFollow			( bool bLoopState = true )
	{
        skeletonAnimation.timeScale = SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality * 1.2f;

		string strAnimal				= Direction == EDirection.BOTTOM || Direction == EDirection.LEFT	? "walk_f"
										: m_bUseBackAnimationState ? "walk_b" : "walk_f";


		skeletonAnimation.PlayAnimation	( strAnimal, bLoopState );
	}

	/// <summary>
	/// Does not loop by default. When the rig lacks the chosen jump clip, CheckAnimation fails and
	/// "special_f" plays instead.
	/// </summary>
	protected void PlayJump			( bool bLoopState = false )
	{
		skeletonAnimation.timeScale = SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality;

		string strAnimal				= string.Empty;
		if (Direction == EDirection.BOTTOM || Direction == EDirection.LEFT ) {
			strAnimal = "jump_f";
			if ( !skeletonAnimation.CheckAnimation( strAnimal )) strAnimal = "special_f";
		} else if(m_bUseBackAnimationState ) { 
			strAnimal = "jump_b";
			if ( !skeletonAnimation.CheckAnimation( strAnimal )) strAnimal = "special_f";
		} else { 
			strAnimal = "jump_f";
			if ( !skeletonAnimation.CheckAnimation( strAnimal )) strAnimal = "special_f";
		}

		skeletonAnimation.PlayAnimation	( strAnimal, bLoopState );
	}

	/// <summary>
	/// Both branches of the ternary yield "special_f", so facing has no effect here.
	/// </summary>
	protected void PlayNormal				( bool bLoopState = true )
	{
		skeletonAnimation.timeScale = SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality;

		string strAnimal					= Direction == EDirection.BOTTOM || Direction == EDirection.LEFT	? "special_f"
											: "special_f";

		skeletonAnimation.PlayAnimation	( strAnimal, bLoopState );
	}

	/// <summary>
	/// Runs the base step first, then follows movePath from its head. It does nothing when the path
	/// is null or empty.
	/// </summary>
	protected override void ObjectMoveTile()
	{
		base.ObjectMoveTile();

		if ( movePath == null || movePath.Count == 0 )
		{
			return;
		}

        MoveTile				= movePath[0];
		
		//갈수없는 타일이면 움직이지 않게 한다.
		if (MoveTile.IsMovable == false)
		{
			// Drops a blocked tile without moving, so the next call tries the following tile.
			movePath.RemoveAt( 0 );
			return;
		}

        //거리가 0.1f 로 타일에 정밀하게 가는 것이 어려우므로, 0.5f를 기준으로 타일을 재갱신한다.
        Vector3 stdTileTargetPos					= new Vector3( (MoveTile.transform.position).x,							(MoveTile.transform.position).y		+ 0.41f,		this.transform.position.z );

        // Both the target and the standard-tile centre are lifted by 0.41 on y so that they line
        // up with the target point. The current z is kept, so the step never changes depth.
        Vector3 stdTileCenterPos					= new Vector3( ( StandardTile.transform.position ).x,					( StandardTile.transform.position ).y + 0.41f,				this.transform.position.z );


		// Both distances are taken before the step below, and distanceNeighborTile uses
		// StandardTile as it stands before RefreshStandardTile runs.
		float distanceTile							= Vector2.Distance( stdTileTargetPos,									this.transform.position );
		float distanceNeighborTile					= Vector2.Distance( stdTileCenterPos,									this.transform.position );

        this.transform.position				= Vector3.MoveTowards( this.transform.position,			stdTileTargetPos,			( Time.deltaTime * moveSpeed ) );

		// 동물 이미지 방향 조정
		ObjectDirection( ( stdTileTargetPos - this.transform.position ),	null );


		RefreshRenderOrder( );


		// Within 0.5 of the target tile the standard tile advances to it. The path head is removed
		// only once the object is also within TILE_CENTER_DISTANCE of the standard tile centre.
		if ( distanceTile <= 0.5f )
		{
			RefreshStandardTile( MoveTile );

			if ( distanceNeighborTile < TILE_CENTER_DISTANCE )
			{
				if ( movePath.Count > 0 )
				{
					movePath.RemoveAt( 0 );
				}

				// 타일의 마지막 위치이다.
				if ( movePath.Count == 0 )
				{
					Speed							= initSpeedRatio;
					m_bDestinationArrivalState		= true;
				}
			}
		}

	}

	/// <summary>
	/// Follows movePointPath point by point with a tighter 0.1 arrival radius than the tile path.
	/// Unlike ObjectMoveTile, it leaves Speed unchanged when it finishes.
	/// </summary>
	protected override void ObjectMovePoint()
	{
		if ( movePointPath == null || movePointPath.Count == 0 )
		{
			return;
		}

		float distance				    = Vector2.Distance( movePointPath[ 0 ],		this.transform.position );

        this.transform.position			= Vector3.MoveTowards( this.transform.position, movePointPath[ 0 ], ( Time.deltaTime * moveSpeed ) );

		// 동물 이미지 방향 조정
		ObjectDirection( ( movePointPath[ 0 ] - this.transform.position ), null );

		RefreshRenderOrder( );


		if ( distance <= 0.1f )
		{
			RefreshStandardTile( movePointPath[ 0 ] );

			if ( movePointPath.Count > 0 )
			{
				movePointPath.RemoveAt( 0 );
			}

			if ( movePointPath.Count == 0 )
			{
				m_bDestinationArrivalState	= true;
			}
		}
	}

	/// <summary>
	/// The Vector2 Velocity widens to a Vector3 with z = 0 for the angle test.
	/// </summary>
	protected bool IsInFOV( Vector3 vec )
	{
		if ( Vector3.Angle( Velocity, vec - transform.position ) > m_fMaxFOV )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Animals are tried first; dragons are searched only when no animal is left after the optional
	/// FOV filter. The shuffled index list's first entry picks a random survivor, and Vector3.zero
	/// comes back when nothing qualifies.
	/// </summary>
	protected Vector3 TargetFollowPosition( bool bIsInFOVState = false )
	{
		List<MapAnimal > neighbors	= SingletoneObject<AnimalController>.Instance.GetNeighbors( this, Define.MAP.TILE_TO_TILE_DISTNACE * m_iWeightTargetRadius );

		if ( neighbors != null && neighbors.Count > 0 )
		{
			if( bIsInFOVState )
			{
				neighbors.RemoveAll( item => !IsInFOV( item.transform.position ) );
			}

			if ( neighbors.Count > 0 )
			{
				List<int> iList			= CommonHelper.RandomShuffle( 0, neighbors.Count );

				return neighbors[ iList[ 0 ] ].transform.position;
			}
		}

		List<MapObject> dragons		= SingletoneObject<DragonController>.Instance.GetNeighbors( this, Define.MAP.TILE_TO_TILE_DISTNACE * m_iWeightTargetRadius );

		if ( dragons != null && dragons.Count > 0 )
		{
			if( bIsInFOVState )
			{
				dragons.RemoveAll( item => !IsInFOV( item.transform.position ) );
			}

			if ( dragons.Count > 0 )
			{
				List<int> iList			= CommonHelper.RandomShuffle( 0, dragons.Count );

				return dragons[ iList[ 0 ] ].transform.position;
			}
		}
		return Vector3.zero;
	}

	protected bool CheckNeighborAnimal()
	{
		// The radius here is exactly one tile spacing and is not scaled by m_iWeightTargetRadius.
		List<MapAnimal > neighbors	= SingletoneObject<AnimalController>.Instance.GetNeighbors( this, Define.MAP.TILE_TO_TILE_DISTNACE );

		if ( neighbors != null && neighbors.Count > 0 )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// The Vector2 becomes a Vector3 with z = 0. ObjectMoveInStorage checks arrival with
	/// Vector2.Distance, which ignores z, while MoveTowards still pulls z toward 0.
	/// </summary>
	public void SetWanderTarget( Vector2 vecWander )
	{
		m_vecMoveTargetPos		= vecWander;
	}

	public override void ObjectInBuildingTile()
	{
		base.ObjectInBuildingTile();
	}

	public override void ObjectOutBuildingTile()
	{
		base.ObjectOutBuildingTile();
	}

	/// <summary>
	/// Without AnimalInfo, the spine asset is looked up by the fixed group 700 and no skin is
	/// applied. With data, group_no picks the asset and no, as a string, names the skin.
	/// </summary>
	public override void SetResource()
    {
		SkeletonDataAsset spineAssetAnimal = null;

		if (AnimalInfo == null)
		{
			//임시 값 설정 (값이 없으면 만들어 지지 않아서.)
			spineAssetAnimal = GameHelper.GetAnimalSpine(700);
		}
		else
		{
			spineAssetAnimal = GameHelper.GetAnimalSpine(AnimalInfo.group_no);
		}

        if (spineAssetAnimal != null)
        {
			skeletonAnimation.skeletonDataAsset = spineAssetAnimal;
			skeletonAnimation.Initialize(true);
			if (AnimalInfo != null) skeletonAnimation.SetSkin(AnimalInfo.no.ToString());

            skeletonAnimation.clearStateOnDisable = false;
            // The component is disabled after it is initialised, so the manual Update and
            // LateUpdate below are what draw the first pose.
            skeletonAnimation.enabled = false;
			
        }

        // forced to draw single frame for first draw
        skeletonAnimation.Update();
        skeletonAnimation.LateUpdate();

		// The base setup runs after the skeleton is prepared.
		base.SetResource();

    }

	/// <summary>
	/// A null animalInfo is logged and returns at once, leaving AnimalInfo null and the object
	/// otherwise untouched.
	/// </summary>
	public virtual void SetAnimal( AnimalInfo animalInfo )
	{
		AnimalInfo				= animalInfo;

		if ( AnimalInfo == null )
		{
			HDebug.SLogError( "AnimalInfo 값이 null 이다." );
			return;
		}

		this.gameObject.SetActive( true );

		GameObject	skeletonObject		= skeletonAnimation.gameObject;

		// The MAP_ANIMAL layer goes on the root, the collider object and the skeleton object
		// alike.
		int iLayer						= LayerMask.NameToLayer( "MAP_ANIMAL" );

		gameObject.layer				= iLayer;
		boxCollider.gameObject.layer	= iLayer;
		skeletonObject.layer			= iLayer;


		if ( AnimalInfo.CfgAnimal == null )
		{
			this.gameObject.name		= string.Format( "ANIMAL_0000" );
		}
		else
		{
			// For example, group 700 with number 3 yields the name "700_3".
			this.gameObject.name		= string.Format( "{0}_{1}", AnimalInfo.group_no, AnimalInfo.no );
		}

		// Must run before SetResource, and AnimalInfo has to be assigned first because InitData
		// reads AnimalInfo.CfgAnimal.
		InitData						();									// 초기 데이터 생성 부분

		SetResource						();									// 리소스 설정
	}

	/// <summary>
	/// Resets the six timers, every sub-state, both paths, the move target and the flags. It then
	/// asks BuildingController for a random building not blocked around it and force-moves the
	/// animal beside it.
	/// </summary>
	public virtual void InitData()
	{
		m_fIdle1Time							= 0.0f;
		m_fIdle2Time							= 0.0f;
		m_fWalkTime								= 0.0f;
		m_fRunTime								= 0.0f;
		m_fEscapeTime							= 0.0f;
		m_fFollowTime							= 0.0f;

        m_eAnimalState							= ANIMALSTATE.ANIMAL_IDLE;
		m_eAnimalIdleState						= ANIMALIDLESTATE.ANIMAL_IDLE_1;
		m_eAnimalMoveState						= ANIMALMOVESTATE.ANIMAL_MOVE_WALK;
		m_eAnimalFlyState						= ANIMALFLYSTATE.ANIMAL_FLY_TAKE_OFF; 
		m_eAnimalStorageState					= ANIMALSTORAGESTATE.ANIMAL_STORAGE_IDLE;

		m_fMultipleScale						= (AnimalInfo.CfgAnimal == null ? 0.0f : AnimalInfo.CfgAnimal.size_rate);

		movePath.Clear();
		movePointPath.Clear();
		m_vecMoveTargetPos						= Vector3.zero;

		m_bDestinationArrivalState				= false;
		m_bMoveTileState						= true;

		MapBuilding randomBuilding				= SingletoneObject<BuildingController>.Instance.PeekRandomBuildingNotBlockedAround( null );

		RandomForceMove							( randomBuilding );
	}

	/// <summary>
	/// MoveNearTile may receive null. When no tile comes back, an error is logged and the animal
	/// keeps its current position.
	/// </summary>
	void RandomForceMove( MapBuilding mapBuilding = null )
	{
		MapTile resultTile							= MoveNearTile( mapBuilding );

        if (resultTile != null)
        {
			ForceMove(resultTile);
		}
		else
        {
			HDebug.LogError("더이상 배치할 곳이 없습니다.");
		}

	}

	/// <summary>
	/// The base sound plays first, then the animal tap effect.
	/// </summary>
	public override void PlayEffectSound()
	{
		base.PlayEffectSound();

		SoundManager.Play( ESoundEffect.ANIMAL_TAP );
	}
}
