/*
 * Exposes a UILabel slot in the inspector; its Update does nothing.
 */
using UnityEngine;

public class AvatarDebugInfo : MonoBehaviour
{
    public UILabel LblSpeed;
    
	// Update is called once per frame
	void Update () 
    {
        
	}
}
