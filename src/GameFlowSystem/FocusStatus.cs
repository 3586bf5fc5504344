/*
 * Focus status of a context or component. Everything starts focused (value 0), so the first
 * unfocus passes its status check.
 */
namespace GameFlowSystem
{
	public enum FocusStatus : uint {
		eFocused = 0,
		eUnfocusing,
		eUnfocused,
		eFocusing
	}
}
