/*
 * Load status of a context or component. A context starts at eNotLoaded and a component at
 * eUnloaded; both name the same resting value 0, which unloading returns to.
 */
namespace GameFlowSystem
{
	public enum LoadStatus : uint {
		eNotLoaded = 0,
		eLoading,
		eLoaded,
		eUnloading,
		eUnloaded = eNotLoaded
	}
}
