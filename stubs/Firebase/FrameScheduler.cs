// Part of the Firebase SDK stand-in (the SDK can't be had here): the scheduler that runs the
// stand-in's asynchronous calls and ContinueWithOnMainThread's continuations on the engine's frame loop.
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase
{
	/// <summary>
	/// Runs each queued task on the engine's next frame, on the main thread; never inline.
	/// </summary>
	internal sealed class FrameScheduler : TaskScheduler
	{
		internal static readonly FrameScheduler Instance = new FrameScheduler();

		protected override void QueueTask(Task task)
		{
			EngineLoop.NextFrame(() => TryExecuteTask(task));
		}

		protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
		{
			return false;
		}

		protected override IEnumerable<Task> GetScheduledTasks()
		{
			throw new NotSupportedException();
		}
	}
}
