/*
 * Gives a game object a place in a context's load, unload, enter, leave, unfocus and focus actions
 * by turning each action into a chain of tasks that the context schedules: a start task, the
 * component's own numbered action tasks, then a done task. AttachToContext builds these tasks for
 * each status category that has tasks or must run, and then wires in any dependencies queued
 * earlier with CreateDependency. The start and done tasks check and advance the component's own
 * status values through static transition tables. The same transitions adjust a reference count
 * that starts and stops a proxy, which calls Run every frame. A category with no tasks reports the
 * context's status instead of its own.
 */
using System;
using System.Collections.Generic;

namespace GameFlowSystem
{
    // ActionTaskCount: Represents the number of tasks of each action.
    // Actions without tasks may elide their start and done tasks.
    public class ContextComponent
    {
        /// <summary>
        /// Task counts and run scope are fixed from here on; the run scope is a set of flags tested
        /// with bitwise and against the run-scope tables below.
        /// </summary>
        public ContextComponent(ActionTaskCount aActionTaskCount, ContextRunScope aRunScope = ContextRunScope.eRunNever)
        {
            mActionTaskCount = aActionTaskCount;
            mRunScope = aRunScope;
            mRunnableRefCount = 0;

            // These starting values are the ones the start table expects, so the first load, enter
            // or unfocus passes its status check.
            mContextStatusValueArray[(uint)ContextStatusCategory.eLoadStatus] = (uint)LoadStatus.eUnloaded;
            mContextStatusValueArray[(uint)ContextStatusCategory.eEnterStatus] = (uint)EnterStatus.eLeft;
            mContextStatusValueArray[(uint)ContextStatusCategory.eFocusStatus] = (uint)FocusStatus.eFocused;

            // Every action gets an empty task holder and dependency list up front, so later
            // lookups by action never meet a null entry.
            foreach (ContextAction action in Enum.GetValues(typeof(ContextAction)))
            {
                mActionTasksArray[(uint)action] = new ActionTasks();
                mActionTaskDependencyArray[(uint)action] = new List<TaskDependency>();
            }

            mRunnableProxy = new RunnableProxy(this);
        }

		/// <summary>
		/// Returns the component's own load status, except when it is attached and has no load
		/// tasks; then it mirrors the context and counts loading as loaded. Example: with no load
		/// tasks, a context in eLoading gives eLoaded and one in eUnloading gives eUnloaded.
		/// </summary>
		public LoadStatus LoadStatus
		{
			get
			{
                LoadStatus status = (LoadStatus)mContextStatusValueArray[(uint)ContextStatusCategory.eLoadStatus];

                if (mContext != null && !IsActionConfigPairValid(ContextStatusCategory.eLoadStatus))
                {
                    // We don't create a start and terminate action, so update forwards
                    LoadStatus contextStatus = mContext.LoadStatus;
                    status = (contextStatus == LoadStatus.eLoading || contextStatus == LoadStatus.eLoaded) ? LoadStatus.eLoaded : LoadStatus.eUnloaded;
                }

                return status;
            }
		}

		/// <summary>
		/// Same rule as LoadStatus: without enter tasks, a context that is entering or entered
		/// reads as eEntered, and any other value reads as eLeft.
		/// </summary>
		public EnterStatus EnterStatus
		{
			get
			{
                EnterStatus status = (EnterStatus)mContextStatusValueArray[(uint)ContextStatusCategory.eEnterStatus];

                if (mContext != null && !IsActionConfigPairValid(ContextStatusCategory.eEnterStatus))
                {
                    // Similar to LoadStatus
                    EnterStatus contextStatus = mContext.EnterStatus;
                    status = (contextStatus == EnterStatus.eEntering || contextStatus == EnterStatus.eEntered) ? EnterStatus.eEntered : EnterStatus.eLeft;
                }

                return status;
            }
		}

