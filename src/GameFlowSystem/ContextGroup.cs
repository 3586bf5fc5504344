/*
 * A set of contexts of which at most one is current at a time, as a screen stack of one layer.
 * Transition, back, refresh and end requests are queued and run one after the other: a transition
 * leaves and unloads the current context, then loads and enters the new one (each context runs its
 * components' tasks in dependency order). Transitions may save the left context in a history that
 * back transitions return through. Contexts are built on first use by an internal ContextFactory
 * that forwards to the derived CreateContext.
 * Focus: while a group has a context, the current contexts of the groups it has focus priority over
 * are unfocused, which also holds back their queued actions; they are focused again once the group
 * is empty. A static observer hears every request.
 */
using System;
using System.Collections.Generic;

namespace GameFlowSystem
{
	public abstract class ContextGroup {

		/// <summary>
		/// The handler is stored statically, so it hears the requests made to every group.
		/// </summary>
		public interface IClassEventHandler {
			void OnRequestTransition(ContextGroup aContextGroup, uint aContextUid, uint aTransitionId, bool aShouldSaveToHistory);
			void OnRequestBackTransition(ContextGroup aContextGroup, uint aContextUid, uint aTransitionId);
			void OnRequestContextEnd(ContextGroup aContextGroup);
			void OnRequestRefreshTransition(ContextGroup aContextGroup, uint aTransitionId);
		}

		public ContextGroup(Domain aDomain) {
			if (aDomain == null) {
				throw new ArgumentNullException("aDomain");
			}
			mDomain = aDomain;
			mRequestQueue = new TaskQueue(aDomain);
			mContextFactory = new GroupContextFactory(this);
		}

		public Domain Domain {
			get { return mDomain; }
		}

		/// <summary>
		/// Null until the group is added to a ContextSystem.
		/// </summary>
		public ContextSystem ContextSystem {
			get { return mContextSystem; }
		}

		public virtual string Name {
			get { return "No name"; }
		}

		/// <summary>
		/// The uid of the group's context: during a transition the old one until it has unloaded,
		/// then the new one; 0 when the group is empty.
		/// </summary>
		public uint CurrentContextUid {
			get { return mCurrentContextUid; }
		}

		/// <summary>
		/// The context that was current when the running or last request started; 0 if none. A
		/// context being entered compares itself with it (Context.IsEnteringTagGroup).
		/// </summary>
		public uint PreviousContextUid {
			get { return mPreviousContextUid; }
		}

		/// <summary>
		/// The context the running or last request goes to; 0 when it ends the group's context.
		/// </summary>
		public uint NextContextUid {
			get { return mNextContextUid; }
		}

		public static IClassEventHandler ClassEventHandler {
			get { return msClassEventHandler; }
			set { msClassEventHandler = value; }
		}

		/// <summary>
		/// Builds the context on its first request; an unregistered uid throws ArgumentException.
		/// </summary>
		public Context GetContext(uint aContextUid) {
			return mContextFactory.GetContext(aContextUid);
		}

		/// <summary>
		/// Gives this group focus priority over aLowerGroup: while this group has a context, the
		/// context of aLowerGroup is unfocused.
		/// </summary>
		public void AddFocusPriority(ContextGroup aLowerGroup) {
			if (aLowerGroup == null) {
				throw new ArgumentNullException("aLowerGroup");
			}
			if (aLowerGroup == this) {
				throw new ArgumentException("A group cannot have priority over itself.", "aLowerGroup");
			}
			if (!mLowerGroupList.Contains(aLowerGroup)) {
				mLowerGroupList.Add(aLowerGroup);
			}
		}

		/// <summary>
		/// Queues a move to aContextUid. With aSaveToHistory the context left is kept for a later
		/// back transition. A move to the current context re-enters it.
		/// </summary>
		public void RequestTransition(uint aContextUid, uint aTransitionId, bool aSaveToHistory) {
			CheckRegistered(aContextUid);
			if (msClassEventHandler != null) {
				msClassEventHandler.OnRequestTransition(this, aContextUid, aTransitionId, aSaveToHistory);
			}
			PushRequest(RequestKind.eTransition, aContextUid, aTransitionId, aSaveToHistory);
		}

