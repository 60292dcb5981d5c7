/*
 * Shows a logo, then moves to another scene. Start paints the camera background a random color,
 * waits one frame, and after preDelay plays the GAF clip and sound. LoadNextScene runs postDelay
 * later, while Update holds the clip on its last frame.
 */
using UnityEngine;
using System.Collections;
using GAF.Core;

public class LogoScene : MonoBehaviour
{
  public AudioSource audioPlayer;
  public GAFMovieClip movieClip;

  public Color[] colors;

  public float preDelay = 1f;
  public float postDelay = 1f;

  public string sceneName = string.Empty;
	protected IEnumerator Start()
    {
        // colors must have at least one entry; integer Random.Range excludes the upper bound, so
        // every index can be chosen.
        gameObject.GetComponent<Camera>().backgroundColor = colors[Random.Range(0, colors.Length)];
        yield return null;
        Invoke("ShowLogo", preDelay);
	}

    protected void ShowLogo()
    {
        movieClip.gotoAndPlay(movieClip.currentSequence.startFrame);
        audioPlayer.Play();
        Invoke("LoadNextScene", postDelay);
    }

    protected void LoadNextScene()
    {
      // True for loaded scene indexes 5 through 17; it only adds a console message before loading
      // sceneName.
      bool fromMenu = Application.loadedLevel > 4 && Application.loadedLevel < 18;
      if(fromMenu){
          Debug.Log("You should play some ads");
        }
        Application.LoadLevel(sceneName);
    }

    private void Update()
    {
        // Stops one frame before the sequence end, so the final pose stays on screen until the
        // scene changes.
        if(movieClip.isPlaying() && movieClip.currentSequence.endFrame - 1 <= movieClip.getCurrentFrameNumber())
        {
            movieClip.gotoAndStop(movieClip.currentSequence.endFrame - 1);
        }
    }
}
