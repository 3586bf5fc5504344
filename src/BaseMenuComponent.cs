/*
 * Shows and hides a menu or popup for a context. On enter it activates the wrapper object
 * from GetWrapperObject and binds the subclass's button handlers; on leave it deactivates that
 * object and unbinds them.
 */
using UnityEngine;

/// <summary>
/// Base component for the menus and the Course Editor popups.
/// </summary>
public abstract class BaseMenuComponent<T> : GameFlowSystem.ContextComponent where T : MonoBehaviour
{
	protected GameObject _wrapperObject;
	protected T _menu;

	protected abstract void BindButtons();
	protected abstract void UnbindButtons();
	protected abstract GameObject GetWrapperObject();
	
	protected BaseMenuComponent(ActionTaskCount actionTaskCount, GameFlowSystem.ContextRunScope contextRunScope)
	: base(actionTaskCount, contextRunScope)
	{
	}
	
	protected BaseMenuComponent()
	: this(
		new GameFlowSystem.ContextComponent.ActionTaskCount(0, 0, 1, 1, 0, 0),
		GameFlowSystem.ContextRunScope.eRunWhenActive)
	{
	}

	protected override GameFlowSystem.TaskHandle Enter(uint aActionTaskUid) {
		// The wrapper and popup component are looked up only on the first enter and reused
		// afterwards. GetWrapperObject must return an object, since its component is read at once.
		if (_wrapperObject == null) {
			_wrapperObject = GetWrapperObject();
			_menu = _wrapperObject.GetComponent<T>();
		}
		
		NGUITools.SetActive(_wrapperObject, true);
		BindButtons();
		
		return Domain.DoneTaskHandle;
	}
	
	protected override GameFlowSystem.TaskHandle Leave(uint aActionTaskUid) {
		NGUITools.SetActive(_wrapperObject, false);
		UnbindButtons();
		return Domain.DoneTaskHandle;
	}
}
