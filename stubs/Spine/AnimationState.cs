// Stand-in for the Spine runtime's Spine.AnimationState, Spine.AnimationStateData and Spine.TrackEntry (the runtime can't be had here): tracks of animation entries advanced by time, with Spine's Start, End, Complete and Event callbacks; no mixing and no posing (there is no art).
using System;
using System.Collections.Generic;

namespace Spine
{
	/// <summary>
	/// The data an AnimationState plays from.
	/// </summary>
	public class AnimationStateData
	{
		public SkeletonData SkeletonData { get; private set; }

		public AnimationStateData(SkeletonData skeletonData)
		{
			if (skeletonData == null) throw new ArgumentNullException("skeletonData", "skeletonData cannot be null.");
			SkeletonData = skeletonData;
		}
	}

	/// <summary>
	/// Plays animations on tracks. Update advances each track's entry by time and moves on to a
	/// queued entry when its delay is reached; Apply reports what happened since the last Apply: the
	/// events keyed on the animation, and Complete when a non-looping entry reaches its end or a
	/// looping one wraps. As in Spine, a looping entry of length 0 completes on every Apply, and a
	/// non-looping one of length 0 completes on the first Apply after it starts. Start fires when an
	/// entry becomes current, End when it is replaced or cleared. Each callback goes to the entry's
	/// handlers, then to the state's.
	/// </summary>
	public class AnimationState
	{
		#region Delegates
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);
		public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);
		#endregion

		#region Events
		public event TrackEntryDelegate Start;
		public event TrackEntryDelegate End;
		public event TrackEntryDelegate Complete;
		public event TrackEntryEventDelegate Event;
		#endregion

		#region Fields
		private enum EventType { Start, End, Complete, Event }

		private struct Queued
		{
			public EventType type;
			public TrackEntry entry;
			public Spine.Event e;
		}

		private readonly List<TrackEntry> tracks = new List<TrackEntry>();
		private readonly List<Spine.Event> events = new List<Spine.Event>();
		private readonly List<Queued> queue = new List<Queued>();
		private bool draining;
		#endregion

		#region Properties
		public AnimationStateData Data { get; private set; }
		/// <summary>Multiplies the time every track advances by.</summary>
		public float TimeScale { get; set; }
		#endregion

		#region Constructors
		public AnimationState(AnimationStateData data)
		{
			if (data == null) throw new ArgumentNullException("data", "data cannot be null.");
			Data = data;
			TimeScale = 1;
		}
		#endregion

		#region Update / Apply
		/// <summary>
		/// Advances every track by delta seconds (scaled by TimeScale and the entry's TimeScale).
		/// </summary>
		public void Update(float delta)
		{
			delta *= TimeScale;
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry current = tracks[i];
				if (current == null) continue;

				current.animationLast = current.nextAnimationLast;
				current.trackLast = current.nextTrackLast;

				float currentDelta = delta * current.timeScale;
				if (current.delay > 0)
				{
					current.delay -= currentDelta;
					if (current.delay > 0) continue;
					currentDelta = -current.delay;
					current.delay = 0;
				}

				TrackEntry next = current.next;
				if (next != null)
				{
					// The queued entry starts once the current one has been applied past its delay.
					float nextTime = current.trackLast - next.delay;
					if (nextTime >= 0)
					{
						next.delay = 0;
						next.trackTime = nextTime + delta * next.timeScale;
						current.trackTime += currentDelta;
						SetCurrent(i, next);
						continue;
					}
				}
				else if (current.trackLast >= current.trackEnd)
				{
					tracks[i] = null;
					Enqueue(EventType.End, current, null);
					continue;
				}
				current.trackTime += currentDelta;
			}
			Drain();
		}

		/// <summary>
		/// Reports, for each track, the events keyed since the last Apply and the entry's completion.
		/// Returns true when any track was applied.
		/// </summary>
		public bool Apply(Skeleton skeleton)
		{
			if (skeleton == null) throw new ArgumentNullException("skeleton", "skeleton cannot be null.");
			bool applied = false;
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry current = tracks[i];
				if (current == null || current.delay > 0) continue;
				applied = true;

				float animationTime = current.AnimationTime;
				events.Clear();
				if (current.animation.Events != null)
					current.animation.Events.Apply(current.animationLast, animationTime, events);
				QueueEvents(current, animationTime);
				events.Clear();

				current.nextAnimationLast = animationTime;
				current.nextTrackLast = current.trackTime;
			}
			Drain();
			return applied;
		}

		private void QueueEvents(TrackEntry entry, float animationTime)
		{
			float animationEnd = entry.animationEnd;
			float duration = animationEnd;
			float trackLastWrapped = entry.trackLast % duration;

			// Events before the end of a wrapped loop come before Complete.
			int i = 0, n = events.Count;
			for (; i < n; i++)
			{
				Spine.Event e = events[i];
				if (e.Time < trackLastWrapped) break;
				if (e.Time > animationEnd) continue;
				Enqueue(EventType.Event, entry, e);
			}

			bool complete;
			if (entry.loop)
				complete = duration == 0 || trackLastWrapped > entry.trackTime % duration;
			else
				complete = animationTime >= animationEnd && entry.animationLast < animationEnd;
			if (complete) Enqueue(EventType.Complete, entry, null);

			for (; i < n; i++)
			{
				Spine.Event e = events[i];
				if (e.Time < 0) continue;
				Enqueue(EventType.Event, entry, e);
			}
		}
		#endregion

		#region Tracks
		/// <summary>Ends every track.</summary>
		public void ClearTracks()
		{
			bool wasDraining = draining;
			draining = true;
			for (int i = 0; i < tracks.Count; i++) ClearTrack(i);
			tracks.Clear();
			draining = wasDraining;
			Drain();
		}

		/// <summary>Ends the track's entry and drops the entries queued after it.</summary>
		public void ClearTrack(int trackIndex)
		{
			if (trackIndex < 0 || trackIndex >= tracks.Count) return;
			TrackEntry current = tracks[trackIndex];
			if (current == null) return;

			Enqueue(EventType.End, current, null);
			current.next = null;
			tracks[trackIndex] = null;
			Drain();
		}

		/// <summary>Plays the named animation on the track now, replacing what it plays.</summary>
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			return SetAnimation(trackIndex, FindAnimation(animationName), loop);
		}

		/// <summary>Plays the animation on the track now, replacing what it plays.</summary>
		public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
		{
			if (animation == null) throw new ArgumentNullException("animation", "animation cannot be null.");
			TrackEntry current = ExpandToIndex(trackIndex);
			if (current != null) current.next = null;

			TrackEntry entry = NewTrackEntry(trackIndex, animation, loop);
			SetCurrent(trackIndex, entry);
			Drain();
			return entry;
		}

		/// <summary>
		/// Queues the named animation after the track's last entry. A delay of 0 or less starts it
		/// when the last entry ends (its length, or the end of its current loop), plus the delay.
		/// </summary>
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			return AddAnimation(trackIndex, FindAnimation(animationName), loop, delay);
		}

		/// <summary>Queues the animation after the track's last entry.</summary>
		public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
		{
			if (animation == null) throw new ArgumentNullException("animation", "animation cannot be null.");
			TrackEntry last = ExpandToIndex(trackIndex);
			if (last != null)
			{
				while (last.next != null) last = last.next;
			}

			TrackEntry entry = NewTrackEntry(trackIndex, animation, loop);
			if (last == null)
			{
				SetCurrent(trackIndex, entry);
				Drain();
			}
			else
			{
				last.next = entry;
				if (delay <= 0)
				{
					float duration = last.animationEnd;
					if (duration != 0)
					{
						if (last.loop) delay += duration * (1 + (int)(last.trackTime / duration));
						else delay += duration;
					}
					else
						delay = 0;
				}
			}
			entry.delay = delay;
			return entry;
		}

		/// <summary>The entry the track plays, or null.</summary>
		public TrackEntry GetCurrent(int trackIndex)
		{
			return (trackIndex >= 0 && trackIndex < tracks.Count) ? tracks[trackIndex] : null;
		}
		#endregion

		#region Helpers
		private Animation FindAnimation(string animationName)
		{
			Animation animation = Data.SkeletonData.FindAnimation(animationName);
			if (animation == null) throw new ArgumentException("Animation not found: " + animationName, "animationName");
			return animation;
		}

		private TrackEntry ExpandToIndex(int index)
		{
			if (index < tracks.Count) return tracks[index];
			while (tracks.Count <= index) tracks.Add(null);
			return null;
		}

		private TrackEntry NewTrackEntry(int trackIndex, Animation animation, bool loop)
		{
			TrackEntry entry = new TrackEntry();
			entry.trackIndex = trackIndex;
			entry.animation = animation;
			entry.loop = loop;
			entry.animationEnd = animation.Duration;
			return entry;
		}

		private void SetCurrent(int index, TrackEntry entry)
		{
			TrackEntry from = tracks[index];
			tracks[index] = entry;
			if (from != null) Enqueue(EventType.End, from, null);
			Enqueue(EventType.Start, entry, null);
		}

		private void Enqueue(EventType type, TrackEntry entry, Spine.Event e)
		{
			queue.Add(new Queued { type = type, entry = entry, e = e });
		}

		/// <summary>
		/// Calls the queued callbacks in order. A callback that changes the state queues more, which
		/// this same pass calls.
		/// </summary>
		private void Drain()
		{
			if (draining) return;
			draining = true;
			try
			{
				for (int i = 0; i < queue.Count; i++)
				{
					Queued q = queue[i];
					switch (q.type)
					{
						case EventType.Start:
							q.entry.OnStart();
							if (Start != null) Start(q.entry);
							break;
						case EventType.End:
							q.entry.OnEnd();
							if (End != null) End(q.entry);
							break;
						case EventType.Complete:
							q.entry.OnComplete();
							if (Complete != null) Complete(q.entry);
							break;
						case EventType.Event:
							q.entry.OnEvent(q.e);
							if (Event != null) Event(q.entry, q.e);
							break;
					}
				}
			}
			finally
			{
				queue.Clear();
				draining = false;
			}
		}
		#endregion
	}

	/// <summary>
	/// One animation played on a track, with its own callbacks.
	/// </summary>
	public class TrackEntry
	{
		#region Fields
		internal Animation animation;
		internal TrackEntry next;
		internal int trackIndex;
		internal bool loop;
		internal float delay, trackTime, trackLast = -1, nextTrackLast = -1, trackEnd = float.MaxValue;
		internal float animationEnd, animationLast = -1, nextAnimationLast = -1;
		internal float timeScale = 1;
		#endregion

		#region Events
		public event AnimationState.TrackEntryDelegate Start;
		public event AnimationState.TrackEntryDelegate End;
		public event AnimationState.TrackEntryDelegate Complete;
		public event AnimationState.TrackEntryEventDelegate Event;
		#endregion

		#region Properties
		public int TrackIndex { get { return trackIndex; } }
		public Animation Animation { get { return animation; } }
		public bool Loop { get { return loop; } set { loop = value; } }
		/// <summary>Seconds before this entry starts, counted down by Update.</summary>
		public float Delay { get { return delay; } set { delay = value; } }
		/// <summary>Seconds this entry has played.</summary>
		public float TrackTime { get { return trackTime; } set { trackTime = value; } }
		public float TimeScale { get { return timeScale; } set { timeScale = value; } }
		/// <summary>The entry queued to play after this one, or null.</summary>
		public TrackEntry Next { get { return next; } }
		/// <summary>True once the entry has played its animation's length.</summary>
		public bool IsComplete { get { return trackTime >= animationEnd; } }

		/// <summary>The animation time for the track time: wrapped when looping, held at the end when not.</summary>
		public float AnimationTime
		{
			get
			{
				if (loop)
				{
					if (animationEnd == 0) return 0;
					return trackTime % animationEnd;
				}
				return Math.Min(trackTime, animationEnd);
			}
		}
		#endregion

		#region Callbacks
		internal void OnStart() { if (Start != null) Start(this); }
		internal void OnEnd() { if (End != null) End(this); }
		internal void OnComplete() { if (Complete != null) Complete(this); }
		internal void OnEvent(Spine.Event e) { if (Event != null) Event(this, e); }
		#endregion

		public override string ToString() { return animation == null ? "<none>" : animation.Name; }
	}
}
