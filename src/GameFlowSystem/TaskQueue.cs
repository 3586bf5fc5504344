/*
 * Runs pushed tasks one at a time in the order they were pushed: the next task starts only after
 * the handle of the previous one is done. While the pause counter is above zero no new task
 * starts; the running one is left to finish. Starting happens on the domain's update pass.
 */
using System;
using System.Collections.Generic;

namespace GameFlowSystem
{
	public class TaskQueue {

		public TaskQueue(Domain aDomain) {
			if (aDomain == null) {
				throw new ArgumentNullException("aDomain");
			}
			mDomain = aDomain;
		}

		/// <summary>
		/// Queues aTask and returns a handle that is done when the task has finished.
		/// </summary>
		public TaskHandle Push(Task aTask) {
			if (aTask == null) {
				throw new ArgumentNullException("aTask");
			}
			Entry lEntry = new Entry();
			lEntry.mTask = aTask;
			lEntry.mTaskHandle = new MasterTaskHandle(mDomain);
			mPendingQueue.Enqueue(lEntry);
			RequestPump();
			return lEntry.mTaskHandle;
		}

		public void IncrementPauseCounter() {
			++mPauseCounter;
		}

		/// <summary>
		/// Resumes the queue when the counter gets back to zero; calls must balance the increments.
		/// </summary>
		public void DecrementPauseCounter() {
			if (mPauseCounter == 0) {
				throw new InvalidOperationException("Pause counter is already zero.");
			}
			if (--mPauseCounter == 0) {
				RequestPump();
			}
		}

		private void RequestPump() {
			if (!mIsPumpPosted) {
				mIsPumpPosted = true;
				mDomain.Post(Pump);
			}
		}

		private void Pump() {
			mIsPumpPosted = false;
			if (mRunningEntry != null || mPauseCounter > 0 || mPendingQueue.Count == 0) {
				return;
			}
			Entry lEntry = mPendingQueue.Dequeue();
			mRunningEntry = lEntry;
			mDomain.StartTask(lEntry.mTask).OnDone(delegate(TaskHandle aTaskHandle) {
				mRunningEntry = null;
				lEntry.mTaskHandle.TerminateTask(!aTaskHandle.IsFailed);
				RequestPump();
			});
		}

		private class Entry {
			public Task mTask;
			public MasterTaskHandle mTaskHandle;
		}

		private Domain mDomain;
		private Queue<Entry> mPendingQueue = new Queue<Entry>();
		private Entry mRunningEntry;
		private uint mPauseCounter = 0;
		private bool mIsPumpPosted = false;
	}
}