		/// <summary>
		/// Without focus tasks, a context that is unfocusing or unfocused reads as eUnfocused, and
		/// any other value reads as eFocused, which matches the component's initial eFocused.
		/// </summary>
		public FocusStatus FocusStatus
		{
			get
			{
                FocusStatus status = (FocusStatus)mContextStatusValueArray[(uint)ContextStatusCategory.eFocusStatus];

                if (mContext != null && !IsActionConfigPairValid(ContextStatusCategory.eFocusStatus))
                {
                    // Similar to LoadStatus
                    FocusStatus contextStatus = mContext.FocusStatus;
                    status = (contextStatus == FocusStatus.eUnfocusing || contextStatus == FocusStatus.eUnfocused) ? FocusStatus.eUnfocused : FocusStatus.eFocused;
                }

                return status;
			}
		}

        public Context Context
        {
            get { return mContext; }
        }

        /// <summary>
        /// Null until AttachToContext has run; ContextSystem follows the same chain one step
        /// further.
        /// </summary>
        public ContextGroup ContextGroup
        {
            get { return (this.Context != null) ? this.Context.ContextGroup : null; }
        }

        public ContextSystem ContextSystem
        {
            get { return (this.ContextGroup != null) ? this.ContextGroup.ContextSystem : null; }
        }

        /// <summary>
        /// Every task constructor and every default action method reads Domain, so all of them need
        /// an attached context.
        /// </summary>
        public Domain Domain
        {
            get { return (this.Context != null) ? this.Context.Domain : null; }
        }

        public virtual string Name
        {
            get { return "No name"; }
        }

        /// <summary>
        /// Called last in AttachToContext, after all tasks and queued dependencies exist, so an
        /// override can rely on the task graph being complete.
        /// </summary>
        protected virtual void OnAddedToContext() {}

        // Protected Action Methods
        // Define task execution for the load, unload, enter, leave, unfocus and focus actions.
        protected virtual TaskHandle Load(uint aActionTaskUid) { return this.Domain.DoneTaskHandle; }
        /// <summary>
        /// Like Load, OnActionTask calls each of these once per task uid of its action, with uids
        /// from 0 up to that action's count in ActionTaskCount minus one. Returning the domain's
        /// done handle ends the task at once.
        /// </summary>
        protected virtual TaskHandle Unload(uint aActionTaskUid) { return this.Domain.DoneTaskHandle; }
        protected virtual TaskHandle Enter(uint aActionTaskUid) { return this.Domain.DoneTaskHandle; }
        protected virtual TaskHandle Leave(uint aActionTaskUid) { return this.Domain.DoneTaskHandle; }
        protected virtual TaskHandle Unfocus(uint aActionTaskUid) { return this.Domain.DoneTaskHandle; }
        protected virtual TaskHandle Focus(uint aActionTaskUid) { return this.Domain.DoneTaskHandle; }

        // Protected Runnable Methods
        // Define what to do on each frame when the context component is running.
        protected virtual void Run(float aDeltaTime) {}

        // Protected Utility Methods
        protected void CreateDependency(ContextAction aAction, uint aFirstTaskUid, uint aSecondTaskUid)
        {
            // Dependencies are only queued here; AttachToContext resolves the uids to that
            // action's tasks. A uid that is not below the action's task count makes attaching
            // throw ArgumentOutOfRangeException. Example: CreateDependency(eLoad, 0, 1) orders
            // load task 0 before load task 1.
            if (mContext != null)
            {
                throw new System.InvalidOperationException("Cannot add task dependencies once a component is attached to a context.");
            }
            mActionTaskDependencyArray[(uint)aAction].Add(new TaskDependency(aFirstTaskUid, aSecondTaskUid));
        }

        // Typedefs
        public class ActionTaskCount
        {
            /// <summary>
            /// Stores one count per action, indexed by the ContextAction value. A count of 0 means
            /// the action has only its start and done tasks, when the category gets tasks at all.
            /// </summary>
            public ActionTaskCount(uint aLoad, uint aUnload, uint aEnter, uint aLeave, uint aUnfocus, uint aFocus)
            {
                mActionCountArray[(uint)ContextAction.eLoad] = aLoad;
                mActionCountArray[(uint)ContextAction.eUnload] = aUnload;
                mActionCountArray[(uint)ContextAction.eEnter] = aEnter;
                mActionCountArray[(uint)ContextAction.eLeave] = aLeave;
                mActionCountArray[(uint)ContextAction.eUnfocus] = aUnfocus;
                mActionCountArray[(uint)ContextAction.eFocus] = aFocus;
            }

