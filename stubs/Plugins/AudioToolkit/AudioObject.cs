/*
 * Stands in for the audio toolkit's AudioObject: one sound or music started by AudioController. Nothing is heard;
 * the object counts as playing until it is stopped.
 */
public class AudioObject
{
	/// <summary>The audio item's id, as passed to AudioController.</summary>
	public string audioID { get; private set; }
	/// <summary>The category the item belongs to.</summary>
	public string category { get; private set; }
	/// <summary>Whether it was started by PlayMusic.</summary>
	public bool isMusic { get; private set; }

	private bool _playing = true;

	internal AudioObject(string audioID, string category, bool isMusic)
	{
		this.audioID = audioID;
		this.category = category;
		this.isMusic = isMusic;
	}

	public bool IsPlaying() { return _playing; }

	/// <summary>Stops it; it no longer counts as playing.</summary>
	public void Stop()
	{
		_playing = false;
		AudioController.Forget(this);
	}
}