		/// <summary>
		/// Queues a move back through the history: to the last saved context when aContextUid is 0,
		/// else to aContextUid, dropping the history saved after it. Nothing happens when the
		/// history is empty and aContextUid is 0.
		/// </summary>
		public void RequestBackTransition(uint aContextUid, uint aTransitionId) {
			if (aContextUid != 0) {
				CheckRegistered(aContextUid);
			}
			if (msClassEventHandler != null) {
				msClassEventHandler.OnRequestBackTransition(this, aContextUid, aTransitionId);
			}
			PushRequest(RequestKind.eBack, aContextUid, aTransitionId, false);
		}

		/// <summary>
		/// Queues leaving and entering the current context again.
		/// </summary>
		public void RequestRefreshTransition(uint aTransitionId) {
			if (msClassEventHandler != null) {
				msClassEventHandler.OnRequestRefreshTransition(this, aTransitionId);
			}
			PushRequest(RequestKind.eRefresh, 0, aTransitionId, false);
		}

		/// <summary>
		/// Queues leaving and unloading the current context; the group is then empty, its history
		/// is cleared and the groups below it get their focus back.
		/// </summary>
		public void RequestContextEnd() {
			if (msClassEventHandler != null) {
				msClassEventHandler.OnRequestContextEnd(this);
			}
			PushRequest(RequestKind.eEnd, 0, 0, false);
		}

		protected void RegisterContextUid(uint aContextUid) {
			mContextFactory.RegisterContextUid(aContextUid);
		}

		/// <summary>
		/// Returns a new context for a registered uid.
		/// </summary>
		protected abstract Context CreateContext(uint aContextUid);

		private void CheckRegistered(uint aContextUid) {
			if (!mContextFactory.GetContextUidList().Contains(aContextUid)) {
				throw new ArgumentException("Context uid was not registered.", "aContextUid");
			}
		}

		private void PushRequest(RequestKind aKind, uint aContextUid, uint aTransitionId, bool aSaveToHistory) {
			RequestTask lTask = new RequestTask(this);
			lTask.mKind = aKind;
			lTask.mContextUid = aContextUid;
			lTask.mTransitionId = aTransitionId;
			lTask.mSaveToHistory = aSaveToHistory;
			mRequestQueue.Push(lTask);
		}

		/// <summary>
		/// Runs one request when the request queue reaches it; the returned handle is done when
		/// the new context has entered (or the old one has unloaded, for an end).
		/// </summary>
		private TaskHandle RunRequest(RequestTask aRequest) {
			Context lOld = mCurrentContext;
			Context lNew = null;
			switch (aRequest.mKind) {
			case RequestKind.eTransition:
				lNew = GetContext(aRequest.mContextUid);
				if (aRequest.mSaveToHistory && lOld != null && lOld != lNew) {
					mHistory.Add(lOld.ContextUid);
				}
				break;
			case RequestKind.eBack:
				int lIndex = (aRequest.mContextUid == 0) ? mHistory.Count - 1 : mHistory.LastIndexOf(aRequest.mContextUid);
				if (lIndex < 0 && aRequest.mContextUid == 0) {
					return mDomain.DoneTaskHandle;
				}
				lNew = GetContext((lIndex < 0) ? aRequest.mContextUid : mHistory[lIndex]);
				if (lIndex >= 0) {
					mHistory.RemoveRange(lIndex, mHistory.Count - lIndex);
				}
				break;
			case RequestKind.eRefresh:
				lNew = lOld;
				break;
			case RequestKind.eEnd:
				mHistory.Clear();
				break;
			}
			if (lOld == null && lNew == null) {
				return mDomain.DoneTaskHandle;
			}
			mPreviousContextUid = (lOld != null) ? lOld.ContextUid : 0;
			mNextContextUid = (lNew != null) ? lNew.ContextUid : 0;

			MasterTaskHandle lDone = new MasterTaskHandle(mDomain);
			if (lOld == lNew) {
				// Refresh: both actions go on the context's own queue, which runs them in order.
				lOld.PushLeaveActionRequest();
				lOld.PushEnterActionRequest(aRequest.mTransitionId).OnDone(delegate { lDone.TerminateTask(true); });
				return lDone;
			}
			// From here the old context no longer takes focus changes; if it is unfocused now, its
			// leave waits until the groups above give the focus back.
			mCurrentContext = null;
			TaskHandle lLeft = mDomain.DoneTaskHandle;
			if (lOld != null) {
				lOld.PushLeaveActionRequest();
				lLeft = lOld.PushUnloadActionRequestIfNecessary();
			}
			lLeft.OnDone(delegate {
				mCurrentContextUid = (lNew != null) ? lNew.ContextUid : 0;
				SetHoldsContext(lNew != null);
				if (lNew == null) {
					lDone.TerminateTask(true);
					return;
				}
				lNew.PushEnterActionRequest(aRequest.mTransitionId).OnDone(delegate {
					mCurrentContext = lNew;
					// A context entered while a group above holds the focus is unfocused at once.
					if (mUnfocusCount > 0 && mUnfocusedContext == null) {
						mUnfocusedContext = lNew;
						lNew.PushUnfocusActionRequest();
					}
					lDone.TerminateTask(true);
				});
			});
			return lDone;
		}

