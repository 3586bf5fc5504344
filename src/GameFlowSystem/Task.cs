/*
 * A unit of work run by a TaskQueue or a TaskScheduler. When started, it runs OnStart and is
 * finished when the handle OnStart returns is done. The same task may be started again later,
 * as the per-action schedulers of a context do on every action.
 */
using System;

namespace GameFlowSystem
{
	public abstract class Task {

		protected Task(Domain aDomain) {
			if (aDomain == null) {
				throw new ArgumentNullException("aDomain");
			}
			mDomain = aDomain;
		}

		public Domain Domain {
			get { return mDomain; }
		}

		/// <summary>
		/// Does the work and returns the handle that says when it is finished; the domain's
		/// DoneTaskHandle when nothing is left to wait for.
		/// </summary>
		protected abstract TaskHandle OnStart();

		internal TaskHandle Start() {
			return OnStart();
		}

		private Domain mDomain;
	}
}
