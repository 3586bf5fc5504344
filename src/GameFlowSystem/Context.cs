/*
 * Runs one stage's lifecycle as a chain of queued tasks. Load, unload, enter and leave requests go
 * on a default queue, while focus and unfocus go on a separate focus queue. Each request records
 * the status it will leave behind and pushes an executor task. When that task starts, it checks
 * and advances the current status, runs the per-action scheduler holding the components' tasks and
 * dependencies, and completes only when that scheduler finishes. Components and dependencies must
 * be added while the context is unloaded. Unfocusing pauses the default queue until focus returns,
 * and a static observer hears the start and end of every action.
 */
using System;
using System.Collections.Generic;

namespace GameFlowSystem
{
	public class Context {

		/// <summary>
		/// The handler is stored statically, so it is called around every action of every context,
		/// not of one instance.
		/// </summary>
		public interface IClassEventHandler {
			void OnActionStart(Context aContext, ContextAction aAction);
			void OnActionDone(Context aContext, ContextAction aAction);
		}
		
		public Context(Domain aDomain) {
			mDomain = aDomain;
			mDefaultTaskQueue = new TaskQueue(aDomain);
			mFocusTaskQueue = new TaskQueue(aDomain);
			// Builds one scheduler per action value, indexed by the value cast to uint, so the
			// enum values must run from zero to the count minus one.
			foreach(ContextAction lAction in Enum.GetValues(typeof(ContextAction)) ) {
				mTaskSchedulerArray[(uint)lAction] = new TaskScheduler(Domain);
			}
			// Each last-pending handle starts as the domain's done handle, so the IfNecessary
			// methods return a finished handle before anything is queued.
			mLastPendingLoadTask = Domain.DoneTaskHandle;
			mLastPendingUnloadTask = Domain.DoneTaskHandle;
			mLastPendingEnterTask = Domain.DoneTaskHandle;
			mLastPendingLeaveTask = Domain.DoneTaskHandle;
			mLastPendingUnfocusTask = Domain.DoneTaskHandle;
			mLastPendingFocusTask = Domain.DoneTaskHandle;
		}

		public LoadStatus LoadStatus {
			get { return mLoadStatus; }
		}

		public EnterStatus EnterStatus {
			get { return mEnterStatus; }
		}

		public FocusStatus FocusStatus {
			get { return mFocusStatus; }
		}

		public bool IsActive {
			get {
				// Leaving still counts as active; only eNotEntered and any other enter status give
				// false.
				return (mEnterStatus == EnterStatus.eEntering || mEnterStatus == EnterStatus.eEntered || mEnterStatus == EnterStatus.eLeaving);
			}
		}
		
		public uint TransitionId {
			get { return mTransitionId; }
		}
		
		public ContextGroup ContextGroup {
			get { return mContextGroup; }
		}

		public ContextSystem ContextSystem {
			// Returns null while the context belongs to no group.
			get { return (ContextGroup != null) ? ContextGroup.ContextSystem : null; }
		}

		public Domain Domain {
			get { return mDomain; }
		}
		
		public uint ContextUid {
			get { return mContextUid; }
		}
		
		public virtual string Name {
			get { return "No name"; }
		}

		public static IClassEventHandler ClassEventHandler {
			get { return msClassEventHandler; }
			set { msClassEventHandler = value; }
		}
		
		public void Add(ContextComponent aContextComponent) {
			aContextComponent.AttachToContext(this);
		}

		/// <summary>
		/// Makes the task that aFirst returns from GetActionDoneTask a predecessor of aSecond's
		/// start task in this action's scheduler. The overloads below swap either end for a task
		/// chosen by uid.
		/// </summary>
		public void CreateDependency(ContextAction aAction, ContextComponent aFirst, ContextComponent aSecond) {
			VerifyCanAddDependency(aAction, aFirst, aSecond);
			Task l1 = aFirst.GetActionDoneTask(aAction);
			Task l2 = aSecond.GetStartActionTask(aAction);
			CreateTaskDependency(aAction, l1, l2);
		}
		
		public void CreateDependency(ContextAction aAction, ContextComponent aFirst, uint aFirstTaskUid, ContextComponent aSecond) {
			VerifyCanAddDependency(aAction, aFirst, aSecond);
			Task l1 = aFirst.GetActionTask(aAction, aFirstTaskUid);
			Task l2 = aSecond.GetStartActionTask(aAction);
			CreateTaskDependency(aAction, l1, l2);
		}
		
		public void CreateDependency(ContextAction aAction, ContextComponent aFirst, ContextComponent aSecond, uint aSecondTaskUid) {
			VerifyCanAddDependency(aAction, aFirst, aSecond);
			Task l1 = aFirst.GetActionDoneTask(aAction);
			Task l2 = aSecond.GetActionTask(aAction, aSecondTaskUid);
			CreateTaskDependency(aAction, l1, l2);
		}
		
