/*
 * A flying map animal that steers like a flock member, adding weighted wander, cohesion,
 * separation and alignment vectors into an acceleration each frame. OnUpdate runs a state machine:
 * in idle it swaps idle animations on a timer. In flight it moves through take-off, loop and land,
 * growing, pulsing and shrinking its scale. It leaves its tile's TargetMoveObject list on take-off
 * and joins the list of the tile under it on landing. A separation state steers with speed-scaled
 * steps and grows or shrinks with m_bSeparationState. InitData caches the base scales once, so
 * repeated calls start from the same size.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapSeparateEventAirAnimal : MapAnimal
{
    /// <summary>
    /// Scale multipliers applied to m_vecStartObjectScale: flight pulses between 1.2 and 1.5 times
    /// the cached size, and landing returns to m_StartScaleValue (1).
    /// </summary>
    private const float m_MaxScaleValue = 1.5f;
    private const float m_MinScaleValue = 1.2f;
    private Vector2 acceleration;

    private float m_StartScaleValue;
    private float m_CumulativeScaleValue;
    private Vector3 m_vecStartObjectScale;
    /// <summary>
    /// True while the loop-phase pulse is growing toward m_MaxScaleValue, false while it is
    /// shrinking toward m_MinScaleValue.
    /// </summary>
    private bool m_bMaxAndMinScaleState;

    public float m_fMaxAcceleration;
    public float m_fMaxVelocity;

    public float m_fSMaxFOV;
    public float m_fDMaxFOV;

    public float m_fWanderRadius;
    public float m_fWanderPriority;

    public float m_fCohesionRadius;
    public float m_fCohesionPriority;

    public float m_fSCohesionRadius;
    public float m_fSCohesionPriority;
    public float m_fDCohesionRadius;
    public float m_fDCohesionPriority;

    public float m_fAlignmentRadius;
    public float m_fAlignmentPriority;

    public float m_fSeparationRadiusy;
    public float m_fSeparationPriority;

    public float m_fSSeparationRadius;
    public float m_fSSeparationPriority;
    public float m_fDSeparationRadius;
    public float m_fDSeparationPriority;

    /// <summary>
    /// Each read adds a random 0 to 2, so with the default of 3 the speed clamp in OnUpdate varies
    /// between 3 and 5 from frame to frame.
    /// </summary>
    public float MaxVelocity
    {
        get
        {
            return m_fMaxVelocity + Random.Range(0f, 2f);
        }

        set
        {
            m_fMaxVelocity = value;
        }
    }

    public bool m_bSeparationState;
    public bool m_bFlyTimeOverState;
    public bool m_bNextTargetState;

    public bool m_bAnimalTouchEvent;

    public MapSeparateEventAirAnimal() : base()
    {
        acceleration = Vector2.zero;

        m_fMaxAcceleration = 4f;
        m_fMaxVelocity = 3.0f;

        m_fSMaxFOV = 270;
        m_fDMaxFOV = 120;

        m_fWanderRadius = 1;
        m_fWanderPriority = 0.5f;

        m_fCohesionRadius = 3;
        m_fCohesionPriority = 0.3f;

        m_fSCohesionRadius = 5;
        m_fSCohesionPriority = 0.3f;
        m_fDCohesionRadius = 5;
        m_fDCohesionPriority = 3f;

        m_fAlignmentRadius = 0.1f;
        m_fAlignmentPriority = 0.05f;

        m_fSeparationRadiusy = 5;
        m_fSeparationPriority = 1;

        m_fSSeparationRadius = 5;
        m_fSSeparationPriority = 5;
        m_fDSeparationRadius = 5;
        m_fDSeparationPriority = 1;

        m_StartScaleValue = 1f;
        m_CumulativeScaleValue = 1f;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        switch (m_eAnimalState)
        {
            case ANIMALSTATE.ANIMAL_IDLE:
                // After m_fIdle1LimitTime the timer resets and Random.Range(0, 2) picks idle state
                // 0 or 1 with equal odds.
                m_fIdle1Time += Time.deltaTime;
                if(m_fIdle1Time > m_fIdle1LimitTime)
                {
                    m_fIdle1Time = 0;
                    m_eAnimalIdleState = (ANIMALIDLESTATE)Random.Range(0, 2);
                    switch (m_eAnimalIdleState)
                    {
                        case ANIMALIDLESTATE.ANIMAL_IDLE_1:
                            PlayIdle();
                            break;
                        case ANIMALIDLESTATE.ANIMAL_IDLE_2:
                            PlayIdleFly();
                            break;
                    }
                }
                
                break;
            case ANIMALSTATE.ANIMAL_FLY:
                // Acceleration is capped before it is integrated into Velocity, and Velocity is
                // capped before it moves the transform, so a large steering sum cannot cause a
                // jump.
                acceleration = Combine();
                acceleration = Vector3.ClampMagnitude(acceleration, m_fMaxAcceleration);
                Velocity += acceleration * Time.deltaTime;
                Velocity = Vector3.ClampMagnitude(Velocity, MaxVelocity);
                ObjectDirection(Velocity);

                this.transform.position += new Vector3(Velocity.x * Time.deltaTime, Velocity.y * Time.deltaTime);
                
                float boundDistance = 0f;

                switch (m_eAnimalFlyState)
                {
                    // Take-off switches to the D field-of-view and cohesion values for flight and
                    // leaves the tile's move list. Scale grows by deltaTime * Speed * 0.5 until it
                    // reaches 1.2; at Speed 1 that takes about 0.4 seconds, and only then does the
                    // state become the loop.
                    case ANIMALFLYSTATE.ANIMAL_FLY_TAKE_OFF:
                        m_fMaxFOV = m_fDMaxFOV;
                        m_fCohesionRadius = m_fDCohesionRadius;
                        m_fCohesionPriority = m_fDCohesionPriority;

                        StandardTile.TargetMoveObject.Remove(this);

                        if (m_CumulativeScaleValue < m_MinScaleValue)
                        {
                            m_CumulativeScaleValue += Time.deltaTime * Speed * 0.5f;
                            this.transform.localScale = m_vecStartObjectScale * m_CumulativeScaleValue;
                        }
                        else
                        {
                            SortingLayerName = Define.MAP.SORTING_LAYER_BTWEEN_OBJECT_MAPUI;
                            m_eAnimalFlyState = ANIMALFLYSTATE.ANIMAL_FLY_LOOP;
                        }

                        // Once within 0.1 units of the target, m_bNextTargetState is set; this
                        // state never clears it.
                        boundDistance = Vector2.Distance(m_vecMoveTargetPos, this.transform.position);
                        if (boundDistance < 0.1f)
                        {
                            m_bNextTargetState = true;
                        }
                        break;
                    case ANIMALFLYSTATE.ANIMAL_FLY_LOOP:
                        // Pulse between 1.2 and 1.5: grow until the maximum, then flip the flag
                        // and shrink until the minimum, then flip back.
                        if (m_bMaxAndMinScaleState == true)
                        {
                            if (m_CumulativeScaleValue < m_MaxScaleValue)
                            {
                                m_CumulativeScaleValue += Time.deltaTime * Speed * 0.5f;
                                this.transform.localScale = m_vecStartObjectScale * m_CumulativeScaleValue;
                            }
                            else
                            {
                                m_bMaxAndMinScaleState = false;
                            }
                        }
                        else
                        {
                            if (m_CumulativeScaleValue > m_MinScaleValue)
                            {
                                m_CumulativeScaleValue -= Time.deltaTime * Speed * 0.5f;
                                this.transform.localScale = m_vecStartObjectScale * m_CumulativeScaleValue;
                            }
                            else
                            {
                                m_bMaxAndMinScaleState = true;
                            }
                        }

                        // The loop uses a looser 1-unit radius than take-off to flag that the
                        // target is reached.
                        boundDistance = Vector2.Distance(m_vecMoveTargetPos, this.transform.position);
                        if (boundDistance < 1f)
                        {
                            m_bNextTargetState = true;
                        }

                        // When flight time is over, landing gets a random stop radius of 0 to 1, a
                        // reset timer and the S field-of-view and cohesion values.
                        if (m_bFlyTimeOverState == true)
                        {
                            m_fLandTime = 0;
                            m_fLandLimitDistance = Random.Range(0f, 1f);
                            m_eAnimalFlyState = ANIMALFLYSTATE.ANIMAL_FLY_LAND;

                            m_fMaxFOV = m_fSMaxFOV;
                            m_fCohesionRadius = m_fSCohesionRadius;
                            m_fCohesionPriority = m_fSCohesionPriority;
                        }
                        break;
                    case ANIMALFLYSTATE.ANIMAL_FLY_LAND:
                        // The scale first shrinks back to the start value; only then do the
                        // landing timer and the distance check run.
                        if (m_CumulativeScaleValue > m_StartScaleValue)
                        {
                            m_CumulativeScaleValue -= Time.deltaTime * Speed * 0.5f;
                            this.transform.localScale = m_vecStartObjectScale * m_CumulativeScaleValue;
                        }
                        else
                        {
                            m_fLandTime += Time.deltaTime * Speed * 0.5f;
                            this.transform.localScale = m_vecStartObjectScale * m_StartScaleValue;

                            boundDistance = Vector2.Distance(m_vecMoveTargetPos, this.transform.position);
                            // The bird settles when it is inside its random stop radius or the
                            // landing timer passes m_fLandLimitTime. It registers on the tile
                            // under its position, returns to the object sorting layer, becomes
                            // idle and resets to take-off for its next flight.
                            if (boundDistance < m_fLandLimitDistance || m_fLandTime > m_fLandLimitTime)
                            {
                                StandardTile = SingletoneObject<MapManager>.Instance.GetTilePos(transform.position);
                                StandardTile.TargetMoveObject.Add(this);

                                SortingLayerName = Define.MAP.SORTING_LAYER_OBJECT;
                                RefreshRenderOrder();

                                m_bMaxAndMinScaleState = true;
                                m_eAnimalState = ANIMALSTATE.ANIMAL_IDLE;
                                m_eAnimalFlyState = ANIMALFLYSTATE.ANIMAL_FLY_TAKE_OFF;
                            }
                        }
                        break;
                }
                break;
            case ANIMALSTATE.ANIMAL_SEPARATION:
                acceleration = Combine();
                acceleration = Vector3.ClampMagnitude(acceleration, m_fMaxAcceleration);
                // Here steering and vertical movement are scaled by Speed * 0.5, so a faster
                // animal reacts and climbs faster.
                Velocity += acceleration * Time.deltaTime * Speed * 0.5f;
                Velocity = Vector3.ClampMagnitude(Velocity, MaxVelocity);

                this.transform.position += new Vector3(Velocity.x * Time.deltaTime, Velocity.y * Time.deltaTime * Speed * 0.5f);

                // While separating, the animal moves to the layer between objects and map UI and
                // grows to 1.5 times its size; otherwise it shrinks back to 1.2.
                if (m_bSeparationState == true)
                {
                    SortingLayerName = Define.MAP.SORTING_LAYER_BTWEEN_OBJECT_MAPUI;
                    if (m_CumulativeScaleValue < m_MaxScaleValue)
                    {
                        m_CumulativeScaleValue += Time.deltaTime * Speed * 0.5f;
                        this.transform.localScale = m_vecStartObjectScale * m_CumulativeScaleValue;
                    }
                }
                else
                {
                    if (m_CumulativeScaleValue > m_MinScaleValue)
                    {
                        m_CumulativeScaleValue -= Time.deltaTime * Speed * 0.5f;
                        this.transform.localScale = m_vecStartObjectScale * m_CumulativeScaleValue;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Raw offset from the current position to the move target with z set to zero; it is not
    /// normalized, so its pull grows with distance.
    /// </summary>
    private Vector3 Wander()
    {
        Vector3 wanderVector = new Vector3(m_vecMoveTargetPos.x, m_vecMoveTargetPos.y, this.transform.position.z);
        wanderVector -= this.transform.position;

        return wanderVector;
    }

    /// <summary>
    /// Averages the positions of neighbors inside the field of view and returns the unit direction
    /// toward that center. It returns zero when there are no neighbors or none are in view.
    /// </summary>
    private Vector3 Cohesion()
    {
        Vector3 cohesionVector = new Vector3();
        int countMembers = 0;
        var neighbors = SingletoneObject<AnimalController>.Instance.GetNeighbors(this, m_fCohesionRadius);

        if (neighbors.Count == 0)
        {
            return cohesionVector;
        }
        else
        {
            neighbors.ForEach(delegate (MapAnimal mapSeparateEventAirAnimal)
            {
                if (IsInFOV(mapSeparateEventAirAnimal.transform.position))
                {
                    cohesionVector += mapSeparateEventAirAnimal.transform.position;
                    countMembers++;
                }
            });
        }

        // Without this guard the average would divide by zero when every neighbor is outside the
        // field of view.
        if (countMembers == 0)
        {
            return cohesionVector;
        }
        else
        {
            cohesionVector /= countMembers;
            cohesionVector -= this.transform.position;

            return cohesionVector.normalized;
        }
    }

    /// <summary>
    /// Sums the velocities of neighbors inside the field of view and returns their normalized
    /// direction; no neighbors gives zero.
    /// </summary>
    private Vector3 Alignmenet()
    {
        Vector2 alignVector = new Vector3();
        var neighbors = SingletoneObject<AnimalController>.Instance.GetNeighbors(this, m_fAlignmentRadius);

        if (neighbors.Count == 0)
        {
            return alignVector;
        }
        else
        {
            neighbors.ForEach(delegate (MapAnimal mapSeparateEventAirAnimal)
            {
                if (IsInFOV(mapSeparateEventAirAnimal.transform.position))
                {
                    alignVector += mapSeparateEventAirAnimal.Velocity;
                }
            });

            return alignVector.normalized;
        }
    }

    /// <summary>
    /// Each visible neighbor adds a unit vector away from it divided by its distance, so closer
    /// neighbors push harder; a neighbor 2 units away adds 0.5. The sum is normalized.
    /// </summary>
    private Vector3 Separation()
    {
        Vector3 separateVector = new Vector3();
        var neighbors = SingletoneObject<AnimalController>.Instance.GetNeighbors(this, m_fSeparationRadiusy);

        if (neighbors.Count == 0)
        {
            return separateVector;
        }
        else
        {
            neighbors.ForEach(delegate (MapAnimal mapSeparateEventAirAnimal)
            {
                if (IsInFOV(mapSeparateEventAirAnimal.transform.position))
                {
                    Vector3 memberToMe = this.transform.position - mapSeparateEventAirAnimal.transform.position;

                    // A neighbor at exactly the same position has no direction and would divide by
                    // zero, so it adds nothing.
                    if (memberToMe.magnitude > 0)
                    {
                        separateVector += (memberToMe.normalized / memberToMe.magnitude);
                    }
                }
            });

            return separateVector.normalized;
        }
    }

    /// <summary>
    /// Weighted steering sum. With the defaults it is 0.5 wander, 0.3 cohesion, 1 separation and
    /// 0.05 alignment; cohesion weight switches to 3 during flight and back to 0.3 on landing.
    /// </summary>
    private Vector3 Combine()
    {
        Vector3 totalVector = m_fWanderPriority * Wander();
        totalVector += m_fCohesionPriority * Cohesion();
        totalVector += m_fSeparationPriority * Separation();
        totalVector += m_fAlignmentPriority * Alignmenet();

        return totalVector;
    }

    public override void InitData()
    {
        base.InitData();

        // Starts with a random diagonal velocity, each component between 3 and 7, before the speed
        // clamp in OnUpdate limits it.
        Velocity = new Vector2(Random.Range(3f, 7f), Random.Range(3f, 7f));
        InitSpeed(1f, 2f);
        m_bUseBackAnimationState = false;

        // The base scales are captured only while still zero, so a reinit after flight resets to
        // the original size rather than to a grown one.
        if (m_vecStartObjectScale == Vector3.zero)
        {
            m_vecStartObjectScale = this.transform.localScale;
        }

        this.transform.localScale = m_vecStartObjectScale;

        if (m_vecStartSpineObjectScale == Vector3.zero)
        {
            m_vecStartSpineObjectScale = skeletonAnimation.transform.localScale * m_fMultipleScale;
        }

        skeletonAnimation.transform.localScale = m_vecStartSpineObjectScale;

        acceleration = Vector2.zero;

        m_bMaxAndMinScaleState = false;

        m_StartScaleValue = 1f;
        m_CumulativeScaleValue = 1f;
    }

    /// <summary>
    /// During a tutorial only animals with isTutorialUnlock respond; a shown UI also sets
    /// m_bAnimalTouchEvent.
    /// </summary>
    public override void ShowUI()
    {
        if (TutorialManager.IsPlaying && !this.isTutorialUnlock)
            return;

        base.ShowUI();

        m_bAnimalTouchEvent = true;
    }
}
