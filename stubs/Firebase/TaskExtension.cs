// Part of the Firebase SDK stand-in (the SDK can't be had here): Firebase.Extensions' task
// continuation on the engine's main thread.
using System;
using System.Threading.Tasks;

namespace Firebase.Extensions
{
	/// <summary>
	/// Stand-in only: continuations that run on the engine's frame loop, on the main thread.
	/// </summary>
	public static class TaskExtension
	{
		/// <summary>
		/// Runs the continuation on the engine's frame after the task has completed.
		/// </summary>
		public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
		{
			return task.ContinueWith(continuation, FrameScheduler.Instance);
		}
	}
}
