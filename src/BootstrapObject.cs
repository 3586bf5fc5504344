/*
 * Holds a static flag that is shared by every instance and subclass. It is set when a component
 * becomes enabled and cleared when one is disabled.
 */
using UnityEngine;

public class BootstrapObject : MonoBehaviour
{
	
    private static bool _isInstantiated = false;
    public static bool IsInstatiated { get { return _isInstantiated; } }

    void OnEnable()
    {
        _isInstantiated = true;
    }

    void OnDisable()
    {
        _isInstantiated = false;
    }

}