		public void CreateDependency(ContextAction aAction, ContextComponent aFirst, uint aFirstTaskUid, ContextComponent aSecond, uint aSecondTaskUid) {
			VerifyCanAddDependency(aAction, aFirst, aSecond);
			Task l1 = aFirst.GetActionTask(aAction, aFirstTaskUid);
			Task l2 = aSecond.GetActionTask(aAction, aSecondTaskUid);
			CreateTaskDependency(aAction, l1, l2);
		}

		public void AddTag(uint aTag) {
			mTagSet.Add(aTag);
		}
		
		public bool HasTag(uint aTag) {
			return mTagSet.Contains(aTag);
		}
		
		/// <summary>
		/// Requires a group; a previous uid of 0 means there is no previous context. Example: this
		/// context has tag 7 and the previous one also has 7, so the result is false, because play
		/// stays inside the group.
		/// </summary>
		public bool IsEnteringTagGroup(uint aTag) {
			bool lPreviousContextHasTag = false;
			uint lPreviousContextUid = ContextGroup.PreviousContextUid;
			if (lPreviousContextUid != 0) {
				Context lPreviousContext = ContextGroup.GetContext(lPreviousContextUid);
				lPreviousContextHasTag = lPreviousContext.HasTag(aTag);
			}
			return HasTag(aTag) && !lPreviousContextHasTag;
		}

		/// <summary>
		/// Mirrors IsEnteringTagGroup using the next context; a next uid of 0 counts as leaving
		/// when this context has the tag.
		/// </summary>
		public bool IsLeavingTagGroup(uint aTag) {
			bool lNextContextHasTag = false;
			uint lNextContextUid = ContextGroup.NextContextUid;
			if (lNextContextUid != 0) {
				Context lNextContext = ContextGroup.GetContext(lNextContextUid);
				lNextContextHasTag = lNextContext.HasTag(aTag);
			}
			return HasTag(aTag) && !lNextContextHasTag;
		}

		internal TaskHandle PushLoadActionRequest() {
			// Pending status describes the state after all queued tasks run, so later requests
			// decide on queued intent rather than on the current status.
			mPendingLoadStatus = LoadStatus.eLoaded;
			mLastPendingLoadTask = mDefaultTaskQueue.Push(new LoadActionTask(this));
			return mLastPendingLoadTask;
		}
		
		internal TaskHandle PushUnloadActionRequest() {
			mPendingLoadStatus = LoadStatus.eNotLoaded;
			mLastPendingUnloadTask = mDefaultTaskQueue.Push(new UnloadActionTask(this));
			return mLastPendingUnloadTask;
		}
		
		internal TaskHandle PushEnterActionRequest(uint aTransitionId) {
			// Only eNotLoaded triggers an automatic load. Example: on a fresh context this pushes
			// a load task, then an enter task, in that order on the same queue.
			if (mPendingLoadStatus == LoadStatus.eNotLoaded) {
				PushLoadActionRequest();
			}
			mPendingEnterStatus = EnterStatus.eEntered;
			mLastPendingEnterTask = mDefaultTaskQueue.Push(new EnterActionTask(this, aTransitionId));
			return mLastPendingEnterTask;
		}
		
		internal TaskHandle PushLeaveActionRequest() {
			mPendingEnterStatus = EnterStatus.eNotEntered;
			mLastPendingLeaveTask = mDefaultTaskQueue.Push(new LeaveActionTask(this));
			return mLastPendingLeaveTask;
		}
		
		internal TaskHandle PushUnfocusActionRequest() {
			mPendingFocusStatus = FocusStatus.eUnfocused;
			// The focus queue is separate from the default one, so focus changes can still run
			// while unfocusing has paused the default queue.
			mLastPendingUnfocusTask = mFocusTaskQueue.Push(new UnfocusActionTask(this));
			return mLastPendingUnfocusTask;
		}
		
		internal TaskHandle PushFocusActionRequest() {
			mPendingFocusStatus = FocusStatus.eFocused;
			mLastPendingFocusTask = mFocusTaskQueue.Push(new FocusActionTask(this));
			return mLastPendingFocusTask;
		}

		internal TaskHandle PushLoadActionRequestIfNecessary() {
			// Avoids queuing a duplicate load. If one is already pending, the handle of the last
			// load task is returned instead.
			return (mPendingLoadStatus != LoadStatus.eLoaded) ? PushLoadActionRequest() : mLastPendingLoadTask;
		}
		
		internal TaskHandle PushUnloadActionRequestIfNecessary() {
			return (mPendingLoadStatus != LoadStatus.eNotLoaded) ? PushUnloadActionRequest() : mLastPendingUnloadTask;
		}