		/// <summary>
		/// Tells the lower groups when this group starts or stops holding a context.
		/// </summary>
		private void SetHoldsContext(bool aHoldsContext) {
			if (mHoldsContext == aHoldsContext) {
				return;
			}
			mHoldsContext = aHoldsContext;
			foreach (ContextGroup lLowerGroup in mLowerGroupList) {
				if (aHoldsContext) {
					lLowerGroup.OnHigherGroupTookFocus();
				}
				else {
					lLowerGroup.OnHigherGroupReleasedFocus();
				}
			}
		}

		private void OnHigherGroupTookFocus() {
			// Counted, because several higher groups can hold contexts at once.
			if (++mUnfocusCount == 1 && mCurrentContext != null && mUnfocusedContext == null) {
				mUnfocusedContext = mCurrentContext;
				mUnfocusedContext.PushUnfocusActionRequest();
			}
		}

		private void OnHigherGroupReleasedFocus() {
			if (--mUnfocusCount == 0 && mUnfocusedContext != null) {
				mUnfocusedContext.PushFocusActionRequest();
				mUnfocusedContext = null;
			}
		}

		private enum RequestKind {
			eTransition,
			eBack,
			eRefresh,
			eEnd
		}

		private class RequestTask : Task {
			public RequestTask(ContextGroup aOwner) : base(aOwner.Domain) {
				mOwner = aOwner;
			}
			protected override TaskHandle OnStart() {
				return mOwner.RunRequest(this);
			}
			private ContextGroup mOwner;
			public RequestKind mKind;
			public uint mContextUid;
			public uint mTransitionId;
			public bool mSaveToHistory;
		}

		/// <summary>
		/// Lets the existing ContextFactory build this group's contexts through CreateContext.
		/// </summary>
		private class GroupContextFactory : ContextFactory {
			public GroupContextFactory(ContextGroup aContextGroup) : base(aContextGroup) {}
			protected override Context CreateContext(uint aContextUid) {
				return ContextGroup.CreateContext(aContextUid);
			}
		}

		internal ContextSystem mContextSystem;
		private Domain mDomain;
		private TaskQueue mRequestQueue;
		private ContextFactory mContextFactory;
		/// <summary>
		/// The entered context that takes focus changes; null while a transition runs.
		/// </summary>
		private Context mCurrentContext;
		/// <summary>
		/// The context this group unfocused because a higher group holds a context; it gets the
		/// focus back when the last such group is empty, also when a transition away from it is
		/// waiting for that.
		/// </summary>
		private Context mUnfocusedContext;
		private uint mUnfocusCount = 0;
		private bool mHoldsContext = false;
		private uint mCurrentContextUid = 0;
		private uint mPreviousContextUid = 0;
		private uint mNextContextUid = 0;
		private List<uint> mHistory = new List<uint>();
		private List<ContextGroup> mLowerGroupList = new List<ContextGroup>();

		private static IClassEventHandler msClassEventHandler = null;
	}
}