            /// <summary>Counts only enter tasks (aQueue) and leave tasks (aStack).</summary>
            public ActionTaskCount(uint aQueue = 0, uint aStack = 0) : this(0, 0, aQueue, aStack, 0, 0) {}

            public uint GetActionTaskCount(ContextAction aAction)
            {
                return mActionCountArray[(uint)aAction];
            }

            /// <summary>
            /// Sized from the ContextAction enum, so each action value indexes its own slot.
            /// </summary>
            uint[] mActionCountArray = new uint[Enum.GetValues(typeof(ContextAction)).Length];
        }

        // Private Action Methods
        TaskHandle OnStartAction(ContextAction aAction)
        {
            // Runs as the start task. The category's status must equal the table's expected value,
            // otherwise InvalidOperationException is thrown. Example: starting eLoad needs
            // eUnloaded and then sets eLoading.
            ActionParams actionParams = msStartActionParams[(uint)aAction];

            if (mContextStatusValueArray[(uint)actionParams.statusCategory] != actionParams.expectedStatusValue)
            {
                throw new System.InvalidOperationException("Expected status value is incorrect");
            }

            // The class handler is called before the status changes, so it still sees the old
            // value.
            if (msClassEventHandler != null)
            {
                msClassEventHandler.OnActionStart(this, aAction);
            }

            mContextStatusValueArray[(uint)actionParams.statusCategory] = actionParams.newStatusValue;
            // The run-scope change for this start is deferred. Only OnActionTask consumes the
            // flag, after the first action task's work method returns; with zero tasks for this
            // action, no OnActionTask runs for it, so the change is applied here.
            if (mActionTaskCount.GetActionTaskCount(aAction) > 0u)
            {
                mMustUpdateRunnableState = true;
            }
            else
            {
                UpdateRunnableState(msStartActionRunScopeParams[(uint)aAction]);
            }

            return this.Domain.DoneTaskHandle;
        }

        /// <summary>
        /// Runs as each numbered action task: it notifies the class handler, dispatches to the
        /// matching virtual method and returns that method's handle.
        /// </summary>
        TaskHandle OnActionTask(ContextAction aAction, uint aActionTaskUid)
        {
            if (msClassEventHandler != null)
            {
                msClassEventHandler.OnActionTask(this, aAction, aActionTaskUid);
            }

            // This stays the failed handle only if the action matches none of the branches below.
            TaskHandle taskHandle = this.Domain.FailedTaskHandle;

            if (aAction == ContextAction.eLoad)
            {
                taskHandle = Load(aActionTaskUid);
            }
            else if (aAction == ContextAction.eUnload)
            {
                taskHandle = Unload(aActionTaskUid);
            }
            else if (aAction == ContextAction.eEnter)
            {
                taskHandle = Enter(aActionTaskUid);
            }
            else if (aAction == ContextAction.eLeave)
            {
                taskHandle = Leave(aActionTaskUid);
            }
            else if (aAction == ContextAction.eUnfocus)
            {
                taskHandle = Unfocus(aActionTaskUid);
            }
            else if (aAction == ContextAction.eFocus)
            {
                taskHandle = Focus(aActionTaskUid);
            }

            // Only the first action task after a start finds the flag set; it is cleared here, so
            // later tasks of the same action skip the update. The update runs after Load, Enter or
            // the other work method has returned, so the proxy can start only after that call.
            if (mMustUpdateRunnableState)
            {
                mMustUpdateRunnableState = false;
                UpdateRunnableState(msStartActionRunScopeParams[(uint)aAction]);
            }

            return taskHandle;
        }

        TaskHandle OnActionDone(ContextAction aAction)
        {
            // Runs as the done task, which is ordered after every action task of the action. The
            // status must still hold the in-progress value set by the start. Example: finishing
            // eLoad needs eLoading and sets eLoaded.
            ActionParams actionParams = msTerminateActionParams[(uint)aAction];

            if (mContextStatusValueArray[(uint)actionParams.statusCategory] != actionParams.expectedStatusValue)
            {
                throw new System.InvalidOperationException("Expected status value is incorrect");
            }

            mContextStatusValueArray[(uint)actionParams.statusCategory] = actionParams.newStatusValue;

            // Do this before event handler call so handler can start a context on stop
            UpdateRunnableState(msTerminateActionRunScopeParams[(uint)aAction]);

            if (msClassEventHandler != null)
            {
                msClassEventHandler.OnActionDone(this, aAction);
            }

            return this.Domain.DoneTaskHandle;
        }

