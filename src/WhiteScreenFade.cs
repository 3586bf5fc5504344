/*
 * The full-screen white flash the camera rig plays when the avatar cannot respawn. FadeToWhite
 * plays the object's tweens forward and, when they finish (at once when there are none), tells
 * CameraManager through OnWhiteScreenTweenEnd so the next flash may start.
 */
using UnityEngine;

public class WhiteScreenFade : MonoBehaviour
{
    private UITweener[] _tweens;

    /// <summary>
    /// Shows the white screen and plays its fade.
    /// </summary>
    public void FadeToWhite()
    {
        gameObject.SetActive(true);
        _tweens = GetComponents<UITweener>();
        if (_tweens.Length == 0)
        {
            OnFadeDone();
            return;
        }
        _tweens[0].SetOnFinished(OnFadeDone);
        foreach (UITweener tween in _tweens)
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }
    }

    private void OnFadeDone()
    {
        if (CameraManager.Instance != null)
        {
            CameraManager.Instance.OnWhiteScreenTweenEnd();
        }
    }
}
