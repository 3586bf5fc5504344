/*
 * The runnables of one context system, run in the order they were started on each update, with
 * the duration of the frame being run.
 */
using System;
using System.Collections.Generic;

namespace GameFlowSystem
{
	public class RunnableList {

		/// <summary>
		/// The delta time of the current frame, in seconds; set by ContextSystem.Update.
		/// </summary>
		public float FrameDuration {
			get { return mFrameDuration; }
			set { mFrameDuration = value; }
		}

		internal void Add(Runnable aRunnable) {
			mRunnableList.Add(aRunnable);
		}

		internal void Remove(Runnable aRunnable) {
			mRunnableList.Remove(aRunnable);
		}

		/// <summary>
		/// Runs every runnable started before this call and still running when its turn comes. An
		/// exception is reported to the domain and the others still run.
		/// </summary>
		internal void Run(Domain aDomain) {
			foreach (Runnable lRunnable in mRunnableList.ToArray()) {
				if (lRunnable.IsRunningIn(this)) {
					try {
						lRunnable.Run();
					}
					catch (Exception lException) {
						aDomain.RecordError(lException);
					}
				}
			}
		}

		private float mFrameDuration;
		private List<Runnable> mRunnableList = new List<Runnable>();
	}
}