        // UpdateRunnableState
        // Updates runnable state and starts or stops the runnable proxy.
        void UpdateRunnableState(ActionRunScopeParams aActionRunScopeParams)
        {
            // Check if the runnable ref count should be updated
            if ((mRunScope & aActionRunScopeParams.incrementCondition) != 0)
            {
                // Each run-scope flag a transition matches adds or removes one reference. Example
                // with a run scope containing eRunWhenLoaded: finishing load raises the count to 1
                // and starts the proxy, and starting unload drops it back to 0 and stops it. With
                // eRunWhenLoading instead, starting load gives 1 and finishing load gives 0.
                ++mRunnableRefCount;
            }

            if ((mRunScope & aActionRunScopeParams.decrementCondition) != 0)
            {
                // Both steps can apply in one call. With eRunWhenLoaded and eRunWhenUnloading set,
                // starting unload adds one and removes one, so the count stays 1 and the proxy
                // keeps running with no stop and restart.
                --mRunnableRefCount;
            }

            // Start or stop the runnable proxy if necessary
            if (mRunnableRefCount > 0u)
            {
                // Starting happens only when the count becomes positive while the proxy is
                // stopped. The handler is told before StartRunning, so it runs before the proxy
                // joins the list.
                if (!mRunnableProxy.IsRunning)
                {
                    if (msClassEventHandler != null)
                    {
                        msClassEventHandler.OnStartRunning(this);
                    }
                    StartRunning();
                }
            }
            else if (mRunnableProxy.IsRunning)
            {
                // Stop comes before OnStopRunning, so the handler sees the proxy already stopped.
                mRunnableProxy.Stop();

                if (msClassEventHandler != null)
                {
                    msClassEventHandler.OnStopRunning(this);
                }
            }
        }

        // Action config pairs
        // Start, action and done tasks are only created for a status category when its actions have tasks or
        // when the component must run in that category.
        bool ShouldCreateActionConfigPair(ContextStatusCategory aStatusCategory)
        {
            // Example: counts (0, 0, 2, 0, 0, 0) with a run scope holding eRunWhenLoaded create
            // the load pair because it must run and the enter pair because enter has tasks, but no
            // focus pair.
            StatusCategoryActionPair actionPair = msStatusCategoryActionPairArray[(uint)aStatusCategory];
            uint firstTaskCount = mActionTaskCount.GetActionTaskCount(actionPair.firstAction);
            uint secondTaskCount = mActionTaskCount.GetActionTaskCount(actionPair.secondAction);
            bool mustRun = (mRunScope & msStatusCategoryRunScopeArray[(uint)aStatusCategory]) != 0;
            return firstTaskCount > 0u || secondTaskCount > 0u || mustRun;
        }

        void SetupActionConfigPair(ContextStatusCategory aStatusCategory)
        {
            // Builds both actions of a category together and at most once, because the marker
            // IsActionConfigPairValid checks is set in the same step.
            if (!IsActionConfigPairValid(aStatusCategory))
            {
                StatusCategoryActionPair actionPair = msStatusCategoryActionPairArray[(uint)aStatusCategory];
                CreateActionTasks(actionPair.firstAction);
                CreateActionTasks(actionPair.secondAction);
            }
        }

