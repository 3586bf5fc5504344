/*
 * A task handle finished by hand: a task returns it to stay open until its owner calls
 * TerminateTask, for example once a scene has loaded.
 */
namespace GameFlowSystem
{
	public class MasterTaskHandle : TaskHandle {

		public MasterTaskHandle(Domain aDomain) : base(aDomain) {}

		/// <summary>
		/// Finishes the handle, successfully or not; a second call throws
		/// InvalidOperationException.
		/// </summary>
		public void TerminateTask(bool aSuccess) {
			SetDone(aSuccess);
		}
	}
}
