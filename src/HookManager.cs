/*
 * Finds the scene objects other code hooks onto by name, such as "HookUICam" (the UI camera) and
 * "CoinHook" (the coin counter sprite rings fly to). A hook is the active object with that name;
 * GetHook returns one of its MonoBehaviours, through which callers reach the components they need.
 * Nothing registers hooks, so the lookup goes through the scene each time; null when absent.
 */
using UnityEngine;

public class HookManager
{
    private HookManager()
    {
    }

    private static HookManager _instance = new HookManager();

    public static HookManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public MonoBehaviour GetHook(string hookName)
    {
        GameObject hook = GameObject.Find(hookName);
        return hook != null ? hook.GetComponent<MonoBehaviour>() : null;
    }
}
