/*
 * Keeps a list of registered numeric context uids for one ContextGroup and builds a context for
 * each uid through the derived CreateContext. It can build them all at once with CreateAllContexts
 * or each on its first request in GetContext. Each built context is checked, stored by uid and
 * given the group and uid through its internal fields.
 */
using System;
using System.Collections.Generic;

namespace GameFlowSystem
{
    // ContextFactory is an abstract class which can be attached to multiple ContextGroups. Each ContextGroup
    // uses its attached factory to construct contexts.
    internal abstract class ContextFactory
    {
        public ContextFactory(ContextGroup aContextGroup)
        {
            if (aContextGroup == null)
            {
                throw new System.ArgumentNullException("aContextGroup");
            }
            mContextGroup = aContextGroup;
        }

        public void RegisterContextUid(uint aContextUid)
        {
            // Duplicate uids throw, so each uid is registered once.
            if (mContextUidList.Contains(aContextUid))
            {
                throw new System.ArgumentException("Context was already registered.", "aContextUid");
            }
            mContextUidList.Add(aContextUid);
        }

        public List<uint> GetContextUidList()
        {
			// Returns the factory's own list, not a copy.
			return mContextUidList;
        }

        public ContextGroup ContextGroup
        {
            get { return mContextGroup; }
        }

        public TaskHandle CreateAllContexts()
        {
            // Calls CreateContext for every registered uid that GetContext has not already built,
            // and keeps any context that was built earlier.
            foreach (var contextUid in mContextUidList)
            {
                CreateContextIfNecessary(contextUid);
            }

            return mContextGroup.Domain.DoneTaskHandle;
        }

        public Context GetContext(uint aContextUid)
        {
            // An unregistered uid throws; a registered uid is built on its first request and the
            // same context is returned after that.
            CreateContextIfNecessary(aContextUid);
            return mContextMap[aContextUid];
        }

        protected abstract Context CreateContext(uint aContextUid);

        private void CreateContextIfNecessary(uint aContextUid)
        {
            if (!mContextUidList.Contains(aContextUid))
	        {
                throw new System.ArgumentException("Context uid was not registered. Did you call RegisterContextUid() ?", "aContextUid");
            }

            if (!mContextMap.ContainsKey(aContextUid))
            {
                AddContext(aContextUid, CreateContext(aContextUid));
            }
        }

        private void AddContext(uint aContextUid, Context aContext)
        {
            if (aContext == null)
            {
                throw new InvalidOperationException("Derived class returned a null context.");
            }

            // A context that already belongs to a group is refused, so one object can't be stored
            // under two uids or two groups.
            if (aContext.ContextGroup != null)
            {
                throw new ArgumentException("Context already belongs to a group.", "aContext");
            }

            mContextMap[aContextUid] = aContext;

            // Access Context object's internal members
            aContext.mContextGroup = mContextGroup;
            aContext.mContextUid = aContextUid;
        }

        ContextGroup mContextGroup = null;
        List<uint> mContextUidList = new List<uint>();
        Dictionary<uint, Context> mContextMap = new Dictionary<uint, Context>();
    }
}
