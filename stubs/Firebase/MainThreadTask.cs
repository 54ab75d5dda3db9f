// Part of the Firebase SDK stand-in (the SDK can't be had here): the Task<T> that the stand-in's
// asynchronous calls return, run on the engine's frame loop.
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase
{
	/// <summary>
	/// Stand-in only: a Task&lt;T&gt; that completes on the engine's next frame. Its continuations
	/// are Task&lt;T&gt;'s own; ContinueWithOnMainThread runs them on the frame loop.
	/// </summary>
	public sealed class MainThreadTask<T> : Task<T>
	{
		#region Constructor

		internal MainThreadTask(Func<T> function) : base(function)
		{
			Start(FrameScheduler.Instance);
		}

		#endregion
	}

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
