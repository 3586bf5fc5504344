/*
 * Runs the task machinery of one context system. Starting queued tasks and telling handlers that
 * a handle has finished are posted as work items and done in order when the owning ContextSystem
 * updates, so a request never runs game code inside its caller. An exception thrown by a task or
 * a handler fails that step only; the first one is rethrown once the update has finished. The
 * domain also hands out uids and the two shared finished handles that tasks return when they have
 * nothing to wait for.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace GameFlowSystem
{
	public class Domain {

		public Domain() {
			mDoneTaskHandle = new TaskHandle(this);
			mDoneTaskHandle.SetDone(true);
			mFailedTaskHandle = new TaskHandle(this);
			mFailedTaskHandle.SetDone(false);
		}

		/// <summary>
		/// A handle that has already finished successfully; returning it ends a task at once.
		/// </summary>
		public TaskHandle DoneTaskHandle {
			get { return mDoneTaskHandle; }
		}

		/// <summary>
		/// A handle that has already finished with a failure. It still counts as done.
		/// </summary>
		public TaskHandle FailedTaskHandle {
			get { return mFailedTaskHandle; }
		}

		/// <summary>
		/// Returns a uid unique in this domain; 0 is never returned, so callers can use it as
		/// "not created yet".
		/// </summary>
		public uint CreateUid() {
			return ++mLastUid;
		}

		internal void Post(Action aWork) {
			mWorkQueue.Enqueue(aWork);
		}

		/// <summary>
		/// Starts a task and returns the handle it is waiting on. A task that throws is reported
		/// and counts as failed.
		/// </summary>
		internal TaskHandle StartTask(Task aTask) {
			try {
				TaskHandle lTaskHandle = aTask.Start();
				return (lTaskHandle != null) ? lTaskHandle : mDoneTaskHandle;
			}
			catch (Exception lException) {
				RecordError(lException);
				return mFailedTaskHandle;
			}
		}

		/// <summary>
		/// Does all posted work, including work posted meanwhile, in the order it was posted.
		/// </summary>
		internal void Update() {
			while (mWorkQueue.Count > 0) {
				Action lWork = mWorkQueue.Dequeue();
				try {
					lWork();
				}
				catch (Exception lException) {
					RecordError(lException);
				}
			}
		}

		internal void RecordError(Exception aException) {
			if (mError == null) {
				mError = ExceptionDispatchInfo.Capture(aException);
			}
		}

		internal void ThrowRecordedError() {
			ExceptionDispatchInfo lError = mError;
			mError = null;
			if (lError != null) {
				lError.Throw();
			}
		}

		private TaskHandle mDoneTaskHandle;
		private TaskHandle mFailedTaskHandle;
		private uint mLastUid = 0;
		private Queue<Action> mWorkQueue = new Queue<Action>();
		private ExceptionDispatchInfo mError;
	}
}