        void CreateActionTasks(ContextAction aAction)
        {
            ActionTasks actionTasks = mActionTasksArray[(uint)aAction];
            // Needs mContext. The start and done tasks bracket the action, so the status checks in
            // OnStartAction and OnActionDone run first and last.
            actionTasks.mStartActionTask = new StartActionTask(this, aAction);
            actionTasks.mActionDoneTask = new TerminateActionTask(this, aAction);
            mContext.AddTask(aAction, actionTasks.mStartActionTask);
            mContext.AddTask(aAction, actionTasks.mActionDoneTask);

            uint taskCount = mActionTaskCount.GetActionTaskCount(aAction);

            if (taskCount > 0u)
            {
                // Each numbered task is placed after start and before done, and the tasks have no
                // order among themselves unless CreateDependency added one. Example: a count of 2
                // gives start, then task 0, then done, and separately start, then task 1, then
                // done.
                for (uint actionTaskUid = 0u; actionTaskUid < taskCount; ++actionTaskUid)
                {
                    Task actionTask = new ActionTaskTask(this, aAction, actionTaskUid);
                    mContext.AddTask(aAction, actionTask);
                    mContext.CreateTaskDependency(aAction, actionTasks.mStartActionTask, actionTask);
                    mContext.CreateTaskDependency(aAction, actionTask, actionTasks.mActionDoneTask);
                    actionTasks.mActionTaskList.Add(actionTask);
                }
            }
            else
            {
                // With no numbered tasks the done task still waits on the start task, so the
                // status still passes through the in-progress value.
                mContext.CreateTaskDependency(aAction, actionTasks.mStartActionTask, actionTasks.mActionDoneTask);
            }
        }

        bool IsActionConfigPairValid(ContextStatusCategory aStatusCategory)
        {
            // Checking only the first action's start task is enough, because SetupActionConfigPair
            // always builds both actions of a pair together.
            StatusCategoryActionPair actionPair = msStatusCategoryActionPairArray[(uint)aStatusCategory];
            ActionTasks actionTasks = mActionTasksArray[(uint)actionPair.firstAction];
            return actionTasks.mStartActionTask != null;
        }

        // Internal Context Methods
        internal Task GetStartActionTask(ContextAction aAction)
        {
            // Finds the action's category through the start table and builds that category's tasks
            // on demand. The context can therefore get start and done tasks even for a category
            // that AttachToContext skipped.
            SetupActionConfigPair(msStartActionParams[(uint)aAction].statusCategory);
            return mActionTasksArray[(uint)aAction].mStartActionTask;
        }

        internal Task GetActionTask(ContextAction aAction, uint aActionTaskUid)
        {
            // Builds nothing; for an action with no numbered tasks, every uid throws.
            ActionTasks actionTasks = mActionTasksArray[(uint)aAction];

            if (aActionTaskUid >= actionTasks.mActionTaskList.Count)
            {
                throw new System.ArgumentOutOfRangeException("aActionTaskUid", "Action task uid is out of range.");
            }

            return actionTasks.mActionTaskList[(int)aActionTaskUid];
        }

        internal Task GetActionDoneTask(ContextAction aAction)
        {
            // Uses the same on-demand creation as GetStartActionTask, so the start and done tasks
            // always come from one pair.
            SetupActionConfigPair(msStartActionParams[(uint)aAction].statusCategory);
            return mActionTasksArray[(uint)aAction].mActionDoneTask;
        }

        internal void AttachToContext(Context aContext)
        {
            // mContext must be set first, because the task constructors read Domain through it; it
            // also makes any later CreateDependency call throw.
            mContext = aContext;

            foreach (ContextStatusCategory statusCategory in Enum.GetValues(typeof(ContextStatusCategory)))
            {
                // Only categories with numbered tasks or a run requirement get tasks now;
                // GetStartActionTask or GetActionDoneTask can still build the others later.
                if (ShouldCreateActionConfigPair(statusCategory))
                {
                    SetupActionConfigPair(statusCategory);
                }
            }

            // Queued dependencies are applied only after all tasks exist, because GetActionTask
            // needs the filled task lists.
            for (uint actionIndex = 0u; actionIndex < mActionTaskDependencyArray.Length; ++actionIndex)
            {
                ContextAction action = (ContextAction)actionIndex;

                foreach (TaskDependency dependency in mActionTaskDependencyArray[actionIndex])
                {
                    Task firstTask = GetActionTask(action, dependency.mFirstTaskUid);
                    Task secondTask = GetActionTask(action, dependency.mSecondTaskUid);
                    mContext.CreateTaskDependency(action, firstTask, secondTask);
                }
            }

            OnAddedToContext();
        }

        void StartRunning()
        {
            // The proxy is handed the context system's runnable list on every start, so by then
            // the component must be in a context whose group belongs to a system.
            mRunnableProxy.RunnableList = this.ContextSystem.RunnableList;
            mRunnableProxy.Start();
        }

