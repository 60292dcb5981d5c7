// Stand-in for the engine's AudioClip and AudioSource (UnityEngine): what plays is recorded, nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return (float)samples / frequency; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		// Names of the clips started by Play, PlayOneShot and PlayClipAtPoint, in order (stand-in record).
		public static readonly List<string> Played = new List<string>();
		static AudioSource() { Player.OnReset += Played.Clear; }

		public AudioClip clip;
		public bool loop;
		float vol = 1, startTime;
		bool playing;

		public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
		// True from Play until the clip's length has passed in scaled time (always, when looping) or Stop.
		public bool isPlaying { get { return playing && clip != null && isActiveAndEnabled && (loop || Time.time - startTime < clip.length); } }

		public void Play()
		{
			if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
			playing = true;
			startTime = Time.time;
			if (clip != null) Record(clip, vol);
		}

		public void Stop() { playing = false; }

		public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) Record(clip, vol * volumeScale); }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { if (clip != null) Record(clip, volume); }

		static void Record(AudioClip clip, float volume)
		{
			Played.Add(clip.name);
			Debug.Log("Sound '" + clip.name + "' plays at volume " + volume);
		}
	}
}
