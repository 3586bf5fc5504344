/*
 * Stands in for the audio toolkit's AudioController: plays audio items by id. Nothing is heard here; it keeps which
 * audio objects are playing until they are stopped (there are no clips, so nothing ends by itself). Only one music
 * plays at a time: a new PlayMusic stops the previous one. The toolkit's category setup is not here: music is in
 * "Music", and a sound's category is the prefix of its id before the first '_' ("SFX_UI_Timer" is in "SFX").
 */
using System.Collections.Generic;
using UnityEngine;

public static class AudioController
{
	private static readonly List<AudioObject> _playing = new List<AudioObject>();
	private static AudioObject _music;

	/// <summary>Plays the sound <paramref name="audioID"/>; returns its audio object.</summary>
	public static AudioObject Play(string audioID)
	{
		AudioObject obj = new AudioObject(audioID, CategoryOf(audioID), false);
		_playing.Add(obj);
		return obj;
	}

	/// <summary>Plays the sound <paramref name="audioID"/> at <paramref name="parentObj"/> (position does not matter
	/// here); returns its audio object.</summary>
	public static AudioObject Play(string audioID, Transform parentObj)
	{
		return Play(audioID);
	}

	/// <summary>Plays <paramref name="audioID"/> as the music, stopping the music that played before.</summary>
	public static AudioObject PlayMusic(string audioID)
	{
		if (_music != null) _music.Stop();
		_music = new AudioObject(audioID, "Music", true);
		_playing.Add(_music);
		return _music;
	}

	/// <summary>The audio objects of <paramref name="category"/> that are playing (nothing is ever paused here).</summary>
	public static List<AudioObject> GetPlayingAudioObjectsInCategory(string category, bool includePausedAudio)
	{
		return _playing.FindAll(o => o.category == category);
	}

	/// <summary>Sets the volume (0 = muted, 1 = full) of every sound of <paramref name="category"/>: nothing is heard
	/// here, so there is nothing to change.</summary>
	public static void SetCategoryVolume(string category, float volume)
	{
	}

	internal static void Forget(AudioObject obj)
	{
		_playing.Remove(obj);
		if (_music == obj) _music = null;
	}

	private static string CategoryOf(string audioID)
	{
		if (string.IsNullOrEmpty(audioID)) return "";
		int i = audioID.IndexOf('_');
		return i > 0 ? audioID.Substring(0, i) : audioID;
	}
}