        // Private Events
        public interface IClassEventHandler
        {
            // Called when an action has been started by a context.
            // When this method is called, any action dependencies are listed as having been terminated.
            void OnActionStart(ContextComponent aContextComponent, ContextAction aAction);
            // Called when an action task has been started by a context.
            // When this method is called, any action dependencies are listed as having been terminated.
            void OnActionTask(ContextComponent aContextComponent, ContextAction aAction, uint aActionTaskUid);
            // Called when an action is terminated by a context.
            void OnActionDone(ContextComponent aContextComponent, ContextAction aAction);
            // Called when a context component is about to start running.
            void OnStartRunning(ContextComponent aContextComponent);
            // Called when a context component has stopped running.
            void OnStopRunning(ContextComponent aContextComponent);
        }

        /// <summary>
        /// One static handler shared by every component; while it is null, no notifications are
        /// sent.
        /// </summary>
        public static IClassEventHandler ClassEventHandler
        {
            get { return msClassEventHandler; }
            set { msClassEventHandler = value; }
        }

        private struct StatusCategoryActionPair
        {
            public ContextAction firstAction;
            public ContextAction secondAction;
        }

        /// <summary>
        /// The row index is the ContextStatusCategory value. Each row gives the actions that
        /// SetupActionConfigPair builds for that category, and firstAction is also the marker
        /// IsActionConfigPairValid checks.
        /// </summary>
        static readonly StatusCategoryActionPair[] msStatusCategoryActionPairArray = new StatusCategoryActionPair[]
        {
            new StatusCategoryActionPair { secondAction = ContextAction.eUnload },
            new StatusCategoryActionPair { firstAction = ContextAction.eEnter, secondAction = ContextAction.eLeave },
            new StatusCategoryActionPair { firstAction = ContextAction.eUnfocus, secondAction = ContextAction.eFocus }
        };

        /// <summary>
        /// The run-scope flag that forces a category's tasks to exist even when its actions have no
        /// numbered tasks; the focus category uses eRunNever here.
        /// </summary>
        static readonly ContextRunScope[] msStatusCategoryRunScopeArray = new ContextRunScope[]
        {
            ContextRunScope.eRunWhenLoaded,
            ContextRunScope.eRunWhenEntered,
            ContextRunScope.eRunNever
        };

        // ActionParams
        // Parameters used for starting and stopping actions. The expected status value is checked when the action
        // is started, and the new status value is set at that time. At stop time, the context checks the expected
        // status value again, and sets the new status value.
        private struct ActionParams
        {
            public ActionParams(ContextStatusCategory aStatusCategory, uint aExpectedStatusValue, uint aNewStatusValue)
            {
                statusCategory = aStatusCategory;
                expectedStatusValue = aExpectedStatusValue;
                newStatusValue = aNewStatusValue;
            }

            public ContextStatusCategory statusCategory;
            public uint expectedStatusValue;
            public uint newStatusValue;
        }

        /// <summary>
        /// Rows follow the ContextAction order load, unload, enter, leave, unfocus, focus, because
        /// the action value is the index. Example: the unfocus row requires eFocused and sets
        /// eUnfocusing.
        /// </summary>
        static readonly ActionParams[] msStartActionParams = new ActionParams[]
        {
            new ActionParams(ContextStatusCategory.eLoadStatus, (uint)LoadStatus.eUnloaded, (uint)LoadStatus.eLoading),
            new ActionParams(ContextStatusCategory.eLoadStatus, (uint)LoadStatus.eLoaded, (uint)LoadStatus.eUnloading),
            new ActionParams(ContextStatusCategory.eEnterStatus, (uint)EnterStatus.eLeft, (uint)EnterStatus.eEntering),
            new ActionParams(ContextStatusCategory.eEnterStatus, (uint)EnterStatus.eEntered, (uint)EnterStatus.eLeaving),
            new ActionParams(ContextStatusCategory.eFocusStatus, (uint)FocusStatus.eFocused, (uint)FocusStatus.eUnfocusing),
            new ActionParams(ContextStatusCategory.eFocusStatus, (uint)FocusStatus.eUnfocused, (uint)FocusStatus.eFocusing)
        };

