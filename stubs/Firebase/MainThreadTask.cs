// Part of the Firebase SDK stand-in (the SDK can't be had here): the Task<T> that the stand-in's
// asynchronous calls return, run on the engine's frame loop.
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase
{
	/// <summary>
	/// Stand-in only. The SDK returns a plain Task&lt;T&gt;, whose ContinueWith runs its continuation
	/// on a worker thread; the project's callers touch engine objects in their continuations, so
	/// this Task&lt;T&gt; completes on the engine's next frame and runs the continuations given to
	/// ContinueWith on the frame loop too (as the SDK's ContinueWithOnMainThread does). Everything
	/// else is Task&lt;T&gt;'s own.
	/// </summary>
	public sealed class MainThreadTask<T> : Task<T>
	{
		#region Constructor

		internal MainThreadTask(Func<T> function) : base(function)
		{
			Start(FrameScheduler.Instance);
		}

		#endregion

		#region Continuations

		/// <summary>
		/// Runs the continuation on the engine's frame after this task has completed.
		/// </summary>
		public new Task ContinueWith(Action<Task<T>> continuationAction)
		{
			return base.ContinueWith(continuationAction, FrameScheduler.Instance);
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