		private void UpdateLoadStatus(LoadStatus aLoadStatus, EnterStatus aEnterStatus, LoadStatus aNewLoadStatus) {
			CheckStatus(aLoadStatus, aEnterStatus);
			mLoadStatus = aNewLoadStatus;
		}

		private void UpdateEnterStatus(LoadStatus aLoadStatus, EnterStatus aEnterStatus, EnterStatus aNewEnterStatus) {
			CheckStatus(aLoadStatus, aEnterStatus);
			mEnterStatus = aNewEnterStatus;
		}

		private void UpdateFocusStatus(FocusStatus aFocusStatus, FocusStatus aNewFocusStatus) {
			// Any mismatch throws, so an executor started out of order fails in its pre-action
			// step before changing status.
			if (mFocusStatus != aFocusStatus) {
				throw new InvalidOperationException("Focus status is incorrect.");
			}
			mFocusStatus = aNewFocusStatus;
		}
		
		private void CheckStatus(LoadStatus aLoadStatus, EnterStatus aEnterStatus) {
			// Both load and enter status must match exactly, or an InvalidOperationException is
			// thrown.
			if (mLoadStatus != aLoadStatus) {
				throw new InvalidOperationException("Load status is incorrect.");
			}
			if (mEnterStatus != aEnterStatus) {
				throw new InvalidOperationException("Enter status is incorrect.");
			}
		}

		internal void AddTask(ContextAction aAction, Task aTask) {
			// Tasks can only be added while the context is unloaded and not entered; otherwise
			// CheckStatus throws.
			CheckStatus(LoadStatus.eNotLoaded, EnterStatus.eNotEntered);
			mTaskSchedulerArray[(int)aAction].Add(aTask);
		}
		
		internal void CreateTaskDependency(ContextAction aAction, Task aFirst, Task aSecond) {
			mTaskSchedulerArray[(int)aAction].CreateDependency(aFirst, aSecond);
		}
		
		/// <summary>
		/// Throws ArgumentNullException for a null component and InvalidCastException when both
		/// components are the same object or the context is not unloaded.
		/// </summary>
		private void VerifyCanAddDependency(ContextAction aAction, ContextComponent aFirst, ContextComponent aSecond) {
			if (aFirst == null) {
				throw new ArgumentNullException("aFirst");
			}
			if (aSecond == null) {
				throw new ArgumentNullException("aSecond");
			}
			if (Object.ReferenceEquals(aFirst, aSecond)) {
				throw new InvalidCastException("Components must be different");
			}
			if (LoadStatus != LoadStatus.eNotLoaded) {
				throw new InvalidCastException("Load status is incorrect.");
			}
		}
		
		/// <summary>
		/// Base for the six action tasks. Subclasses supply the status transition before and after
		/// running the action's scheduler.
		/// </summary>
		private abstract class ContextActionExecutor : Task {
			protected Context mContext;
			private ContextAction mAction;
			private MasterTaskHandle mMasterTaskHandle;
			private EventHandler mEventHandler;
			protected abstract void OnPreAction();
			protected abstract void OnPostAction();

			public ContextActionExecutor(Context aContext, ContextAction aAction) : base(aContext.Domain) {
				mContext = aContext;
				mAction = aAction;
				mEventHandler = new EventHandler(this);
			}

			protected sealed override TaskHandle OnStart() {
				// Order matters. The observer is notified first, then OnPreAction validates and
				// sets the transitional status before the components' tasks run.
				if (msClassEventHandler != null) {
					msClassEventHandler.OnActionStart(mContext, mAction);
				}
				OnPreAction();
				TaskHandle lTaskHandle = mContext.mTaskSchedulerArray[(uint)mAction].Execute();
				lTaskHandle.AddEventHandler(mEventHandler);
				// The returned master handle stays pending until OnTaskDone terminates it, which
				// keeps the owning queue from starting its next task early.
				mMasterTaskHandle = new MasterTaskHandle(Domain);
				return mMasterTaskHandle;
			}
			
			private void OnTaskDone() {
				// The final status is set before the master handle is terminated, so a queued
				// follow-up task sees the completed status in its own checks.
				OnPostAction();
				mMasterTaskHandle.TerminateTask(true);
				mMasterTaskHandle = null;
				if (msClassEventHandler != null) {
					msClassEventHandler.OnActionDone(mContext, mAction);
				}
			}
			
			private class EventHandler : TaskHandle.IEventHandler {
				private ContextActionExecutor mOwner;
				
				public EventHandler(ContextActionExecutor aOwner) {
					mOwner = aOwner;
				}
				
				/// <summary>
				/// Any status change reported by the scheduler's handle is treated as the action
				/// finishing.
				/// </summary>
				public void OnTaskStatusChanged(TaskHandle aTask) {
					mOwner.OnTaskDone();
				}
				
			}
		}

