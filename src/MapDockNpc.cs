/*
 * Walks a dock NPC along the waypoints of an EditObjPath, forward from the first point or in
 * reverse from the last. At each waypoint it picks a walk clip and x-mirroring from the direction
 * to the next point, and it switches sorting order against the MapDock at fixed indices. PlayMove
 * starts a run and Update advances it every frame. When the index leaves the path, the stored
 * callback fires; a forward run then hides the object and a reverse run seats the NPC at waypoint
 * 0.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.Events;


public class MapDockNpc : MonoBehaviour
{
    public int OrderAddValue = 0;
    public MapDock m_MapDock = null;
    public SkeletonAnimation SpineNpc;
    public EditObjPath pathToFollow;
    public float mf_Speed;
    /// <summary>
    /// A waypoint counts as reached once the NPC is within this distance.
    /// </summary>
    float ReachDistance = 0.01f;
    int CurrentWayPointID;
    bool StartState = false;
    Vector3 Current_Pos;
    float ObjSize = 0.95f;
    int OrderValue = 10;
    bool isReverse = false;
    
    UnityAction EndCallBack = null;

    /// <summary>
    /// Needs at least one waypoint. A reverse run starts at the last point and is drawn behind the
    /// dock, at AdditinalRenderOrder minus OrderValue.
    /// </summary>
    public void PlayMove( bool Reverse = false , UnityAction MoveEndCallBack = null)
    {
        if (Reverse) setNpcAnimation(EMapDockNpcAni.walk_b);
        else setNpcAnimation(EMapDockNpcAni.walk_f);

        this.gameObject.SetActive(true);
        StartState = true;
        isReverse = Reverse;
               

        if (isReverse)
        {            
            CurrentWayPointID = pathToFollow.path_objs.Count-1;
            // setDir runs before the position is snapped below, so the first facing is worked out
            // from wherever the NPC was left.
            setDir(CurrentWayPointID - 1);
            SpineNpc.meshRenderer.sortingOrder = m_MapDock.AdditinalRenderOrder - OrderValue;
        }
        else
        {
            CurrentWayPointID = 0;
            setDir(CurrentWayPointID + 1);
        }

        this.transform.position = pathToFollow.path_objs[CurrentWayPointID].position;        
        // Each call replaces any callback stored earlier.
        EndCallBack = MoveEndCallBack;
    }

    /// <summary>
    /// sit_f also snaps the NPC to waypoint 0 and mirrors it. Playback speed is set to mf_Speed, so
    /// animation rate follows move speed.
    /// </summary>
    public void setNpcAnimation(EMapDockNpcAni ani)
    {
        if (ani == EMapDockNpcAni.sit_f)
        {
            this.transform.position = pathToFollow.path_objs[0].position;            
            this.transform.localScale = new Vector3(-ObjSize, ObjSize, 1f);
        }
        SpineNpc.PlayAnimation(ani.ToString(), true);
        SpineNpc.AnimationState.TimeScale = mf_Speed;
    }

    public void SetRenderOrder(int value)
    {
        // OrderAddValue is added on top of the given order.
        SpineNpc.meshRenderer.sortingOrder = value + OrderAddValue;
    }

    void Update()
    {
        if (StartState == false) return;

        // Distance is measured before the step, so the waypoint advances on the call after the NPC
        // comes within ReachDistance.
        float dist = Vector3.Distance(pathToFollow.path_objs[CurrentWayPointID].position, transform.position);

        this.transform.position = Vector3.MoveTowards(this.transform.position, pathToFollow.path_objs[CurrentWayPointID].position, Time.deltaTime * mf_Speed);        

        if (dist <= ReachDistance)
        {
            if (isReverse)
            {
                setDir(CurrentWayPointID-1);

                CurrentWayPointID--;

                // With 6 waypoints, the order switches to the front once the index drops to 3 or
                // lower, which happens after points 5 and 4 are reached.
                if(CurrentWayPointID <= pathToFollow.path_objs.Count - 3)
                    SpineNpc.meshRenderer.sortingOrder = m_MapDock.AdditinalRenderOrder + OrderValue + OrderAddValue;
            }
            else
            {
                setDir(CurrentWayPointID + 1);

                CurrentWayPointID++;
                
                // On a forward run, the NPC moves behind the dock once it heads past waypoint 3;
                // this branch does not add OrderAddValue.
                if(CurrentWayPointID > 3)
                    SpineNpc.meshRenderer.sortingOrder = m_MapDock.AdditinalRenderOrder - OrderValue;
            }

           

            // The index runs one step past either end to signal completion, and the callback fires
            // before the NPC is hidden or seated.
            if (CurrentWayPointID >= pathToFollow.path_objs.Count || CurrentWayPointID < 0)
            { 
                if (EndCallBack != null) EndCallBack();

                if (isReverse == false)
                {                                       
                    this.gameObject.SetActive(false);
                }
                else
                {
                    setNpcAnimation(EMapDockNpcAni.sit_f);                   
                }

                StartState = false;
            }            
        }
    }

    /// <summary>
    /// Clamps the index into the path. Adding 50 to both x terms cancels out, so x_dist is next x
    /// minus current x, and y_dist is current y minus next y. For example, a next point that is up
    /// and to the right gives a mirrored back walk. When either difference is exactly zero, the
    /// facing and clip stay unchanged.
    /// </summary>
    void setDir(int nextID)
    {
        if (nextID < 0)             nextID = 0;

        if (nextID >= pathToFollow.path_objs.Count)
            nextID = pathToFollow.path_objs.Count - 1;

        float x_dist = pathToFollow.path_objs[nextID].position.x + 50f - (transform.position.x + 50f);
        float y_dist = (transform.position.y) - (pathToFollow.path_objs[nextID].position.y);

        if (x_dist > 0 && y_dist < 0)
        {
            this.transform.localScale = new Vector3(-ObjSize, ObjSize, 1f);
            setNpcAnimation(EMapDockNpcAni.walk_b);
        }
        else if (x_dist < 0 && y_dist > 0)
        {
            setNpcAnimation(EMapDockNpcAni.walk_f);
            this.transform.localScale = new Vector3(-ObjSize, ObjSize, 1f);
        }
        else if (x_dist > 0 && y_dist > 0)
        {
            setNpcAnimation(EMapDockNpcAni.walk_f);
            this.transform.localScale = new Vector3(ObjSize, ObjSize, 1f);
        }
        else if (x_dist < 0 && y_dist < 0)
        {
            setNpcAnimation(EMapDockNpcAni.walk_b);
            this.transform.localScale = new Vector3(ObjSize, ObjSize, 1f);
        }
    }

    /// <summary>
    /// Moves TargetPos toward the current waypoint by Speed * mf_Speed and returns it; the NPC
    /// itself is not moved.
    /// </summary>
    public Vector3 GetRevisionPos(Vector3 TargetPos, float Speed) //타겟에 대한 위치보정값
    {
        return Vector3.MoveTowards(TargetPos, pathToFollow.path_objs[CurrentWayPointID].position, Speed * mf_Speed);
    }
}
