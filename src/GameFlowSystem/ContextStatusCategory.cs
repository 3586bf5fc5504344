/*
 * The three status categories of a component (load, enter, focus), used as row indices of its
 * status and action-pair tables.
 */
namespace GameFlowSystem
{
	public enum ContextStatusCategory : uint {
		eLoadStatus = 0,
		eEnterStatus,
		eFocusStatus
	}
}
