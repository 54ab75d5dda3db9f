/*
 * Drives a 0–1 tween factor each frame and hands the eased value to subclasses through OnUpdate.
 * Update waits out the delay from the first frame it runs, advances the factor by elapsed time
 * divided by duration, then wraps, reflects or finishes it according to loopStyle, optionally
 * pausing for stay seconds between loop cycles. Play, Toggle, RePlay and Reset steer it through
 * the sign of the per-second step, the factor and the start time. Disabling the component sets
 * ForceStart so the next run restarts, and Begin reuses or adds a subclass on a GameObject.
 */
using UnityEngine;
using UnityEngine.Events;

namespace uTools
{
	public abstract class uTweener : MonoBehaviour
	{

		/// <summary>
		/// The default curve rises from 0 to 1; it is read only when easeType is custom.
		/// </summary>
		public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
		public float duration = 1f;
		public EaseType easeType;
		public LoopStyle loopStyle;
		public float delay;
		public float stay;
		public uTweenerTimeType timeType;

		[SerializeField]
		protected UnityEvent onFinished;
		[SerializeField]
		protected UnityEvent OnFinishedOnceCircleForLoop;
		private bool stayEnable;
		private float mStay;
		private float mDuration;
		private float mFactor;
		/// <summary>
		/// Cached per-second step of the factor, 1/duration; its sign is the play direction.
		/// </summary>
		private float mAmountPerDelta = 1000f;
		private float mAmountPerDeltaStay = 1000f;
		private float mAmountPerDeltaFactor;
		private float mStartTime = -1f;
		private bool bForceStart;
		/// <summary>
		/// nPingPongDelta counts reflections at the top minus those at the bottom; each time it
		/// returns to zero, nPingPongCount records one full round trip.
		/// </summary>
		private int nPingPongCount;
		private int nPingPongDelta;
		private int nPingPongCountLimit;
		protected bool enableTween = true;


		public float AmountPerDelta
		{
			get
			{
				// Recomputed only when duration changes, which also turns a reverse step positive
				// again; for example, a duration of 2 gives 0.5 per second, while zero or negative
				// gives 1000, so the tween ends within a frame.
				if (this.mDuration != this.duration)
				{
					this.mDuration = this.duration;
					this.mAmountPerDelta = ((this.duration <= 0f) ? 1000f : (1f / this.duration));
				}
				return this.mAmountPerDelta;
			}
		}


		public float AmountPerDeltaStay
		{
			get
			{
				if (this.mStay != this.stay)
				{
					this.mStay = this.stay;
					this.mAmountPerDeltaStay = ((this.stay <= 0f) ? 1000f : (1f / this.stay));
				}
				return this.mAmountPerDeltaStay;
			}
		}


		public float CurrentDelta
		{
			get
			{
				uTweenerTimeType uTweenerTimeType = this.timeType;
				// Unscaled ignores Time.timeScale, Fixed uses the physics step, and any other
				// value uses scaled deltaTime.
				if (uTweenerTimeType == uTweenerTimeType.Unscaled)
				{
					return Time.unscaledDeltaTime;
				}
				if (uTweenerTimeType != uTweenerTimeType.Fixed)
				{
					return Time.deltaTime;
				}
				return Time.fixedDeltaTime;
			}
		}


		public float CurrentTime
		{
			get
			{
				uTweenerTimeType uTweenerTimeType = this.timeType;
				if (uTweenerTimeType == uTweenerTimeType.Unscaled)
				{
					return Time.unscaledTime;
				}
				if (uTweenerTimeType != uTweenerTimeType.Fixed)
				{
					return Time.time;
				}
				return Time.fixedTime;
			}
		}


		public float Factor
		{
			get
			{
				return this.mFactor;
			}
			set
			{
				this.mFactor = Mathf.Clamp01(value);
			}
		}


		public bool ForceStart
		{
			get
			{
				return this.bForceStart;
			}
			set
			{
				this.bForceStart = value;
			}
		}


