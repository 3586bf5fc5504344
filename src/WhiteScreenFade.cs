/*
 * The full-screen white flash the camera rig plays when the avatar cannot respawn. FadeToWhite
 * lets the wiped-out avatar respawn under the flash and plays the object's tweens forward; when
 * they finish it tells CameraManager through OnWhiteScreenTweenEnd so the next flash may start.
 */
using UnityEngine;

public class WhiteScreenFade : MonoBehaviour
{
    private UITweener[] _tweens;

    /// <summary>
    /// Shows the white screen, lets the avatar respawn and plays the fade.
    /// </summary>
    public void FadeToWhite()
    {
        gameObject.SetActive(true);
        GameManager.Instance.AvatarController.AllowRespawn = true;
        _tweens = GetComponents<UITweener>();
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