        /// <summary>
        /// Each terminate row expects the in-progress value its start row set and replaces it with
        /// the settled value; for example, eLeaving becomes eLeft.
        /// </summary>
        static readonly ActionParams[] msTerminateActionParams = new ActionParams[]
        {
            new ActionParams(ContextStatusCategory.eLoadStatus, (uint)LoadStatus.eLoading, (uint)LoadStatus.eLoaded),
            new ActionParams(ContextStatusCategory.eLoadStatus, (uint)LoadStatus.eUnloading, (uint)LoadStatus.eUnloaded),
            new ActionParams(ContextStatusCategory.eEnterStatus, (uint)EnterStatus.eEntering, (uint)EnterStatus.eEntered),
            new ActionParams(ContextStatusCategory.eEnterStatus, (uint)EnterStatus.eLeaving, (uint)EnterStatus.eLeft),
            new ActionParams(ContextStatusCategory.eFocusStatus, (uint)FocusStatus.eUnfocusing, (uint)FocusStatus.eUnfocused),
            new ActionParams(ContextStatusCategory.eFocusStatus, (uint)FocusStatus.eFocusing, (uint)FocusStatus.eFocused)
        };

        // ActionRunScopeParams
        // Parameters used for updating the runnable ref count. When an action starts, its ref count will be incremented
        // if its increment condition is met in the context's run scope. When an action terminates, its ref count will be
        // decremented if its decrement condition is met in the context's run scope.
        private struct ActionRunScopeParams
        {
            public ActionRunScopeParams(ContextRunScope aIncrementCondition, ContextRunScope aDecrementCondition)
            {
                incrementCondition = aIncrementCondition;
                decrementCondition = aDecrementCondition;
            }

            public ContextRunScope incrementCondition;
            public ContextRunScope decrementCondition;
        }

        /// <summary>
        /// Starting an action adds a reference for its matching in-progress flag. Starting unload
        /// or leave also removes the reference that eRunWhenLoaded or eRunWhenEntered added.
        /// </summary>
        static readonly ActionRunScopeParams[] msStartActionRunScopeParams = new ActionRunScopeParams[]
        {
            new ActionRunScopeParams(ContextRunScope.eRunWhenLoading, ContextRunScope.eRunNever),
            new ActionRunScopeParams(ContextRunScope.eRunWhenUnloading, ContextRunScope.eRunWhenLoaded),
            new ActionRunScopeParams(ContextRunScope.eRunWhenEntering, ContextRunScope.eRunNever),
            new ActionRunScopeParams(ContextRunScope.eRunWhenLeaving, ContextRunScope.eRunWhenEntered),
            new ActionRunScopeParams(ContextRunScope.eRunWhenUnfocusing, ContextRunScope.eRunNever),
            new ActionRunScopeParams(ContextRunScope.eRunWhenFocusing, ContextRunScope.eRunNever)
        };

        /// <summary>
        /// Finishing an action removes its in-progress reference. Finishing load or enter adds the
        /// eRunWhenLoaded or eRunWhenEntered reference that a later unload or leave removes.
        /// </summary>
        static readonly ActionRunScopeParams[] msTerminateActionRunScopeParams = new ActionRunScopeParams[]
        {
            new ActionRunScopeParams(ContextRunScope.eRunWhenLoaded, ContextRunScope.eRunWhenLoading),
            new ActionRunScopeParams(ContextRunScope.eRunNever, ContextRunScope.eRunWhenUnloading),
            new ActionRunScopeParams(ContextRunScope.eRunWhenEntered, ContextRunScope.eRunWhenEntering),
            new ActionRunScopeParams(ContextRunScope.eRunNever, ContextRunScope.eRunWhenLeaving),
            new ActionRunScopeParams(ContextRunScope.eRunNever, ContextRunScope.eRunWhenUnfocusing),
            new ActionRunScopeParams(ContextRunScope.eRunNever, ContextRunScope.eRunWhenFocusing)
        };

        // RunnableProxy
        // Implements the Runnable interface used for context components, simply delegates the Run method to the
        // component. The runnable mechanism is used to centralize calling the per-frame runnable method on all components.
        private class RunnableProxy : Runnable
        {
            public RunnableProxy(ContextComponent aOwner)
            {
                mOwner = aOwner;
            }

