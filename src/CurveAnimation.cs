/*
 * Plays keyframed curves on a target's local position, scale and Euler rotation, and on the alpha
 * of its UI graphics and outlines. PlayAnimation picks a curve set by index. SetInfo caches that
 * set's keys and finds the latest end time across the channels. Update waits out StartDelayTime,
 * then evaluates each curve at the wall-clock seconds elapsed since start. Any axis with no keys
 * keeps its current value. Once elapsed time passes the end, One mode fires the callback and
 * stops, Loop restarts the clock, and PingPong keeps running.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CurveTime
{
	/// <summary>
	/// Set on the first read of realtimeSinceStartup, so that read returns 0 and later reads return
	/// seconds since then.
	/// </summary>
	private static DateTime? _startUTC;

	/// <summary>
	/// Built on DateTime.UtcNow, so Time.timeScale has no effect on it.
	/// </summary>
	public static float realtimeSinceStartup
	{
		get
		{
			if (!_startUTC.HasValue) _startUTC = DateTime.UtcNow;
			return (float)(DateTime.UtcNow - _startUTC.Value).TotalSeconds;
		}
	}
}

[System.Serializable]
public class VectorCurve
{
	/// <summary>
	/// By default x falls from 1 to 0 over one second, while y and z hold at 1.
	/// </summary>
	public AnimationCurve x = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));

	public AnimationCurve y = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));

	public AnimationCurve z = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
}

/// <summary>
/// Holds the key arrays cached for one curve set. A null array marks a channel with nothing to
/// animate.
/// </summary>
public class VectorKeyFrame
{
	public Keyframe[] x;
	public Keyframe[] y;
	public Keyframe[] z;
}

public class CurveAnimation : MonoBehaviour
{
	/// <summary>
	/// When TestMode is true, TestPlayIndex replaces the index passed to both play methods.
	/// </summary>
	[Header("[TEST]")]
	public bool TestMode;

	public int TestPlayIndex;

	/// <summary>
	/// Deactivates this component through UIHelper when a One-mode run finishes.
	/// </summary>
	[Header("[State]")]
	public bool AnimationEndActiveHide;

	[Header("[ANIMATION]")]
	public EAnimationType AnimationType;

	/// <summary>
	/// OnEnable fills this with the component's own GameObject when it is unassigned.
	/// </summary>
	public GameObject goTarget;

	public bool EnableAutoShow;

	/// <summary>
	/// The delay is counted with Time.deltaTime, so time scale affects it, unlike the curve clock.
	/// </summary>
	public float StartDelayTime;

	/// <summary>
	/// Each array is indexed by PlayIndex. An index past the end turns that channel off for the
	/// run.
	/// </summary>
	public VectorCurve[] PositionCurve;

	public VectorCurve[] ScaleCurve;

	public VectorCurve[] RotationCurve;

	public AnimationCurve[] AlphaCurve;

	private VectorKeyFrame Position = new VectorKeyFrame();

	private VectorKeyFrame Scale = new VectorKeyFrame();

	private VectorKeyFrame Rotation = new VectorKeyFrame();

	private Keyframe[] Alpha;

	private GameObject mg_TargetObj;

	private float Realtime;

	private float PositionEnd;

	private float ScaleEnd;

	private float RotationEnd;

	private float AlphaEnd;

	/// <summary>
	/// Largest of the four channel ends. For example, position ending at 0.5 and alpha at 1.2 give
	/// 1.2.
	/// </summary>
	private float TotalEnd;

	/// <summary>
	/// Collected once from goTarget, including inactive children, and kept even if goTarget later
	/// changes.
	/// </summary>
	private Graphic[] Graphics;

	private CircleOutline[] OutLines;

	[HideInInspector]
	public bool isPlay;

	private UnityEngine.Events.UnityAction m_FinishCallBack;

	private int PlayIndex;

	/// <summary>
	/// Curve-clock reading taken when playback starts. Evaluation time is the current reading minus
	/// this value.
	/// </summary>
	private float time;

	/// <summary>
	/// Counts the start delay and is reset to 0 once the delay ends.
	/// </summary>
	private float frame;

	private bool isDelay;

	[HideInInspector]
	public int BeforeAniIndex = -1;

	/// <summary>
	/// Copies the keys for PlayIndex and restarts the playback clock. A channel's keys are cleared
	/// when its array has no entry at PlayIndex.
	/// </summary>
	private void SetInfo()
	{
		if (PositionCurve.Length > PlayIndex)
		{
			Position.x = PositionCurve[PlayIndex].x.keys;
			Position.y = PositionCurve[PlayIndex].y.keys;
			Position.z = PositionCurve[PlayIndex].z.keys;
		}
		else
		{
			Position = new VectorKeyFrame();
		}
		if (ScaleCurve.Length > PlayIndex)
		{
			Scale.x = ScaleCurve[PlayIndex].x.keys;
			Scale.y = ScaleCurve[PlayIndex].y.keys;
			Scale.z = ScaleCurve[PlayIndex].z.keys;
		}
		else
		{
			Scale = new VectorKeyFrame();
		}
		if (RotationCurve.Length > PlayIndex)
		{
			Rotation.x = RotationCurve[PlayIndex].x.keys;
			Rotation.y = RotationCurve[PlayIndex].y.keys;
			Rotation.z = RotationCurve[PlayIndex].z.keys;
		}
		else
		{
			Rotation = new VectorKeyFrame();
		}
		if (AlphaCurve.Length > PlayIndex)
		{
			Alpha = AlphaCurve[PlayIndex].keys;
			// Renderers are gathered only when an alpha curve exists for this index.
			if (Graphics == null)
			{
				Graphics = goTarget.GetComponentsInChildren<Graphic>(true);
			}
			if (OutLines == null)
			{
				OutLines = goTarget.GetComponentsInChildren<CircleOutline>(true);
			}
		}
		else
		{
			Alpha = null;
		}
		// A channel with no keys adds 0, so a run with no curves at all ends after the first frame
		// past 0.
		PositionEnd = Mathf.Max(getTimeValue(Position.x), Mathf.Max(getTimeValue(Position.y), getTimeValue(Position.z)));
		ScaleEnd = Mathf.Max(getTimeValue(Scale.x), Mathf.Max(getTimeValue(Scale.y), getTimeValue(Scale.z)));
		RotationEnd = Mathf.Max(getTimeValue(Rotation.x), Mathf.Max(getTimeValue(Rotation.y), getTimeValue(Rotation.z)));
		AlphaEnd = getTimeValue(Alpha);
		TotalEnd = Mathf.Max(Mathf.Max(PositionEnd, ScaleEnd), Mathf.Max(RotationEnd, AlphaEnd));
		time = CurveTime.realtimeSinceStartup;
	}

	/// <summary>
	/// Returns the time of the last key, which AnimationCurve keeps sorted, or 0 for a null or
	/// empty array.
	/// </summary>
	private float getTimeValue(Keyframe[] target)
	{
		float result = 0f;
		if (target != null && target.Length > 0)
		{
			result = target[target.Length - 1].time;
		}
		return result;
	}

	private bool CheckGetEvaluate(Keyframe[] target)
	{
		return target != null && target.Length > 0;
	}

	/// <summary>
	/// Setting isDelay makes Update wait StartDelayTime before restarting the clock.
	/// </summary>
	public void PlayAnimation(int aniIndex = 0, UnityEngine.Events.UnityAction FinishCallBack = null)
	{
		m_FinishCallBack = FinishCallBack;
		BeforeAniIndex = (PlayIndex = (TestMode ? TestPlayIndex : aniIndex));
		SetInfo();
		isDelay = true;
		isPlay = true;
		frame = 0f;
	}

	/// <summary>
	/// Swaps the curve set and restarts the clock, but leaves the callback, the delay and isPlay as
	/// they are.
	/// </summary>
	public void PlayChangeAnimation(int aniIndex)
	{
		BeforeAniIndex = (PlayIndex = (TestMode ? TestPlayIndex : aniIndex));
		SetInfo();
	}

	private void OnEnable()
	{
		if (goTarget == null)
		{
			goTarget = base.gameObject;
		}
		// Enabling always cancels any earlier run; auto-show then plays index 0 with no callback.
		isPlay = false;
		if (EnableAutoShow)
		{
			PlayAnimation();
		}
	}

	private void Update()
	{
		if (!isPlay)
		{
			return;
		}
		if (isDelay)
		{
			// The clock is reset at the end of the delay, so curves start at 0 rather than at the
			// delay length.
			frame += Time.deltaTime;
			if (frame < StartDelayTime)
			{
				return;
			}
			time = CurveTime.realtimeSinceStartup;
			isDelay = false;
			frame = 0f;
		}
		Realtime = CurveTime.realtimeSinceStartup;
		float num = Realtime - time;
		float x = 0f;
		float y = 0f;
		float z = 0f;
		// Evaluates the inspector curve, not the cached keys; the cache only decides whether the
		// axis is animated.
		x = ((!CheckGetEvaluate(Position.x)) ? goTarget.transform.localPosition.x : PositionCurve[PlayIndex].x.Evaluate(num));
		y = ((!CheckGetEvaluate(Position.y)) ? goTarget.transform.localPosition.y : PositionCurve[PlayIndex].y.Evaluate(num));
		z = ((!CheckGetEvaluate(Position.z)) ? goTarget.transform.localPosition.z : PositionCurve[PlayIndex].z.Evaluate(num));
		goTarget.transform.localPosition = new Vector3(x, y, z);
		x = ((!CheckGetEvaluate(Scale.x)) ? goTarget.transform.localScale.x : ScaleCurve[PlayIndex].x.Evaluate(num));
		y = ((!CheckGetEvaluate(Scale.y)) ? goTarget.transform.localScale.y : ScaleCurve[PlayIndex].y.Evaluate(num));
		z = ((!CheckGetEvaluate(Scale.z)) ? goTarget.transform.localScale.z : ScaleCurve[PlayIndex].z.Evaluate(num));
		goTarget.transform.localScale = new Vector3(x, y, z);
		x = ((!CheckGetEvaluate(Rotation.x)) ? goTarget.transform.localEulerAngles.x : RotationCurve[PlayIndex].x.Evaluate(num));
		y = ((!CheckGetEvaluate(Rotation.y)) ? goTarget.transform.localEulerAngles.y : RotationCurve[PlayIndex].y.Evaluate(num));
		z = ((!CheckGetEvaluate(Rotation.z)) ? goTarget.transform.localEulerAngles.z : RotationCurve[PlayIndex].z.Evaluate(num));
		goTarget.transform.localEulerAngles = new Vector3(x, y, z);
		float num2 = 0f;
		Color color = default(Color);
		// Graphics stay cached after an alpha run, and without an alpha curve each color's own
		// alpha is written back.
		if (Graphics != null)
		{
			for (int i = 0; i < Graphics.Length; i++)
			{
				num2 = ((!CheckGetEvaluate(Alpha)) ? Graphics[i].color.a : AlphaCurve[PlayIndex].Evaluate(num));
				// Values at or below 0.0001 snap to exactly 0.
				if (num2 <= 0.0001f)
				{
					num2 = 0f;
				}
				color = Graphics[i].color;
				Graphics[i].color = new Color(color.r, color.g, color.b, num2);
			}
		}
		if (OutLines != null)
		{
			for (int j = 0; j < OutLines.Length; j++)
			{
				num2 = ((!CheckGetEvaluate(Alpha)) ? OutLines[j].effectColor.a : AlphaCurve[PlayIndex].Evaluate(num));
				if (num2 <= 0.0001f)
				{
					num2 = 0f;
				}
				color = OutLines[j].effectColor;
				OutLines[j].effectColor = new Color(color.r, color.g, color.b, num2);
			}
		}
		// Requires elapsed time strictly greater than TotalEnd, so the frame at exactly the end
		// still plays on.
		if (!(num > TotalEnd))
		{
			return;
		}
		switch (AnimationType)
		{
		case EAnimationType.One:
			if (m_FinishCallBack != null)
			{
				m_FinishCallBack();
			}
			isPlay = false;
			if (AnimationEndActiveHide)
			{
				UIHelper.SetActive(this, false);
			}
			break;
		case EAnimationType.Loop:
			// Loop restarts from 0 and never fires the callback.
			time = CurveTime.realtimeSinceStartup;
			break;
		case EAnimationType.PingPong:
			break;
		}
	}

	/// <summary>
	/// Only pauses playback: the target keeps its last values and the callback does not run.
	/// </summary>
	public void StopAnimation()
	{
		isPlay = false;
	}
}
