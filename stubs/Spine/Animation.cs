// Stand-in for the Spine runtime's Spine.Animation and Spine.EventTimeline (the runtime can't be had here): an animation's name, length and keyed events, no bone timelines (there is no art).
using System;
using System.Collections.Generic;

namespace Spine
{
	/// <summary>
	/// A named animation with its length in seconds. An animation whose art can't be had has length
	/// 0 and no events; data may give it a length and an event timeline.
	/// </summary>
	public class Animation
	{
		#region Properties
		public string Name { get; private set; }
		/// <summary>Length in seconds.</summary>
		public float Duration { get; set; }
		/// <summary>The events keyed on this animation, or null when it has none.</summary>
		public EventTimeline Events { get; set; }
		#endregion

		#region Constructors
		public Animation(string name, float duration)
		{
			if (name == null) throw new ArgumentNullException("name", "name cannot be null.");
			Name = name;
			Duration = duration;
		}
		#endregion

		public override string ToString() { return Name; }
	}

	/// <summary>
	/// The events of an animation, each keyed at a time, in time order.
	/// </summary>
	public class EventTimeline
	{
		#region Fields
		private readonly float[] frames;
		private readonly Event[] events;
		#endregion

		#region Properties
		public int FrameCount { get { return frames.Length; } }
		public float[] Frames { get { return frames; } }
		public Event[] Events { get { return events; } }
		#endregion

		#region Constructors
		public EventTimeline(int frameCount)
		{
			frames = new float[frameCount];
			events = new Event[frameCount];
		}
		#endregion

		/// <summary>Sets one key; keys must be set in time order.</summary>
		public void SetFrame(int frameIndex, Event e)
		{
			frames[frameIndex] = e.Time;
			events[frameIndex] = e;
		}

		/// <summary>Adds the events keyed after lastTime up to and including time.</summary>
		public void Apply(float lastTime, float time, List<Event> firedEvents)
		{
			int frameCount = frames.Length;
			if (frameCount == 0) return;

			if (lastTime > time)
			{
				// Fire the events after lastTime of a looped animation, then those from the start.
				Apply(lastTime, int.MaxValue, firedEvents);
				lastTime = -1f;
			}
			else if (lastTime >= frames[frameCount - 1])
				return;
			if (time < frames[0]) return;

			int frame = 0;
			if (lastTime >= frames[0])
			{
				while (frame < frameCount && frames[frame] <= lastTime) frame++;
			}
			for (; frame < frameCount && time >= frames[frame]; frame++)
				firedEvents.Add(events[frame]);
		}
	}
}
