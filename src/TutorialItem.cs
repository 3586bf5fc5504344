/*
 * Registers this object with TutorialManager under Key in Start, and again under any new key
 * passed to ChangeKey.
 */
using UnityEngine;

public class TutorialItem : MonoBehaviour
{
    public string Key;

    private void Start()
    {
        ChangeKey(Key);
    }

    public void ChangeKey(string newKey)
    {
        Key = newKey;
        TutorialManager.Instance.RegisterItem(Key, this);
    }
}
