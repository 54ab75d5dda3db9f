/*
 * Runs a flock of air animals as one group state machine: OnUpdate runs the group logic, then
 * updates each animal. Group logic acts only when every animal is in the same state: all idle, all
 * flying or all separating. Idle waits, then randomly stays idle or flies to a target from the map
 * camera, and a touch on any animal scatters the whole flock. After a short separation the flock
 * flies again; when a flight's time limit runs out, the animals are slowed and flagged. All
 * animals share one wanderTarget and one set of timers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CollectiveAnimals : AnimalSpecies  {

    /// <summary>
    /// The d_ values are written to every animal when a separation ends; the s_ values are written
    /// when a touch starts one.
    /// </summary>
    public float d_maxFOV = 120.0f; 
    public float d_maxAcceleration = 4;
    public float d_maxVelocity = 3;
    public float s_maxFOV = 270.0f;
    public float s_maxAcceleration = 6;
    public float s_maxVelocity = 5;

    public float d_separationRadius = 5;
    public float d_separationPriority = 1;
    public float s_separationRadius = 5;
    public float s_separationPriority = 5;

    /// <summary>
    /// Vector2.zero counts as no target yet and is replaced by the map centre before
    /// NextTargetCheck. The result is kept, so each new target is computed from the previous one.
    /// </summary>
    public Vector2 wanderTarget = Vector2.zero;

    /// <summary>
    /// Timers and limits are in seconds and grow by Time.deltaTime.
    /// </summary>
    float m_fWaitTime = 0;
    float m_fFlyTime = 0;
    float m_fLimitFlyTime = 0;
    float m_fLimitWaitTime = 15.0f;
    float m_fSeparationTime = 0;
    float m_fLimitSeparationTime = 0.7f;

    /// <summary>
    /// Old is the last idle choice and New the latest draw (0 stay idle, 1 fly).
    /// </summary>
    int m_OldiSelectRandomState = 0;
    int m_NewiSelectRandomState = 0;

    #region Initialize
    public CollectiveAnimals(AnimalInfo  _animalInfo) : base(_animalInfo)
    {

    }

    /// <summary>
    /// Integer Random.Range excludes its maximum, so each animal gets a speed of 5, 6 or 7.
    /// </summary>
    public override void OnStart()
    {
        foreach (var item in m_ltAnimals)
        {
            MapSeparateEventAirAnimal Animal = item as MapSeparateEventAirAnimal;
            Animal.MaxVelocity = UnityEngine.Random.Range(5, 8);  
        }

        // Both values are 0 here, so a first draw of 0 is thrown away as a repeat.
        m_OldiSelectRandomState = m_NewiSelectRandomState;
    }

    public override void OnUpdate()
    {
        // The active check reads only the first animal, and its result gates the whole group.
        if (m_ltAnimals[0].isActiveAndEnabled == false)
            return;

        // Group logic runs before the per-animal updates, so flags and targets set here are
        // already in place when each animal updates in the same frame.
        ActionAnimals();

        foreach (var item in m_ltAnimals)
        {
            item.OnUpdate();
        }
    }
    #endregion

    #region Action
    void ActionAnimals()
    {
        // Only pattern 1 has group behaviour. For other values the animals still get their own
        // OnUpdate.
        switch (m_animalInfo.CfgAnimal.type_pattern)
        {
            case 1:
                BirdTypeAction();
                break;
        }
    }

    void BirdTypeAction()
    {
        // If the animals are in mixed states, none of the three branches matches and the group
        // does nothing that frame.
        if (m_ltAnimals.FindAll(item => item.m_eAnimalState == MapAnimal.ANIMALSTATE.ANIMAL_IDLE).Count == m_ltAnimals.Count)
        {
            #region Idle
            m_fWaitTime += Time.deltaTime;
            // After 15 s with all animals idle, 0 or 1 is drawn. The timer is reset first, so a
            // draw that repeats the last one returns and waits another 15 s. That return also
            // skips the touch check for this frame.
            if (m_fWaitTime > m_fLimitWaitTime)
            {
                m_fWaitTime = 0;
                m_NewiSelectRandomState = UnityEngine.Random.Range(0, 2);

                //같은 상태가 걸리면 다시뽑음
                if (m_NewiSelectRandomState == m_OldiSelectRandomState)
                     return;
                m_OldiSelectRandomState = m_NewiSelectRandomState;

                // Case 0 sets a state the animals already have, so it only restarts the wait.
                switch (m_NewiSelectRandomState)
                {
                    case 0:
                        {
                            //멍때림
                            foreach (var item in m_ltAnimals)
                            {
                                MapSeparateEventAirAnimal Animal = item as MapSeparateEventAirAnimal;
                                Animal.m_eAnimalState = MapAnimal.ANIMALSTATE.ANIMAL_IDLE;
                            }
                        }
                        break;
                    case 1:
                        {
                            //날아댕김
                            if (wanderTarget == Vector2.zero)
                            {
                                wanderTarget = MapCamera.mapCenterPos;
                            }

                            wanderTarget = MapManager.Instance.mapCamera.NextTargetCheck(wanderTarget);
                            // Each flight lasts a random 5 to 20 seconds, measured by m_fFlyTime.
                            m_fLimitFlyTime = UnityEngine.Random.Range(5.0f, 20.0f);
                            foreach (var item in m_ltAnimals)
                            {
                                MapSeparateEventAirAnimal Animal = item as MapSeparateEventAirAnimal;
                                Animal.SetWanderTarget(wanderTarget);
                                Animal.PlayFly();
                                Animal.m_eAnimalState = MapAnimal.ANIMALSTATE.ANIMAL_FLY;
                                Animal.m_bFlyTimeOverState = false;
                            }
                            m_fFlyTime = 0;
                        }
                        break;
                }
            }
            #endregion

            //터치 되었을때
            if (m_ltAnimals.Find(item => (item as MapSeparateEventAirAnimal).m_bAnimalTouchEvent) != null)
            {
                // A touch on one animal scatters them all. Each animal gets the s_ tuning, is
                // removed from its StandardTile's TargetMoveObject, and enters separation with
                // m_bSeparationState set to mark the first phase.
                foreach (var item in m_ltAnimals)
                {
                    MapSeparateEventAirAnimal Animal = item as MapSeparateEventAirAnimal;

                    
                    Animal.m_bSeparationState = true;

                    Animal.m_fSeparationPriority = s_separationPriority;
                    Animal.m_fSeparationRadiusy = s_separationRadius;
                    Animal.m_fMaxAcceleration = s_maxAcceleration;
                    Animal.MaxVelocity = s_maxVelocity;
                    Animal.m_fMaxFOV = s_maxFOV;

                    Animal.StandardTile.TargetMoveObject.Remove(Animal);

                    Animal.PlayFly();
                    Animal.m_eAnimalState = MapAnimal.ANIMALSTATE.ANIMAL_SEPARATION;
                }
                // The wait timer is cleared so the next idle period starts from zero.
                m_fWaitTime = 0;
            }
        }
        else if (m_ltAnimals.FindAll(item => item.m_eAnimalState == MapAnimal.ANIMALSTATE.ANIMAL_FLY).Count == m_ltAnimals.Count)
        {
            #region Fly in Arrival Target          
            m_fFlyTime += Time.deltaTime;
            if (m_fFlyTime < m_fLimitFlyTime)
            {
                // When any animal raises m_bNextTargetState, all of them get one new shared target
                // and the flags are cleared, so the flock keeps a single target.
                if (m_ltAnimals.Find(item => (item as MapSeparateEventAirAnimal).m_bNextTargetState) != null)
                {
                    if (wanderTarget == Vector2.zero)
                    {
                        wanderTarget = MapCamera.mapCenterPos;
                    }

                    wanderTarget = MapManager.Instance.mapCamera.NextTargetCheck(wanderTarget);
                    foreach (var item in m_ltAnimals)
                    {
                        MapSeparateEventAirAnimal Animal = item as MapSeparateEventAirAnimal;
                        Animal.SetWanderTarget(wanderTarget);
                        Animal.m_bNextTargetState = false;
                    }
                }
            }
            else
            {
                // This block repeats every frame while all animals stay in fly. It does not change
                // their state, so the branch keeps matching until some animal leaves fly.
                foreach (var item in m_ltAnimals)
                {
                    MapSeparateEventAirAnimal Animal = item as MapSeparateEventAirAnimal;
                    Animal.MaxVelocity = 1;
                    Animal.m_bFlyTimeOverState = true;
                }
            }
            #endregion
        }
        else if (m_ltAnimals.FindAll(item => item.m_eAnimalState == MapAnimal.ANIMALSTATE.ANIMAL_SEPARATION).Count == m_ltAnimals.Count)
        {
            // Separation has two phases, each longer than 0.7 s. For example, a touch at t=0
            // restores the d_ tuning just after 0.7 s and resets the timer. With the flag now
            // clear, the flock flies off at about 1.4 s.
            m_fSeparationTime += Time.deltaTime;
            if (m_ltAnimals.Find(item => (item as MapSeparateEventAirAnimal).m_bSeparationState) != null)
            {
                if (m_fSeparationTime > m_fLimitSeparationTime)
                {
                    foreach (var item in m_ltAnimals)
                    {
                        MapSeparateEventAirAnimal Animal = item as MapSeparateEventAirAnimal;
                        Animal.m_bSeparationState = false;
                        Animal.m_bAnimalTouchEvent = false;
                        Animal.m_fSeparationPriority = d_separationPriority;
                        Animal.m_fSeparationRadiusy = d_separationRadius;
                        Animal.m_fMaxAcceleration = d_maxAcceleration;
                        Animal.MaxVelocity = d_maxVelocity;
                        Animal.m_fMaxFOV = d_maxFOV;
                    }
                    m_fSeparationTime = 0;
                }
            }
            else
            {
                if (m_fSeparationTime > m_fLimitSeparationTime)
                {
                    // Same target step as in idle, but this flight's limit is 10 to 20 seconds.
                    if (wanderTarget == Vector2.zero)
                    {
                        wanderTarget = MapCamera.mapCenterPos;
                    }

                    wanderTarget = MapManager.Instance.mapCamera.NextTargetCheck(wanderTarget);
                    m_fLimitFlyTime = UnityEngine.Random.Range(10.0f, 20.0f);
                    foreach (var item in m_ltAnimals)
                    {
                        MapSeparateEventAirAnimal Animal = item as MapSeparateEventAirAnimal;
                        Animal.SetWanderTarget(wanderTarget);
                        Animal.PlayFly();
                        Animal.m_eAnimalState = MapAnimal.ANIMALSTATE.ANIMAL_FLY;
                        // The touch flag is cleared again, so a touch that came in during the
                        // second phase does not start a new scatter.
                        Animal.m_bAnimalTouchEvent = false;
                        Animal.m_bFlyTimeOverState = false;
                    }
                    m_fFlyTime = 0;
                    // Both timers are reset, so the next flight and the next separation each start
                    // from zero.
                    m_fSeparationTime = 0;
                }
            }
        }
    }
    #endregion
}
