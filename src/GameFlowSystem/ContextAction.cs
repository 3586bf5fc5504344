/*
 * The six actions a context and its components go through. The values index the per-action
 * schedulers, task tables and log name arrays, so they run from 0 in this fixed order.
 */
namespace GameFlowSystem
{
	public enum ContextAction : uint {
		eLoad = 0,
		eUnload,
		eEnter,
		eLeave,
		eUnfocus,
		eFocus
	}
}
