using UnityEngine;

/// <summary>
/// The scene's music.
/// </summary>
public class Conductor : MonoBehaviour {
	// part of the music volume; a third while paused (Pause Button sets it from its Awake)
	[Range(0, 1)]
	public float volume = 1f / 3f;

	public float Volume {
		get { return volume; }
		set {
			volume = value;
			GetComponent<AudioSource>().volume = volume * Game.GetVolumeMusic();
		}
	}

	void Awake() {
		Volume = volume;
		AudioSource source = GetComponent<AudioSource>();
		if (!source.isPlaying) {
			source.Play();
		}
	}
}