		private class LoadActionTask : ContextActionExecutor {
			public LoadActionTask(Context aContext) : base(aContext, ContextAction.eLoad) {}
			protected override void OnPreAction() {
				mContext.UpdateLoadStatus(LoadStatus.eNotLoaded, EnterStatus.eNotEntered, LoadStatus.eLoading);
			}
			protected override void OnPostAction() {
				// Sets the field directly, without a check, because OnPreAction already validated
				// the transition.
				mContext.mLoadStatus = LoadStatus.eLoaded;
			}
		}

		private class UnloadActionTask : ContextActionExecutor {
			public UnloadActionTask(Context aContext) : base(aContext, ContextAction.eUnload) {}
			protected override void OnPreAction() {
				mContext.UpdateLoadStatus(LoadStatus.eLoaded, EnterStatus.eNotEntered, LoadStatus.eUnloading);
			}
			protected override void OnPostAction() {
				mContext.mLoadStatus = LoadStatus.eNotLoaded;
			}
		}
		
		private class EnterActionTask : ContextActionExecutor {
			private uint mTransitionId;
			public EnterActionTask(Context aContext, uint aTransitionId) : base(aContext, ContextAction.eEnter) {
				mTransitionId = aTransitionId;
			}
			protected override void OnPreAction() {
				mContext.UpdateEnterStatus(LoadStatus.eLoaded, EnterStatus.eNotEntered, EnterStatus.eEntering);
				// The transition id becomes visible from the start of entering and is reset to 0
				// only after leaving completes.
				mContext.mTransitionId = mTransitionId;
			}
			protected override void OnPostAction() {
				mContext.mEnterStatus = EnterStatus.eEntered;
			}
		}

		private class LeaveActionTask : ContextActionExecutor {
			public LeaveActionTask(Context aContext) : base(aContext, ContextAction.eLeave) {}
			protected override void OnPreAction() {
				mContext.UpdateEnterStatus(LoadStatus.eLoaded, EnterStatus.eEntered, EnterStatus.eLeaving);
			}
			protected override void OnPostAction() {
				mContext.mEnterStatus = EnterStatus.eNotEntered;
				mContext.mTransitionId = 0;
			}
		}

		private class UnfocusActionTask : ContextActionExecutor {
			public UnfocusActionTask(Context aContext) : base(aContext, ContextAction.eUnfocus) {}
			protected override void OnPreAction() {
				// Pausing the default queue happens before the focus check, so load, unload, enter
				// and leave requests wait from now until FocusActionTask finishes.
				mContext.mDefaultTaskQueue.IncrementPauseCounter();
				mContext.UpdateFocusStatus(FocusStatus.eFocused, FocusStatus.eUnfocusing);
			}
			protected override void OnPostAction() {
				mContext.mFocusStatus = FocusStatus.eUnfocused;
			}
		}

		private class FocusActionTask : ContextActionExecutor {
			public FocusActionTask(Context aContext) : base(aContext, ContextAction.eFocus) {}
			protected override void OnPreAction() {
				mContext.UpdateFocusStatus(FocusStatus.eUnfocused, FocusStatus.eFocusing);
			}
			protected override void OnPostAction() {
				mContext.mFocusStatus = FocusStatus.eFocused;
				// Resumes the default queue only after the focused status is set, balancing the
				// increment made when unfocusing began.
				mContext.mDefaultTaskQueue.DecrementPauseCounter();
			}
		}
		
		private LoadStatus mLoadStatus;
		private EnterStatus mEnterStatus;
		private FocusStatus mFocusStatus;
		/// <summary>
		/// These pending fields hold the status expected once queued requests have run; only the
		/// Push methods write them.
		/// </summary>
		private LoadStatus mPendingLoadStatus;
		private EnterStatus mPendingEnterStatus;
		private FocusStatus mPendingFocusStatus;
		internal ContextGroup mContextGroup;
		internal uint mContextUid;
		private Domain mDomain;
		/// <summary>
		/// The array is sized by the number of ContextAction values, one scheduler per action.
		/// </summary>
		private TaskScheduler[] mTaskSchedulerArray = new TaskScheduler[Enum.GetValues(typeof(ContextAction)).Length];
		private uint mTransitionId;
		private HashSet<uint> mTagSet = new HashSet<uint>();
		private TaskQueue mDefaultTaskQueue;
		private TaskQueue mFocusTaskQueue;
		private TaskHandle mLastPendingLoadTask;
		private TaskHandle mLastPendingUnloadTask;
		private TaskHandle mLastPendingEnterTask;
		private TaskHandle mLastPendingLeaveTask;
		private TaskHandle mLastPendingUnfocusTask;
		private TaskHandle mLastPendingFocusTask;
		
		/// <summary>
		/// A single observer is shared by all contexts; setting a new one replaces the previous
		/// handler.
		/// </summary>
		private static IClassEventHandler msClassEventHandler = null;
	}
}
