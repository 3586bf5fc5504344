/*
 * Shows the text of the Version text asset from Resources on this object's UILabel, prefixed with
 * "Version: ", when both exist.
 */
using UnityEngine;

public class Version : MonoBehaviour
{
    UILabel _versionLbl;

    void Start()
    {
        _versionLbl = GetComponent<UILabel>();

        if (_versionLbl != null)
        {
            TextAsset asset = Resources.Load("Version") as TextAsset;

            if (asset != null)
            {
                _versionLbl.text = "Version: " + asset.text;
            }
        }
    }
}
