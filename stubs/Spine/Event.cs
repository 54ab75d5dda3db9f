// Stand-in for the Spine runtime's Spine.EventData and Spine.Event (the runtime can't be had here): a named event keyed on an animation's timeline.
using System;

namespace Spine
{
	/// <summary>
	/// The setup data of an event, shared by every firing of it.
	/// </summary>
	public class EventData
	{
		#region Fields
		/// <summary>The event's name. Spine keeps it in this field; the game reads it as e.Data.name.</summary>
		public string name;
		#endregion

		#region Properties
		public string Name { get { return name; } }
		public int Int { get; set; }
		public float Float { get; set; }
		public string String { get; set; }
		#endregion

		#region Constructors
		public EventData(string name)
		{
			if (name == null) throw new ArgumentNullException("name", "name cannot be null.");
			this.name = name;
		}
		#endregion

		public override string ToString() { return name; }
	}

	/// <summary>
	/// One firing of an event: its data, the animation time it is keyed at, and its values.
	/// </summary>
	public class Event
	{
		#region Properties
		public EventData Data { get; private set; }
		/// <summary>The animation time at which the event is keyed.</summary>
		public float Time { get; private set; }
		public int Int { get; set; }
		public float Float { get; set; }
		public string String { get; set; }
		#endregion

		#region Constructors
		public Event(float time, EventData data)
		{
			if (data == null) throw new ArgumentNullException("data", "data cannot be null.");
			Time = time;
			Data = data;
			Int = data.Int;
			Float = data.Float;
			String = data.String;
		}
		#endregion

		public override string ToString() { return Data.Name; }
	}
}
