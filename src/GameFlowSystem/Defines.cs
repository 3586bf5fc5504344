/*
 * Provides event handlers that turn context-system events into log lines through an ILogSystem.
 * Separate handlers cover context components, contexts and context groups. Component and context
 * actions are named through two lookup arrays indexed by the action value. Group requests log the
 * group's name along with the name of the target context when it can be resolved.
 */
using System;

namespace GameFlowSystem
{
    public class ContextComponentEventLogger : ContextComponent.IClassEventHandler
    {
        public ContextComponentEventLogger(ILogSystem aLogSystem)
        {
            mLogSystem = aLogSystem;
        }

        private ILogSystem mLogSystem;

        /// <summary>
        /// Both arrays are indexed by (uint)ContextAction, so their order must follow the action
        /// enum: Load, Unload, Enter, Leave, Unfocus, Focus. For example, an action with value 2
        /// logs "eEnter started" or "eEnter done". Any value of 6 or more throws
        /// IndexOutOfRangeException.
        /// </summary>
        static readonly string[] msActionStartNameArray = { "eLoad started", "eUnload started", "eEnter started", "eLeave started", "eUnfocus started", "eFocus started", };
        static readonly string[] msActionDoneNameArray = { "eLoad done", "eUnload done", "eEnter done", "eLeave done", "eUnfocus done", "eFocus done", };

        public void OnActionStart(ContextComponent aContextComponent, ContextAction aAction)
        {
            ShowActionDebugInfo(aContextComponent, aAction, false);
        }

        /// <summary>
        /// Task progress and running-state changes do not produce log lines.
        /// </summary>
        public void OnActionTask(ContextComponent aContextComponent, ContextAction aAction, uint aActionTaskUid)
        {
        }

        public void OnActionDone(ContextComponent aContextComponent, ContextAction aAction)
        {
            ShowActionDebugInfo(aContextComponent, aAction, true);
        }

        public void OnStartRunning(ContextComponent aContextComponent)
        {
        }

        public void OnStopRunning(ContextComponent aContextComponent)
        {
        }

        private void ShowActionDebugInfo(ContextComponent aContextComponent, ContextAction aAction, bool aIsActionDone)
        {
            if (aContextComponent == null)
                throw new ArgumentNullException("aContextComponent");

            string event_name = aIsActionDone ? msActionDoneNameArray[(uint)aAction] : msActionStartNameArray[(uint)aAction];

            // Produces lines such as ["G"::"C"::"K"::"eLoad done"] after the fixed prefix, where G
            // is the group name, C the context name and K the component name.
            mLogSystem.Log(string.Format("[ContextGroup::Context::ContextComponent::Event]->[\"{0}\"::\"{1}\"::\"{2}\"::\"{3}\"]",
                                        aContextComponent.ContextGroup.Name, aContextComponent.Context.Name, aContextComponent.Name, event_name));
        }
    }
    
    public class ContextEventLogger : Context.IClassEventHandler
    {
        public ContextEventLogger(ILogSystem aLogSystem)
        {
            mLogSystem = aLogSystem;
        }

        private ILogSystem mLogSystem;

        static readonly string[] msActionStartNameArray = { "eLoad started", "eUnload started", "eEnter started", "eLeave started", "eUnfocus started", "eFocus started", };
        static readonly string[] msActionDoneNameArray = { "eLoad done", "eUnload done", "eEnter done", "eLeave done", "eUnfocus done", "eFocus done", };

        public void OnActionStart(Context aContext, ContextAction aAction)
        {
            ShowActionDebugInfo(aContext, aAction, false);
        }

        public void OnActionDone(Context aContext, ContextAction aAction)
        {
            ShowActionDebugInfo(aContext, aAction, true);
        }

        private void ShowActionDebugInfo(Context aContext, ContextAction aAction, bool aIsActionDone)
        {
            if (aContext == null)
                throw new ArgumentNullException("aContext");

            // Uses the same action-to-name lookup as the component logger, so the same ordering
            // rule and range limit apply.
            string event_name = aIsActionDone ? msActionDoneNameArray[(uint)aAction] : msActionStartNameArray[(uint)aAction];

            mLogSystem.Log(string.Format("[ContextGroup::Context::Event]->[\"{0}\"::\"{1}\"::\"{2}\"]",
                                        aContext.ContextGroup.Name, aContext.Name, event_name));
        }
    
       

    }

    public class ContextGroupEventLogger : ContextGroup.IClassEventHandler
    {
        public ContextGroupEventLogger(ILogSystem aLogSystem)
        {
            mLogSystem = aLogSystem;
        }

        private ILogSystem mLogSystem;

        public void OnRequestTransition(ContextGroup aContextGroup, uint aContextUid, uint aTransitionId, bool aShouldSaveToHistory)
        {
            if (aContextGroup == null)
                throw new ArgumentNullException("aContextGroup");

            // A uid that resolves to no context is logged as "No name" and does not throw. This
            // differs from the back-transition handler, which throws in that case.
            Context contextToSwitch = aContextGroup.GetContext(aContextUid);

            string contextName = contextToSwitch != null ? contextToSwitch.Name : "No name";

            mLogSystem.Log(string.Format("[ContextGroup::Event]->[\"{0}\"::Transition to \"{1}\" requested]",
                                        aContextGroup.Name, contextName));
        }

        public void OnRequestBackTransition(ContextGroup aContextGroup, uint aContextUid, uint aTransitionId)
        {
            if (aContextGroup == null)
                throw new ArgumentNullException("aContextGroup");

            // A uid of 0 means the back transition has no target context, so only the group name
            // is logged.
            if (aContextUid != 0)
            {
                Context context = aContextGroup.GetContext(aContextUid);
                // A nonzero uid that resolves to no context throws here, during logging.
                if (context == null)
                    throw new InvalidOperationException("Context is null.");

                mLogSystem.Log(string.Format("[ContextGroup::Event]->[\"{0}\"::Back transition to \"{1}\" requested]",
                                        aContextGroup.Name, context.Name));
            }
            else
            {
                mLogSystem.Log(string.Format("[ContextGroup::Event]->[\"{0}\"::Back transition requested]",
                                            aContextGroup.Name));
            }
        }

        public void OnRequestContextEnd(ContextGroup aContextGroup)
        {
            if (aContextGroup == null)
                throw new ArgumentNullException("aContextGroup");

            mLogSystem.Log(string.Format("[ContextGroup::Event]->[\"{0}\"::End of context requested]",
                                        aContextGroup.Name));
        }

        public void OnRequestRefreshTransition(ContextGroup aContextGroup, uint aTransitionId)
        {
            if (aContextGroup == null)
                throw new ArgumentNullException("aContextGroup");

            // The transition id is not included in the log line.
            mLogSystem.Log(string.Format("[ContextGroup::Event]->[\"{0}\"::Context refresh transition requested]", aContextGroup.Name));

        }
    }
}
