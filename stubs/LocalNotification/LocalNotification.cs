// Stand-in for the local notifications plug-in's LocalNotification class (the device's
// notification service can't be had here): scheduled notifications are kept, listed and cancelled
// by id; none is ever shown.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

/// <summary>
/// Schedules notifications with the device. Here they are kept in a list (Scheduled) in the order
/// they were scheduled; a notification sent with an id that is already scheduled replaces it, as
/// the device does. Nothing is ever shown: the game is never away from the device here.
/// </summary>
public static class LocalNotification
{
	#region Types

	/// <summary>
	/// Stand-in only: a scheduled notification.
	/// </summary>
	public sealed class ScheduledNotification
	{
		internal ScheduledNotification(int id, DateTime fireTime, long repeatMs, string title, string message)
		{
			Id = id;
			FireTime = fireTime;
			RepeatMs = repeatMs;
			Title = title;
			Message = message;
		}

		public int Id { get; private set; }

		/// <summary>When it is due (UTC).</summary>
		public DateTime FireTime { get; private set; }

		/// <summary>Milliseconds between repeats, or 0 for one that shows once.</summary>
		public long RepeatMs { get; private set; }

		public string Title { get; private set; }
		public string Message { get; private set; }
	}

	#endregion

	#region Fields

	static readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();

	#endregion

	#region Properties

	/// <summary>Stand-in only: the notifications scheduled and not cancelled.</summary>
	public static ReadOnlyCollection<ScheduledNotification> Scheduled
	{
		get { return scheduled.AsReadOnly(); }
	}

	#endregion

	#region Scheduling

	/// <summary>
	/// Schedules a notification to show once, delayMs milliseconds from now.
	/// </summary>
	public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null, string channel = "default")
	{
		Schedule(new ScheduledNotification(id, DateTime.UtcNow.AddMilliseconds(delayMs), 0, title, message));
	}

	/// <summary>
	/// Schedules a notification to show delayMs milliseconds from now, then every timeoutMs.
	/// </summary>
	public static void SendRepeatingNotification(int id, long delayMs, long timeoutMs, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null, string channel = "default")
	{
		Schedule(new ScheduledNotification(id, DateTime.UtcNow.AddMilliseconds(delayMs), timeoutMs, title, message));
	}

	/// <summary>Cancels the notification with this id, if one is scheduled.</summary>
	public static void CancelNotification(int id)
	{
		scheduled.RemoveAll(n => n.Id == id);
	}

	static void Schedule(ScheduledNotification notification)
	{
		CancelNotification(notification.Id);
		scheduled.Add(notification);
	}

	#endregion
}