		public int LimitPingPongCount
		{
			get
			{
				return this.nPingPongCountLimit;
			}
			set
			{
				// Setting a limit restarts the counting; a limit of 0 means no limit.
				this.nPingPongDelta = 0;
				this.nPingPongCount = 0;
				this.nPingPongCountLimit = value;
			}
		}


		public float StartTime
		{
			get
			{
				return this.mStartTime;
			}
		}

		private void Start()
		{
			// Runs one Update at once so the starting value is applied on the first frame.
			this.Update();
		}

		private void Update()
		{
			if (!enableTween)
				return;

			float delta = this.CurrentDelta;
			float time = this.CurrentTime;

			// Frames lasting a second or more are skipped instead of jumping the tween forward.
			if (delta >= 1)
				return;

			if (this.mStartTime < 0f)
			{
				// The delay counts from the first frame the tween runs.
				this.mStartTime = time + this.delay;
			}

			if (this.mStartTime <= time)
			{
				if (this.stayEnable)
				{
					// While paused the factor is frozen; mStay climbs at 1/stay per second and the
					// tween resumes once it passes 1.
					this.mStay += this.AmountPerDeltaStay * delta;
					if (this.mStay > 1f)
					{
						this.mStay = 0f;
						this.stayEnable = false;
						if (this.OnFinishedOnceCircleForLoop != null)
						{
							this.OnFinishedOnceCircleForLoop.Invoke();
						}
					}
					else
						return;
				}

				if (this.bForceStart)
				{
					// After a disable, the first frame back only restarts: factor 0, delay
					// reapplied, and the step recomputed on a later read.
					this.mAmountPerDelta = 1000f;
					this.mDuration = 0f;
					this.mStartTime = time + this.delay;
					this.mFactor = 0f;
					this.bForceStart = false;
				}
				else
				{
					this.mAmountPerDeltaFactor = this.AmountPerDelta * delta;
					this.mFactor += this.mAmountPerDeltaFactor;
				}

				if (this.loopStyle == LoopStyle.Loop)
				{
					if (this.mFactor > 1f)
					{
						// Keeps only the fractional part, so 1.3 becomes 0.3.
						this.mFactor -= Mathf.Floor(this.mFactor);
						if (this.OnFinishedOnceCircleForLoop != null)
						{
							this.OnFinishedOnceCircleForLoop.Invoke();
						}

						if (stay > 0f)
						{
							this.stayEnable = true;
							return;
						}
					}
				}
				else if (this.loopStyle == LoopStyle.PingPong)
				{
					if (this.mFactor > 1f)
					{
						this.nPingPongDelta++;
						// Reflects the overshoot, so 1.2 becomes 0.8, and the direction reverses.
						this.mFactor = 1f - (this.mFactor - Mathf.Floor(this.mFactor));
						this.mAmountPerDelta = -this.mAmountPerDelta;
					}
					else if (this.mFactor < 0f)
					{
						this.nPingPongDelta--;
						// A dip to -0.1 reflects to 0.1.
						this.mFactor = -this.mFactor;
						this.mFactor -= Mathf.Floor(this.mFactor);
						this.mAmountPerDelta = -this.mAmountPerDelta;
						if (this.nPingPongDelta == 0)
						{
							this.nPingPongCount++;
						}
						// With a limit of 0 the ping-pong never stops on its own.
						if (this.nPingPongCountLimit != 0 && this.nPingPongCountLimit <= this.nPingPongCount)
						{
							this.nPingPongCount = 0;
							base.enabled = false;
							if (this.onFinished != null)
							{
								this.onFinished.Invoke();
							}
							return;
						}
					}
				}
				if (this.loopStyle == LoopStyle.Once)
				{
					if (this.duration == 0f || this.mFactor > 1f || this.mFactor < 0f)
					{
						// Finishes at the end that was crossed: 0 when running in reverse,
						// otherwise 1.
						this.Sample(this.mFactor < 0f ? 0f : 1f, true);
						base.enabled = false;
						if (this.onFinished != null)
						{
							this.onFinished.Invoke();
						}
						return;
					}
				}

				this.Sample(this.mFactor, false);
			}
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
			// The next Update or Play will restart from the beginning.
			this.bForceStart = true;
		}

