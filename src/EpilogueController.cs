/*
 * Runs the epilogue screen. Start adds two AudioSources to this object: one for click sounds, and
 * one that loops the music clip at the saved music volume. Each button handler plays the click
 * sound, then either opens a web page and quits or loads the main menu scene.
 */
using UnityEngine;

public class EpilogueController : MonoBehaviour
{
	[Header("Sounds")]
	public AudioClip soundButton;
	public AudioClip music;

	private AudioSource audioSource;
	private AudioSource audioSourceMusic;


	protected void Start()
	{
		audioSource = this.gameObject.AddComponent<AudioSource>();
		// Moves this object, and so both added sources, to the main camera's position.
		transform.position = Camera.main.transform.position;											// audio Source
		audioSourceMusic = this.gameObject.AddComponent<AudioSource>();
		audioSourceMusic.volume = Game.GetVolumeMusic();
		if (music != null)
		{
			audioSourceMusic.clip = music;
			audioSourceMusic.loop = true;
			audioSourceMusic.Play();
		}
	}

	public void OnButtonFullVersion()
	{
		PlaySound(soundButton);
		Application.OpenURL("http://store.steampowered.com/app/YOUR_APP_ID/");
		Application.Quit();
	}

	public void OnButtonWebSite()
	{
		PlaySound(soundButton);
		Application.OpenURL("http://game-site.example");
		Application.Quit();
	}

	public void OnButtonMainMenu()
	{
		PlaySound(soundButton);
		Application.LoadLevel("MainMenu-2");
	}

	#region SoundFunctions
	/// <summary>
	/// Reads the saved sound volume on every click. The two-argument overload does nothing when the
	/// clip is missing or Start has not yet created the source.
	/// </summary>
	private void PlaySound(AudioClip clip)
	{
		float volume = Game.GetVolumeSound();
		PlaySound(clip, volume);
	}
	private void PlaySound(AudioClip clip, float volume)
	{
		if (clip != null && audioSource != null)
		{
			audioSource.PlayOneShot(clip, volume);
		}
	}
	#endregion
}
