/*
 * Something that is called once per frame while started. Start adds it to its RunnableList,
 * which the context system runs on every update; Stop takes it out again.
 */
using System;

namespace GameFlowSystem
{
	public abstract class Runnable {

		/// <summary>
		/// Called once per frame while running; RunnableList.FrameDuration holds the frame time.
		/// </summary>
		public abstract void Run();

		/// <summary>
		/// The list Start adds this runnable to. Changing it while running takes effect at the
		/// next Start.
		/// </summary>
		public RunnableList RunnableList {
			get { return mRunnableList; }
			set { mRunnableList = value; }
		}

		public bool IsRunning {
			get { return mRunningList != null; }
		}

		public void Start() {
			if (mRunningList != null) {
				return;
			}
			if (mRunnableList == null) {
				throw new InvalidOperationException("Runnable has no runnable list.");
			}
			mRunningList = mRunnableList;
			mRunningList.Add(this);
		}

		public void Stop() {
			if (mRunningList != null) {
				mRunningList.Remove(this);
				mRunningList = null;
			}
		}

		internal bool IsRunningIn(RunnableList aRunnableList) {
			return mRunningList == aRunnableList;
		}

		private RunnableList mRunnableList;
		private RunnableList mRunningList;
	}
}
