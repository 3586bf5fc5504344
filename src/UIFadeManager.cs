/*
 * Screen fades between two camera shots, such as the end of the fly-by. Each transition darkens
 * the screen over its duration, holds it dark, then clears it over the same duration; transitions
 * added while one runs wait their turn. The manager lives on its own persistent object, created on
 * first use, and drives the alpha of an optional full-screen widget.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIFadeManager : MonoBehaviour
{
    private static UIFadeManager _instance;

    /// <summary>
    /// Full-screen widget whose alpha follows the fade; the fade still runs its course without it.
    /// </summary>
    public UIWidget Overlay;

    private readonly Queue<Vector2> _pending = new Queue<Vector2>();
    private Vector2 _current;
    private float _elapsed = -1f;

    /// <summary>
    /// The manager, created on a persistent object the first time it is asked for.
    /// </summary>
    public static UIFadeManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("UIFadeManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<UIFadeManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Queues a fade: dark over fadeDuration seconds, held for holdDuration, clear over
    /// fadeDuration again.
    /// </summary>
    public void AddFadeTransition(float fadeDuration, float holdDuration)
    {
        _pending.Enqueue(new Vector2(fadeDuration, holdDuration));
    }

    private void Update()
    {
        if (_elapsed < 0f)
        {
            if (_pending.Count == 0)
            {
                return;
            }
            _current = _pending.Dequeue();
            _elapsed = 0f;
        }

        // Real time, so a paused game still finishes its fade.
        _elapsed += Time.unscaledDeltaTime;
        float fade = Mathf.Max(_current.x, 0.0001f);
        float alpha;
        if (_elapsed < fade)
            alpha = _elapsed / fade;
        else if (_elapsed < fade + _current.y)
            alpha = 1f;
        else
            alpha = 1f - (_elapsed - fade - _current.y) / fade;

        if (alpha <= 0f && _elapsed >= fade)
        {
            alpha = 0f;
            _elapsed = -1f;
        }
        if (Overlay != null)
        {
            Overlay.alpha = Mathf.Clamp01(alpha);
        }
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
