/*
 * The completion state of a running task. It is pending until it finishes, successfully or not;
 * either way it is then done and stays done. Event handlers hear of the change through the domain,
 * on its next update pass, and a handler added after the end is told as well.
 */
using System;
using System.Collections.Generic;

namespace GameFlowSystem
{
	public class TaskHandle {

		public interface IEventHandler {
			/// <summary>Called once, after the handle is done.</summary>
			void OnTaskStatusChanged(TaskHandle aTaskHandle);
		}

		internal TaskHandle(Domain aDomain) {
			if (aDomain == null) {
				throw new ArgumentNullException("aDomain");
			}
			mDomain = aDomain;
		}

		/// <summary>
		/// True once the task has finished, whether it succeeded or failed.
		/// </summary>
		public bool IsDone {
			get { return mIsDone; }
		}

		internal bool IsFailed {
			get { return mIsDone && !mIsSucceeded; }
		}

		public void AddEventHandler(IEventHandler aEventHandler) {
			if (aEventHandler == null) {
				throw new ArgumentNullException("aEventHandler");
			}
			if (mIsDone) {
				Notify(aEventHandler);
			}
			else {
				mEventHandlerList.Add(aEventHandler);
			}
		}

		/// <summary>
		/// Calls aCallback once the handle is done.
		/// </summary>
		internal void OnDone(Action<TaskHandle> aCallback) {
			AddEventHandler(new CallbackEventHandler(aCallback));
		}

		internal void SetDone(bool aSuccess) {
			if (mIsDone) {
				throw new InvalidOperationException("Task is already done.");
			}
			mIsDone = true;
			mIsSucceeded = aSuccess;
			List<IEventHandler> lEventHandlerList = mEventHandlerList;
			mEventHandlerList = null;
			foreach (IEventHandler lEventHandler in lEventHandlerList) {
				Notify(lEventHandler);
			}
		}

		private void Notify(IEventHandler aEventHandler) {
			mDomain.Post(delegate { aEventHandler.OnTaskStatusChanged(this); });
		}

		private class CallbackEventHandler : IEventHandler {
			public CallbackEventHandler(Action<TaskHandle> aCallback) {
				mCallback = aCallback;
			}
			public void OnTaskStatusChanged(TaskHandle aTaskHandle) {
				mCallback(aTaskHandle);
			}
			private Action<TaskHandle> mCallback;
		}

		private Domain mDomain;
		private bool mIsDone;
		private bool mIsSucceeded;
		private List<IEventHandler> mEventHandlerList = new List<IEventHandler>();
	}
}
