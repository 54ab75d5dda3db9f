/*
 * Moves an NPC, drawn with a Spine SkeletonGraphic, along the waypoints of an EditObjPath at
 * mf_Speed units per second, then runs an end callback and deactivates itself. PlayMove sets the
 * dragon skeleton, picks a front or back walk animation, activates the object and starts coMove by
 * name. OnDisable stops coMove by that same name. The Spine playback speed is set to half of
 * mf_Speed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Spine;
using Spine.Unity;
using UnityEngine.Playables;

public class MainLoadingMove : MonoBehaviour {
  public SkeletonGraphic SpineNpc;
  public float mf_Speed;
  private EditObjPath pathToFollow;
  private int CurrentWayPointID;
  private float ReachDistance = 0.01f;
  private bool StartState;
  private Vector3 Current_Pos;
  private UnityEngine.Events.UnityAction m_EndCallBack;

  void OnDisable() {
    // Stopping by string only affects coroutines started by string, which is how PlayMove starts
    // coMove.
    StopCoroutine("coMove");
    SpineNpc.AnimationState.TimeScale = 1f;
  }

  public void PlayMove(bool isGoHome, EditObjPath path, int dNo, UnityEngine.Events.UnityAction EndCallBack = null) {
    m_EndCallBack = EndCallBack;
    SpineNpc.skeletonDataAsset = GameHelper.GetDragonSpine(dNo);
    SpineNpc.Initialize(true);
    pathToFollow = path;
    if (isGoHome) {
      setNpcAnimation(EMapDockNpcAni.walk_f);
    } else {
      setNpcAnimation(EMapDockNpcAni.walk_b);
    }
    // The object must be active before StartCoroutine, since an inactive MonoBehaviour cannot
    // start coroutines.
    gameObject.SetActive(true);
    CurrentWayPointID = 0;
    StartCoroutine("coMove");
  }

  public void setNpcAnimation(EMapDockNpcAni ani) {
    SpineNpc.PlayAnimation(ani.ToString(), true, true);
    SpineNpc.AnimationState.TimeScale = mf_Speed * 0.5f;
  }

  IEnumerator coMove() {
    while (true) {
      // Distance is measured before the step, so a waypoint counts as reached on the frame after
      // the NPC comes within 0.01 of it.
      float distance = Vector3.Distance(pathToFollow.path_objs[CurrentWayPointID].position, transform.position);
      transform.position = Vector3.MoveTowards(transform.position, pathToFollow.path_objs[CurrentWayPointID].position, Time.deltaTime * mf_Speed);
      if (distance <= ReachDistance) {
        CurrentWayPointID++;
        if (CurrentWayPointID >= pathToFollow.path_objs.Count || CurrentWayPointID < 0) {
          break;
        }
      }
      yield return null;
    }
    if (m_EndCallBack != null) {
      m_EndCallBack();
    }
    this.gameObject.SetActive(false);
  }

  public Vector3 GetRevisionPos(Vector3 TargetPos, float Speed) {
    // Steps TargetPos toward the current waypoint by Speed times mf_Speed, without moving this
    // object.
    return Vector3.MoveTowards(TargetPos, pathToFollow.path_objs[CurrentWayPointID].position, Speed * mf_Speed);
  }
}