            public override void Run()
            {
                // The frame duration of the list that StartRunning assigned becomes the
                // component's delta time.
                mOwner.Run(this.RunnableList.FrameDuration);
            }

            ContextComponent mOwner;
        }

        // StartActionTask
        // Starts an action. Changes to status and runnable list status occur when the task starts. The actual
        // definition should be overridden by derived classes.
        private class StartActionTask : Task
        {
            /// <summary>
            /// Reads the owner's Domain, so this task can only be built once the owner has a
            /// context.
            /// </summary>
            public StartActionTask(ContextComponent aOwner, ContextAction aAction) : base(aOwner.Domain)
            {
                mOwner = aOwner;
                mAction = aAction;
            }

            protected override TaskHandle OnStart()
            {
                return mOwner.OnStartAction(mAction);
            }

            ContextComponent mOwner;
            ContextAction mAction;
        }

        private class ActionTaskTask : Task
        {
            /// <summary>
            /// Carries its uid so that OnActionTask can pass it on to Load, Enter and the other
            /// work methods.
            /// </summary>
            public ActionTaskTask(ContextComponent aOwner, ContextAction aAction, uint aActionTaskUid) : base(aOwner.Domain)
            {
                mOwner = aOwner;
                mAction = aAction;
                mActionTaskUid = aActionTaskUid;
            }

            protected override TaskHandle OnStart()
            {
                return mOwner.OnActionTask(mAction, mActionTaskUid);
            }

            ContextComponent mOwner;
            ContextAction mAction;
            uint mActionTaskUid;
        }

        // TerminateActionTask
        // Terminations an action. Changes to status and runnable list status occur when the task terminates.
        private class TerminateActionTask : Task
        {
            /// <summary>
            /// Runs OnActionDone, which checks and sets the settled status and updates the run
            /// count before notifying the handler.
            /// </summary>
            public TerminateActionTask(ContextComponent aOwner, ContextAction aAction) : base(aOwner.Domain)
            {
                mOwner = aOwner;
                mAction = aAction;
            }

            protected override TaskHandle OnStart()
            {
                return mOwner.OnActionDone(mAction);
            }

            ContextComponent mOwner;
            ContextAction mAction;
        }

        private class ActionTasks
        {
            /// <summary>
            /// Holds one action's tasks. The start and done tasks stay null until CreateActionTasks
            /// runs, and a task's position in the list equals its uid.
            /// </summary>
            public Task mStartActionTask = null;
            public Task mActionDoneTask = null;
            public List<Task> mActionTaskList = new List<Task>();
        }

        // Used for creating task dependencies after context has been attached
        private class TaskDependency
        {
            public TaskDependency(uint aFirstTaskUid, uint aSecondTaskUid)
            {
                mFirstTaskUid = aFirstTaskUid;
                mSecondTaskUid = aSecondTaskUid;
            }

            /// <summary>
            /// mFirstTaskUid is ordered before mSecondTaskUid, and both belong to the same action.
            /// </summary>
            public uint mFirstTaskUid;
            public uint mSecondTaskUid;
        }

        private Context mContext;
        /// <summary>
        /// Indexed by ContextStatusCategory; each slot holds a LoadStatus, EnterStatus or
        /// FocusStatus value cast to uint, so one set of tables drives all three categories.
        /// </summary>
        private uint[] mContextStatusValueArray = new uint[Enum.GetValues(typeof(ContextStatusCategory)).Length];
        private ActionTasks[] mActionTasksArray = new ActionTasks[Enum.GetValues(typeof(ContextAction)).Length];
        private List<TaskDependency>[] mActionTaskDependencyArray = new List<TaskDependency>[Enum.GetValues(typeof(ContextAction)).Length];
        private ContextComponent.ActionTaskCount mActionTaskCount;
        private ContextRunScope mRunScope;
        private ContextComponent.RunnableProxy mRunnableProxy;
        /// <summary>
        /// The number of run-scope references currently held; the proxy runs while this is above
        /// zero.
        /// </summary>
        private uint mRunnableRefCount = 0;
        /// <summary>
        /// Set by OnStartAction and cleared by the next OnActionTask.
        /// </summary>
        private bool mMustUpdateRunnableState = false;

        private static IClassEventHandler msClassEventHandler = null;
    }
}
