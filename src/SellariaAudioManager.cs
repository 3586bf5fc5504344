/*
 * The game's front to the audio toolkit. Sound is addressed by event names
 * ("AudioObjectEvent_..."), each played through AudioController as an audio id; the object the
 * toolkit returns is kept per event so the event can be stopped or asked whether it still plays.
 * The "SFX" and "Music" categories are muted or restored from the player's preferences, at the
 * start and whenever the options change them.
 */
using System.Collections.Generic;
using UnityEngine;

public class SellariaAudioManager
{
    private static SellariaAudioManager _instance;
    private readonly Dictionary<string, AudioObject> _playing = new Dictionary<string, AudioObject>();

    /// <summary>
    /// Created on first use; UserPreferencesManager applies the SFX and music states through it as
    /// soon as the preferences are loaded.
    /// </summary>
    public static SellariaAudioManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SellariaAudioManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Plays the event, attached to the given object's transform when one is given (a GameObject
    /// or a Transform). A second play of the same event replaces the one remembered.
    /// </summary>
    public static void PlayEvent(string eventName, Object context = null)
    {
        Transform parent = context is GameObject ? ((GameObject)context).transform : context as Transform;
        AudioObject audioObject = parent != null ? AudioController.Play(eventName, parent) : AudioController.Play(eventName);
        if (audioObject != null)
        {
            Instance._playing[eventName] = audioObject;
        }
    }

    /// <summary>
    /// Stops the last play of the event; an event never played is ignored.
    /// </summary>
    public static void StopEvent(string eventName)
    {
        AudioObject audioObject;
        if (Instance._playing.TryGetValue(eventName, out audioObject))
        {
            Instance._playing.Remove(eventName);
            if (audioObject != null)
            {
                audioObject.Stop();
            }
        }
    }

    /// <summary>
    /// True while the last play of the event has not been stopped.
    /// </summary>
    public static bool IsEventPlaying(string eventName)
    {
        AudioObject audioObject;
        return Instance._playing.TryGetValue(eventName, out audioObject) && audioObject != null && audioObject.IsPlaying();
    }

    /// <summary>
    /// Asks for the event's clips ahead of use (the tally screen's star sounds). The toolkit loads
    /// an audio id on its first play, so there is nothing to do before that.
    /// </summary>
    public void PreLoad(string eventName)
    {
    }

    /// <summary>
    /// Mutes or restores the "SFX" category from UserPreferencesManager.SFXEnabled.
    /// </summary>
    public void SetupSfxtEnabledState()
    {
        AudioController.SetCategoryVolume("SFX", UserPreferencesManager.Instance.SFXEnabled ? 1f : 0f);
    }

    /// <summary>
    /// Mutes or restores the "Music" category from UserPreferencesManager.MusicEnabled.
    /// </summary>
    public void SetupMusicEnabledState()
    {
        AudioController.SetCategoryVolume("Music", UserPreferencesManager.Instance.MusicEnabled ? 1f : 0f);
    }
}
