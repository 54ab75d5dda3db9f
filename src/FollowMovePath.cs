/*
 * Moves this object along the nodes of an EditObjPath, forward or backward, one step toward the
 * current node each frame. PlayMove activates the object, snaps it to the first or last node and
 * stores an optional callback. Update then advances CurrentWayPointID whenever a node is within
 * ReachDistance. When the index leaves the list, it stops, runs the callback and, only on a
 * forward run, deactivates the object.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.Events;

public class FollowMovePath : MonoBehaviour
{
    // Play Spine animation Component
    public SkeletonAnimation Spine;
    // Role Obj's movable path settins, the child array count is the move step count
    public EditObjPath pathToFollow;
    public bool StartState;

    public int CurrentWayPointID;          // Count of the path node
    public float mf_Speed;                // Moving speed
    public string pathName;
    Vector3 Current_Pos;
    bool isReverse = false;
    UnityAction EndCallBack;
    float ReachDistance = 0.5f;
    public float RotationSpeed = 10;

    // Use this for initialization.
    void Start()
    {
    }

    public void SitMotion()
    {
        this.transform.position = pathToFollow.path_objs[0].position;
    }
    public void PlayMove(bool Reverse = false,UnityAction MoveEndCallBack = null)
    {
        this.gameObject.SetActive(true);
        StartState = true;
        isReverse = Reverse;

        // A reverse run starts at the last node and counts down, so it ends when the index drops
        // below zero.
        if (isReverse) CurrentWayPointID = pathToFollow.path_objs.Count - 1;
        else CurrentWayPointID = 0;

        this.transform.position = pathToFollow.path_objs[CurrentWayPointID].position;
        EndCallBack = MoveEndCallBack;
    }
    void Update()
    {
        if (!StartState) return;

        // The distance is measured before this frame's move, so the index advances one frame after
        // the object comes within 0.5 of the node.
        float distance = Vector3.Distance(pathToFollow.path_objs[CurrentWayPointID].position, transform.position);
        this.transform.position = Vector3.MoveTowards(transform.position, pathToFollow.path_objs[CurrentWayPointID].position, Time.deltaTime * mf_Speed);

        // if close to next node, change Moving node
        if (distance <= ReachDistance)
        {
            if (isReverse)
                CurrentWayPointID--;
            else
                CurrentWayPointID++;
        }

        // This check runs before any further indexing, so an index one past either end only ends
        // the run and is never used to read a node.
        if (CurrentWayPointID >= pathToFollow.path_objs.Count || CurrentWayPointID < 0)
        {
            StartState = false;
            if (EndCallBack != null)
                EndCallBack();
            if (!isReverse)
            {
                this.gameObject.SetActive(false);
            }
           
        }

    }
    public Vector3 GetRevisionPos(Vector3 TargetPos,float Speed)
    {
        // Steps an arbitrary point toward the current node by Speed scaled by mf_Speed, without
        // touching this object's own position.
        return Vector3.MoveTowards(TargetPos, pathToFollow.path_objs[CurrentWayPointID].position, Speed * mf_Speed);
    }
}
