/*
 * Plays one-shot sound effects at the main camera's position and keeps named looping sounds
 * running until they are stopped. Clips are found by name in a dictionary that the first lookup
 * fills from the inspector-assigned array. Loops are keyed by clip name, and each loop gets its
 * own GameObject that is destroyed when the loop stops. The EventArgs overloads derive a volume
 * from the two vector components and hand off to the clip-based overloads. Both paths scale volume
 * by the game's sound setting.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sound : MonoBehaviour
{
    public static Sound Instance;

    public string[] pathsToFiles;
    public AudioClip[] sounds;

    Dictionary<string, AudioSource> loops = new Dictionary<string, AudioSource>();
    Dictionary<string, AudioClip> audioCache = new Dictionary<string, AudioClip>();

    public void AddClipToCache(string name)
    {
        GetClip(name);
    }
    /// <summary>
    /// On the first call, all inspector clips move into the cache, and the array is then replaced
    /// with an empty one so later calls skip this step. When two clips share a name, the first one
    /// wins. An unknown name logs an error and returns null.
    /// </summary>
    private AudioClip GetClip(string name)
    {
        if (0 < sounds.Length)
        {
            for (int i = 0; i < sounds.Length; i++)
            {
                if (!audioCache.ContainsKey(sounds[i].name))
                {
                    audioCache.Add(sounds[i].name, sounds[i]);
                }
            }
            sounds = new AudioClip[0];
        }

        if (audioCache.ContainsKey(name))
        {
            return audioCache[name];
        }
        Debug.LogError(string.Format("clip '{0}' not found", name));
        return null;
    }

    public void Play(EventArgs args)
    {
        if (args.fastForward == false)
        {
            AudioClip clip = GetClip(args.String);
            // The two components are summed, so (0.3, 0.2) gives 0.5. Zero or negative sums fall
            // back to full volume 1.
            float volume = args.Vector.x + args.Vector.y;
            if (volume < 0.01f) volume = 1f;
            Play(clip, volume);
            if (args.Notify == true)
                Invoke("Notify", (clip != null) ? clip.length : 0f);
        }
    }
    public void Play(AudioClip clip, float volumeMultiply = 1f)
    {
        if (clip != null)
        {
            float volume = volumeMultiply;
            volume *= Game.GetVolumeSound();
            AudioSource.PlayClipAtPoint(clip, Camera.main.transform.position, volume);
        }
    }

    public void PlayLoop(EventArgs args)
    {
        float volume = args.Vector.x + args.Vector.y;
        if (volume < 0.01f) volume = 1f;
        PlayLoop(args.String, volume);
    }
    public void PlayLoop(string name, float volume = 1)
    {
        AudioClip clip = GetClip(name);
        PlayLoop(clip, volume);
    }
    /// <summary>
    /// A loop whose clip name is already playing is ignored, and its volume is not changed. The
    /// volume is fixed when the loop starts.
    /// </summary>
    public void PlayLoop(AudioClip clip, float volume = 1)
    {
        if (clip != null)
        {
            string key = clip.name;
            if (!loops.ContainsKey(key))
            {
                GameObject go = new GameObject(key);
                go.transform.position = Camera.main.transform.position;
                AudioSource audio = go.AddComponent<AudioSource>();
                audio.loop = true;
                audio.clip = clip;
                audio.volume = Game.GetVolumeSound()*volume;
                audio.Play();
                loops.Add(key, audio);
            }
        }
    }

    public void StopLoop(EventArgs args)
    {
        StopLoop(args.String);
    }
    public void StopLoop(string name)
    {
        AudioSource audio = null;
        if (loops.TryGetValue(name, out audio))
        {
            audio.Stop();
            // Destroying the holder object frees the source, and removing the key lets the same
            // clip be looped again later.
            Destroy(audio.gameObject);
            loops.Remove(name);
        }
    }
    public void StopLoop(AudioClip clip)
    {
        if (clip != null)
        {
            StopLoop(clip.name);
        }
    }

    protected void Awake()
    {
        Instance = this;
    }
    void Notify()
    {
        // Reports to the cutscene player using this object's tag.
        CutscenePlayer.Instance.OnActEnded(tag);
    }
}
