/*
 * Hides its object on Awake, and again on any LateUpdate in which it is active.
 */
using UnityEngine;

public class DeactivateGameObjectIfNotInDebug : MonoBehaviour
{
    void Awake()
    {
        NGUITools.SetActive(gameObject, false);
    }

    void LateUpdate()
    {
        if(gameObject.activeSelf)
        {
            NGUITools.SetActive(gameObject, false);
        }
    }
}