		protected virtual void OnUpdate(float _factor, bool _isFinished)
		{
		}

		public static T Begin<T>(GameObject _go, float _duration) where T : uTweener
		{
			T t = _go.GetComponent<T>();
			if (t == null)
			{
				t = _go.AddComponent<T>();
			}
			// Reset runs before duration is assigned, so the given duration replaces the default
			// of 1.
			t.Reset();
			t.duration = _duration;
			t.enabled = true;

			return t;
		}
		[ContextMenu("Set 'From' to current value")]
		public virtual void SetStartToCurrentValue()
		{
		}

		[ContextMenu("Set 'To' to current value")]
		public virtual void SetEndToCurrentValue()
		{
		}
		[ContextMenu("Assume value of 'From'")]
		public virtual void SetCurrentValueToStart()
		{
		}

		[ContextMenu("Assume value of 'To'")]
		public virtual void SetCurrentValueToEnd()
		{
		}

		public void AddFinishedEvent(UnityAction callback)
		{
			if (this.onFinished == null)
				this.onFinished = new UnityEvent();

			this.onFinished.AddListener(callback);
		}

		public void AddFinishedOnceCircleForLoop(UnityAction callback)
		{
			if (this.OnFinishedOnceCircleForLoop == null)
				this.OnFinishedOnceCircleForLoop = new UnityEvent();

			this.OnFinishedOnceCircleForLoop.AddListener(callback);
		}

		public void ClearFinishedEvent()
		{
			if (this.onFinished != null)
				this.onFinished = null;
		}
		public void ClearFinishedOnceCircleForLoop()
		{
			if (this.OnFinishedOnceCircleForLoop != null)
				this.OnFinishedOnceCircleForLoop = null;
		}

		public void Play(PlayDirection dir)
		{
			if (this.bForceStart)
			{
				this.mDuration = 0f;
				this.mStartTime = this.CurrentTime + this.delay;
				// A forced restart begins at the end that matches the direction.
				this.mFactor = (dir == PlayDirection.Reverse) ? 1f : 0f;
				this.bForceStart = false;
			}
			// Only the sign comes from dir; reading AmountPerDelta also refreshes the size if
			// duration changed.
			this.mAmountPerDelta = ((dir == PlayDirection.Reverse) ? (-Mathf.Abs(this.AmountPerDelta)) : Mathf.Abs(this.AmountPerDelta));
			base.enabled = true;
			this.Update();
		}
		[ContextMenu("RePlay")]
		public void RePlay()
		{
			this.mAmountPerDelta = 1000f;
			this.mDuration = 0f;
			// -1 makes the next Update reapply the delay from the current time.
			this.mStartTime = -1f;
			this.mFactor = 0f;
			base.enabled = true;
		}
		/// <summary>
		/// stay, timeType, animationCurve and the ping-pong limit are left as they are.
		/// </summary>
		public void Reset()
		{
			base.enabled = true;
			this.easeType = EaseType.linear;
			this.loopStyle = LoopStyle.Once;
			this.delay = 0f;
			this.duration = 1f;
			this.onFinished = null;
			this.OnFinishedOnceCircleForLoop = null;
			this.mAmountPerDelta = 1000f;
			this.mDuration = 0f;
			this.mStartTime = -1f;
			this.mFactor = 0f;
		}

		public void Sample(float _factor, bool _isFinished)
		{
			float value = Mathf.Clamp01(_factor);

			// The clamped factor goes through the custom curve or the named easing from 0 to 1.
			value = (this.easeType == EaseType.custom) ? this.animationCurve.Evaluate(value) : EaseManager.EasingFromType(0f, 1f, value, this.easeType);
			this.OnUpdate(value, _isFinished);
		}

		public void SetTimeType(int nTimeType)
		{
			timeType = (uTweenerTimeType)nTimeType;
		}
		public void Toggle()
		{
			// Reverses direction from the current factor without restarting.
			this.mAmountPerDelta *= -1f;
			base.enabled = true;
		}
	}
}
