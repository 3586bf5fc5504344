/*
 * Enter status of a context or component. A context starts at eNotEntered and a component at
 * eLeft; both name the same resting value 0, which leaving returns to.
 */
namespace GameFlowSystem
{
	public enum EnterStatus : uint {
		eNotEntered = 0,
		eEntering,
		eEntered,
		eLeaving,
		eLeft = eNotEntered
	}
}
