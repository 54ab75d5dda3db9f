/*
 * Drives a ground animal on the map as a timed, randomly chosen state machine. Each frame OnUpdate
 * advances the timer of the active idle, move, storage or cancel sub-state, plays its animation
 * and steps along the current path. When a timer passes its limit, InitTimeOverData (or its
 * storage variant) rolls the next state and builds a path before committing to it. Run and follow
 * multiply Speed, so every movement timeout restores initSpeedRatio and clears
 * m_bDestinationArrivalState first. ShowUI interrupts idle and move states into the NORMAL move
 * pattern, which plays its animation in place until its own timer expires.
 */
using UnityEngine;

public class MapNormalEvenGroundAnimal : MapAnimal
{
    #region MonoBehaviour Method

    /// <summary>
    /// Only the timer of the active sub-state grows, so the timers of other states keep their old
    /// values until a timeout or ShowUI resets them.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();

        switch (m_eAnimalState)
        {

            case ANIMALSTATE.ANIMAL_IDLE:

                switch (m_eAnimalIdleState)
                {

                    case ANIMALIDLESTATE.ANIMAL_IDLE_1:

                        // Unlike the move cases there is no return after re-rolling, so PlayIdle
                        // still runs this frame even when InitTimeOverData has just chosen a
                        // different state.
                        m_fIdle1Time += Time.deltaTime;

                        if (m_fIdle1Time > m_fIdle1LimitTime)
                        {
                            m_fIdle1Time = 0f;

                            InitTimeOverData();
                        }
                
                        PlayIdle(true);

                        break;

                    case ANIMALIDLESTATE.ANIMAL_IDLE_2:

                        m_fIdle2Time += Time.deltaTime;

                        if (m_fIdle2Time > m_fIdle2LimitTime)
                        {
                            m_fIdle2Time = 0f;

                            InitTimeOverData();
                        }
                        
                        PlayIdleFly(true);

                        break;

                }

                break;

            case ANIMALSTATE.ANIMAL_MOVE:

                switch (m_eAnimalMoveState)
                {

                    case ANIMALMOVESTATE.ANIMAL_MOVE_WALK:

                        // On timeout, Speed is restored and the arrival flag cleared before
                        // re-rolling, so the next path starts at base speed; returning skips one
                        // more movement step on the old path.
                        m_fWalkTime += Time.deltaTime;

                        if (m_fWalkTime > m_fWalkLimitTime)
                        {
                            m_fWalkTime = 0f;

                            Speed = initSpeedRatio;

                            m_bDestinationArrivalState = false;

                            InitTimeOverData();

                            return;
                        }

                        // Once the base movement sets the arrival flag, the animal stops moving
                        // and animating here and waits for the walk timer to run out.
                        if (!m_bDestinationArrivalState)
                        {
                            PlayWalk(true);

                            ObjectMoveTile();
                        }

                        break;

                    case ANIMALMOVESTATE.ANIMAL_MOVE_RUN:

                        m_fRunTime += Time.deltaTime;

                        if (m_fRunTime > m_fRunLimitTime)
                        {
                            m_fRunTime = 0f;

                            Speed = initSpeedRatio;

                            m_bDestinationArrivalState = false;

                            InitTimeOverData();

                            return;
                        }

                        if (!m_bDestinationArrivalState)
                        {
                            PlayRun(true);

                            ObjectMoveTile();
                        }

                        break;

                    case ANIMALMOVESTATE.ANIMAL_MOVE_NORMAL:

                        // NORMAL is entered only through ClickMoveNormalPattern; it plays its
                        // animation without following a path until m_fNormalLimitTime passes.
                        m_fNormalTime += Time.deltaTime;

                        if (m_fNormalTime > m_fNormalLimitTime)
                        {
                            m_fNormalTime = 0f;

                            InitTimeOverData();

                            return;
                        }

                        PlayNormal(true);

                        break;

                    case ANIMALMOVESTATE.ANIMAL_MOVE_FOLLOW:

                        m_fFollowTime += Time.deltaTime;

                        if (m_fFollowTime > m_fFollowLimitTime)
                        {
                            m_fFollowTime = 0f;

                            Speed = initSpeedRatio;

                            m_bDestinationArrivalState = false;

                            InitTimeOverData();

                            return;
                        }

                        if (!m_bDestinationArrivalState)
                        {
                            PlayFollow(true);

                            ObjectMoveTile();
                        }

                        break;

                }

                break;

            case ANIMALSTATE.ANIMAL_STORAGE:

                switch (m_eAnimalStorageState)
                {

                    case ANIMALSTORAGESTATE.ANIMAL_STORAGE_IDLE:

                        // The storage idle reuses m_fIdle1Time and m_fIdle1LimitTime from the map
                        // idle state.
                        m_fIdle1Time += Time.deltaTime;

                        if (m_fIdle1Time > m_fIdle1LimitTime)
                        {
                            m_fIdle1Time = 0f;

                            InitTimeOverDataInStorageState();

                            return;
                        }

                        PlayIdle(true);

                        break;

                    case ANIMALSTORAGESTATE.ANIMAL_STORAGE_WALK:

                        m_fWalkTime += Time.deltaTime;

                        if (m_fWalkTime > m_fWalkLimitTime)
                        {
                            m_fWalkTime = 0f;

                            Speed = initSpeedRatio;

                            m_bDestinationArrivalState = false;

                            InitTimeOverDataInStorageState();

                            return;
                        }

                        if (!m_bDestinationArrivalState)
                        {
                            PlayWalk(true);

                            // Storage walking moves toward m_vecMoveTargetPos as set by
                            // InitTimeOverDataInStorageState, not along an A* path.
                            ObjectMoveInStorage();
                        }

                        break;

                }

                break;

            case ANIMALSTATE.ANIMAL_STATE_CANCLE:

                // 01-14 인근타일이 옮겨진 건물의 타일이 아닌 경우
                if (StandardTile.TargetBuilding == null)
                {
                    // While the standard tile still belongs to a building, nothing happens in this
                    // state; once it does not, a normal map state is rolled.
                    InitTimeOverData();
                }          
                break;

        }
    }

    #endregion

    #region Private Method

    /// <summary>
    /// Rolls 0-99: 0-33 idle, 34-66 walk or run, 67-99 follow. If no neighbouring tile is movable
    /// the roll is 0-33, so idle is always chosen. Each failed path attempt calls this method again
    /// to roll from scratch. Example: roll 50 picks move, a second roll of 70 picks run, Speed is
    /// tripled and GetMovePath(3) is tried.
    /// </summary>
    protected override void InitTimeOverData()
    {
        base.InitTimeOverData();

        int _randomMove = 0;

        if (this.IsMovableNearTile())
        {
            _randomMove = Random.Range(0, 100);
        }
        else
        {
            _randomMove = Random.Range(0, 34);
        }


        if (_randomMove >= 0 && _randomMove < 34) // 34%
        {
            m_eAnimalState = ANIMALSTATE.ANIMAL_IDLE;

            _randomMove = Random.Range(0, 100);

            // Second roll: 0-65 gives idle 1, 66-99 gives idle 2.
            if (_randomMove < 66)
                m_eAnimalIdleState = ANIMALIDLESTATE.ANIMAL_IDLE_1;
            else
                m_eAnimalIdleState = ANIMALIDLESTATE.ANIMAL_IDLE_2;
        }
        else if (_randomMove >= 34 && _randomMove < 67) // 33%
        {
            m_eAnimalState = ANIMALSTATE.ANIMAL_MOVE;

            _randomMove = Random.Range(0, 100);

            if (_randomMove < 66)
            {
                m_eAnimalMoveState = ANIMALMOVESTATE.ANIMAL_MOVE_WALK;

                // The walk state is already set here, but the recursive retry overwrites it with
                // whatever the new roll chooses.
                if(GetMovePath(1) == false)
                {
                    InitTimeOverData();
                    return;
                }
            }
            else
            {
                m_eAnimalMoveState = ANIMALMOVESTATE.ANIMAL_MOVE_RUN;

                Speed *= 3;

                if (GetMovePath(3) == false)
                {
                    // Speed was tripled before the path request, so it is restored before retrying
                    // to keep the multiplier from stacking on the next roll.
                    Speed = initSpeedRatio;
                    InitTimeOverData();
                    return;
                }
            }
        }
        else // 33%
        {
            m_vecMoveTargetPos = TargetFollowPosition(true);

            // Vector3.zero is treated as no follow target, and a target on the animal's own tile
            // leaves nothing to walk to; both cases re-roll.
            if (m_vecMoveTargetPos == Vector3.zero || StandardTile == MapManager.Instance.GetTilePos(m_vecMoveTargetPos))
            {
                InitTimeOverData();
                return;
            }
                
            // A* fills movePath by reference, running from the current tile to the target's tile.
            AStar.Instance.StarStart(StandardTile, MapManager.Instance.GetTilePos(m_vecMoveTargetPos), ref movePath);
            
			if (movePath.Count == 0 || movePath == null) 
			{
				InitTimeOverData ();
				return;
			}

            // State and doubled Speed are committed only after a usable path exists; the follow
            // timeout in OnUpdate restores Speed.
            Speed *= 2;

            m_eAnimalState = ANIMALSTATE.ANIMAL_MOVE;
            m_eAnimalMoveState = ANIMALMOVESTATE.ANIMAL_MOVE_FOLLOW;
        }
    }
    /// <summary>
    /// A 50/50 roll between idle in storage and walking to a point from AnimalStorageArea; unlike
    /// the map version it needs no path and never re-rolls.
    /// </summary>
    protected override void InitTimeOverDataInStorageState()
    {
        base.InitTimeOverDataInStorageState();
        
        int _randomMove = 0;

        _randomMove = Random.Range(0, 100);

        if (_randomMove >= 0 && _randomMove < 50) // 50%
        {
            m_eAnimalState = ANIMALSTATE.ANIMAL_STORAGE;

            m_eAnimalStorageState = ANIMALSTORAGESTATE.ANIMAL_STORAGE_IDLE;
        }
        else
        {
            m_vecMoveTargetPos = BuildingController.Instance.mapAnimalCenter.AnimalStorageArea();

            m_eAnimalState = ANIMALSTATE.ANIMAL_STORAGE;
            m_eAnimalStorageState = ANIMALSTORAGESTATE.ANIMAL_STORAGE_WALK;
        }
    }

    protected override void ObjectMoveTile()
    {
        // After the base movement step, the frame the animal arrives plays one of two idle
        // animations; Random.Range(0, 2) gives 0 or 1.
        base.ObjectMoveTile();

        if (m_bDestinationArrivalState)
        {
            int _idleNumber = Random.Range(0, 2);

            if (_idleNumber == 0)
                PlayIdle(true);
            else if (_idleNumber == 1)
                PlayIdleFly(true);
        }
    }

    /// <summary>
    /// The same arrival rule for point-based movement.
    /// </summary>
    protected override void ObjectMovePoint()
    {
        base.ObjectMovePoint();

        if (m_bDestinationArrivalState)
        {
            int _idleNumber = Random.Range(0, 2);

            if (_idleNumber == 0)
                PlayIdle(true);
            else if (_idleNumber == 1)
                PlayIdleFly(true);
        }
    }

    #endregion

    #region Public Method

    /// <summary>
    /// Puts the animal into the NORMAL move pattern at base speed, undoing any run or follow
    /// multiplier; callers zero the timer of the state being left.
    /// </summary>
    private void ClickMoveNormalPattern()
    {
        Speed = initSpeedRatio;

        m_bDestinationArrivalState = false;

        m_eAnimalState = ANIMALSTATE.ANIMAL_MOVE;
        m_eAnimalMoveState = ANIMALMOVESTATE.ANIMAL_MOVE_NORMAL;
    }

    /// <summary>
    /// Places the animal on its tile, draws each Velocity component from 3 to 7 and sets its speed
    /// range.
    /// </summary>
    public override void InitData()
    {
        base.InitData();

        this.ObjectInBuildingTile();

        Velocity = new Vector2(Random.Range(3.0f, 7.0f), Random.Range(3.0f, 7.0f));

        this.InitSpeed(1.0f, 2.0f);

        m_bUseBackAnimationState = true;

        // The Spine scale is captured only on the first call (localScale times m_fMultipleScale),
        // so later calls reapply the same value instead of compounding it. Example: scale 1 with
        // multiplier 1.5 stores 1.5, and every later init assigns 1.5.
        if(m_vecStartSpineObjectScale == Vector3.zero)
            m_vecStartSpineObjectScale = skeletonAnimation.transform.localScale * m_fMultipleScale;
        
        skeletonAnimation.transform.localScale = m_vecStartSpineObjectScale;

        m_iWeightTargetRadius = 2;
    }

    /// <summary>
    /// Marks the animal cancelled first; on a building tile the base handling takes over, otherwise
    /// a fresh state is rolled at once.
    /// </summary>
    public override void ObjectInBuildingTile()
    {
        m_eAnimalState = ANIMALSTATE.ANIMAL_STATE_CANCLE;

        if (StandardTile.TargetBuilding != null)
        {
            base.ObjectInBuildingTile();
        }
        else
        {
            this.InitTimeOverData();
        }
    }

    /// <summary>
    /// After the base handling for leaving a building, a fresh state is rolled.
    /// </summary>
    public override void ObjectOutBuildingTile()
    {
        base.ObjectOutBuildingTile();

        this.InitTimeOverData();
    }

    /// <summary>
    /// During a tutorial only animals with isTutorialUnlock respond.
    /// </summary>
    public override void ShowUI()
    {
        if (TutorialManager.IsPlaying && !isTutorialUnlock)
        {
            return;
        }
        base.ShowUI();

        // Idle and move taps zero the current timer and switch to NORMAL; a tap during NORMAL
        // plays idle and restarts NORMAL from zero. Storage and cancel states get only the base UI
        // handling.
        switch (m_eAnimalState)
        {

            case ANIMALSTATE.ANIMAL_IDLE:

                switch (m_eAnimalIdleState)
                {

                    case ANIMALIDLESTATE.ANIMAL_IDLE_1:

                        m_fIdle1Time = 0f;

                        ClickMoveNormalPattern();

                        break;

                    case ANIMALIDLESTATE.ANIMAL_IDLE_2:

                        m_fIdle2Time = 0f;

                        ClickMoveNormalPattern();

                        break;

                }

                break;

            case ANIMALSTATE.ANIMAL_MOVE:

                switch (m_eAnimalMoveState)
                {

                    case ANIMALMOVESTATE.ANIMAL_MOVE_WALK:

                        m_fWalkTime = 0f;

                        ClickMoveNormalPattern();

                        break;

                    case ANIMALMOVESTATE.ANIMAL_MOVE_RUN:

                        m_fRunTime = 0f;

                        ClickMoveNormalPattern();

                        break;

                    case ANIMALMOVESTATE.ANIMAL_MOVE_NORMAL:

                        m_fNormalTime = 0f;

                        PlayIdle(true);

                        ClickMoveNormalPattern();

                        break;

                    case ANIMALMOVESTATE.ANIMAL_MOVE_FOLLOW:

                        m_fFollowTime = 0f;

                        ClickMoveNormalPattern();

                        break;

                }

                break;

        }
    }

    #endregion
}
