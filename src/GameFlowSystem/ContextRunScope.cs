/*
 * The statuses during which a component's Run is called each frame. These are flags, tested with
 * a bitwise and; eRunWhenActive covers entering, entered and leaving, as Context.IsActive does.
 */
using System;

namespace GameFlowSystem
{
	[Flags]
	public enum ContextRunScope : uint {
		eRunNever = 0,
		eRunWhenLoading = 1 << 0,
		eRunWhenLoaded = 1 << 1,
		eRunWhenUnloading = 1 << 2,
		eRunWhenEntering = 1 << 3,
		eRunWhenEntered = 1 << 4,
		eRunWhenLeaving = 1 << 5,
		eRunWhenUnfocusing = 1 << 6,
		eRunWhenFocusing = 1 << 7,
		eRunWhenActive = eRunWhenEntering | eRunWhenEntered | eRunWhenLeaving
	}
}
