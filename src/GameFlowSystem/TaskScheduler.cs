/*
 * Runs a set of tasks as a dependency graph. Execute starts every task whose predecessors are all
 * finished, in the order the tasks were added, and returns a handle that is done when every task
 * is done; it fails if any task failed, though a failed task still releases the tasks after it.
 * Each Execute is a fresh run, so the same graph can run again.
 */
using System;
using System.Collections.Generic;

namespace GameFlowSystem
{
	public class TaskScheduler {

		public TaskScheduler(Domain aDomain) {
			if (aDomain == null) {
				throw new ArgumentNullException("aDomain");
			}
			mDomain = aDomain;
		}

		public void Add(Task aTask) {
			if (aTask == null) {
				throw new ArgumentNullException("aTask");
			}
			if (mNodeMap.ContainsKey(aTask)) {
				throw new ArgumentException("Task was already added.", "aTask");
			}
			Node lNode = new Node();
			lNode.mTask = aTask;
			lNode.mIndex = mNodeList.Count;
			mNodeMap.Add(aTask, lNode);
			mNodeList.Add(lNode);
		}

		/// <summary>
		/// Makes aSecond wait until aFirst is done; both must have been added.
		/// </summary>
		public void CreateDependency(Task aFirst, Task aSecond) {
			Node lFirst = GetNode(aFirst, "aFirst");
			Node lSecond = GetNode(aSecond, "aSecond");
			if (lFirst == lSecond) {
				throw new ArgumentException("A task cannot depend on itself.");
			}
			lFirst.mSuccessorList.Add(lSecond);
			++lSecond.mPredecessorCount;
		}

		public TaskHandle Execute() {
			Run lRun = new Run(this);
			lRun.Start();
			return lRun.mTaskHandle;
		}

		private Node GetNode(Task aTask, string aName) {
			Node lNode;
			if (aTask == null || !mNodeMap.TryGetValue(aTask, out lNode)) {
				throw new ArgumentException("Task was not added to the scheduler.", aName);
			}
			return lNode;
		}

		private class Node {
			public Task mTask;
			public int mIndex;
			public int mPredecessorCount;
			public List<Node> mSuccessorList = new List<Node>();
		}

		/// <summary>
		/// One execution of the graph, with its own count of unfinished predecessors per task.
		/// </summary>
		private class Run {
			public Run(TaskScheduler aOwner) {
				mOwner = aOwner;
				mTaskHandle = new MasterTaskHandle(aOwner.mDomain);
				mWaitCountArray = new int[aOwner.mNodeList.Count];
				mRemainingCount = aOwner.mNodeList.Count;
			}

			public void Start() {
				foreach (Node lNode in mOwner.mNodeList) {
					mWaitCountArray[lNode.mIndex] = lNode.mPredecessorCount;
				}
				if (mRemainingCount == 0) {
					mTaskHandle.TerminateTask(true);
					return;
				}
				foreach (Node lNode in mOwner.mNodeList) {
					if (lNode.mPredecessorCount == 0) {
						StartNode(lNode);
					}
				}
			}

			private void StartNode(Node aNode) {
				mOwner.mDomain.StartTask(aNode.mTask).OnDone(delegate(TaskHandle aTaskHandle) {
					mIsFailed |= aTaskHandle.IsFailed;
					foreach (Node lSuccessor in aNode.mSuccessorList) {
						if (--mWaitCountArray[lSuccessor.mIndex] == 0) {
							StartNode(lSuccessor);
						}
					}
					if (--mRemainingCount == 0) {
						mTaskHandle.TerminateTask(!mIsFailed);
					}
				});
			}

			public MasterTaskHandle mTaskHandle;
			private TaskScheduler mOwner;
			private int[] mWaitCountArray;
			private int mRemainingCount;
			private bool mIsFailed;
		}

		private Domain mDomain;
		private List<Node> mNodeList = new List<Node>();
		private Dictionary<Task, Node> mNodeMap = new Dictionary<Task, Node>();
	}
}
