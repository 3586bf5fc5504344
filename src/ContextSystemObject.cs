/*
 * On Awake, creates the GameFlowService instance and keeps this object alive across scene loads.
 */
using UnityEngine;

public class ContextSystemObject : BootstrapObject
{
    void Awake()
    {
        UnityService<GameFlowService>.Instantiate();

        DontDestroyOnLoad(this);    
    }
}
