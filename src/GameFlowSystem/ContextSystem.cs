/*
 * The root of a context flow: the context groups under their uids, the Domain that runs their
 * tasks and the list of components that run each frame. Start requests the entry context and
 * returns the session handle, which stays pending while the system runs; Update advances the
 * queued work and runs the started runnables once per frame.
 */
using System;
using System.Collections.Generic;

namespace GameFlowSystem
{
	public class ContextSystem {

		public ContextSystem() {
			mDomain = new Domain();
			mRunnableList = new RunnableList();
		}

		public Domain Domain {
			get { return mDomain; }
		}

		public RunnableList RunnableList {
			get { return mRunnableList; }
		}

		/// <summary>
		/// Registers aContextGroup under aContextGroupUid; the group must use this system's Domain
		/// and belong to no other system.
		/// </summary>
		public void Add(uint aContextGroupUid, ContextGroup aContextGroup) {
			if (aContextGroup == null) {
				throw new ArgumentNullException("aContextGroup");
			}
			if (aContextGroup.Domain != mDomain) {
				throw new ArgumentException("Context group uses another domain.", "aContextGroup");
			}
			if (aContextGroup.ContextSystem != null) {
				throw new ArgumentException("Context group already belongs to a system.", "aContextGroup");
			}
			mContextGroupMap.Add(aContextGroupUid, aContextGroup);
			aContextGroup.mContextSystem = this;
		}

		public ContextGroup GetContextGroup(uint aContextGroupUid) {
			ContextGroup lContextGroup;
			if (!mContextGroupMap.TryGetValue(aContextGroupUid, out lContextGroup)) {
				throw new ArgumentException("Context group uid was not added.", "aContextGroupUid");
			}
			return lContextGroup;
		}

		/// <summary>
		/// Names the context Start enters first; the group must already be added.
		/// </summary>
		public void SetEntryPoint(uint aContextGroupUid, uint aContextUid) {
			mEntryContextGroup = GetContextGroup(aContextGroupUid);
			mEntryContextUid = aContextUid;
		}

		/// <summary>
		/// Requests the entry context (entered on the following updates) and returns the session
		/// handle, which is not done while the system runs.
		/// </summary>
		public TaskHandle Start() {
			if (mSessionTaskHandle != null) {
				throw new InvalidOperationException("Context system was already started.");
			}
			mSessionTaskHandle = new MasterTaskHandle(mDomain);
			if (mEntryContextGroup != null) {
				mEntryContextGroup.RequestTransition(mEntryContextUid, 0, false);
			}
			return mSessionTaskHandle;
		}

		/// <summary>
		/// One frame: sets the frame duration, does the queued work, runs every started runnable,
		/// then does the work they caused. An exception from a task, handler or runnable is
		/// rethrown at the end, after the rest of the frame has run.
		/// </summary>
		public void Update(float aDeltaTime) {
			mRunnableList.FrameDuration = aDeltaTime;
			mDomain.Update();
			mRunnableList.Run(mDomain);
			mDomain.Update();
			mDomain.ThrowRecordedError();
		}

		private Domain mDomain;
		private RunnableList mRunnableList;
		private Dictionary<uint, ContextGroup> mContextGroupMap = new Dictionary<uint, ContextGroup>();
		private ContextGroup mEntryContextGroup;
		private uint mEntryContextUid;
		private MasterTaskHandle mSessionTaskHandle;
	}
}
