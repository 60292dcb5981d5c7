/*
 * Runs a tuning puzzle in which two sliders must be set so that a second looping track reaches
 * full closeness. Two AudioSources play song1 at a fixed half volume and song2 at a volume driven
 * by how close both sliders are to their right values. OnChangeValume also rescales and recolours
 * a scrolling sine sprite from the slider values. Update scrolls that sprite, and once closeness
 * stays in the win range for winDelay seconds it fades out the music and the puzzle and completes;
 * isOnComplete then stops both slider handling and updates.
 */
using System.Collections;
using UnityEngine;

public class PuzzleSong : Gameplay
{
    [Header("Puzzle Song")]
    public AudioClip song1;
    public AudioClip song2;
    public SpineSlider slider11;
    public SpineSlider slider12;

    public GameObject spriteSin;
    public float widthSin;
    public float speedSin;

    /// <summary>
    /// Target for each slider on the folded 0..1 scale used by GetValumeRed and GetValumeBlue.
    /// </summary>
    public float rightValume1 = 0.7488278f;
    public float rightValume2 = 0.45634f;
    /// <summary>
    /// The puzzle is won when 1 minus GetValume is below this; with 0.2 the average slider error
    /// must be under 0.15.
    /// </summary>
    public float winThreshold = 0.2f;
    public float winDelay = 2;

    public float scaleXMinSin = 0.32f;
    public float scaleYMinSin = 0.32f;
    public float scaleXMaxSin = 1f;
    public float scaleYMaxSin = 1f;

    public float[] positionsWin;
    public GameObject[] patternPoints;
    public SpriteRenderer[] outlinesSin;
    public SpriteRenderer[] outlinesPattern;

    private AudioSource source1;
    private AudioSource source2;

    private float startXSin;
    /// <summary>
    /// Real time at which closeness first entered the win range; -1 means it is not in range.
    /// </summary>
    private float winStartTime = -1;
    /// <summary>
    /// Larger of the music and sound volume settings, captured at onPlay and used as the ceiling
    /// for both sources.
    /// </summary>
    private float maxVolume;

    private bool isOnComplete;

    public override void onPlay()
    {
        if (isFastForward)
        {
            Complete();
        }
        else
        {
            maxVolume = Mathf.Max(Game.GetVolumeMusic(), Game.GetVolumeSound());
            GameObject.Find("Goal").GetComponent<Goal>().SetBlock(true);

            gameObject.SetActive(true);

            StartMusic();
        }
    }

    public override void onComplete()
    {
        StopMusic();
        gameObject.SetActive(false);

        GameObject.Find("Goal").GetComponent<Goal>().SetBlock(false);
    }

    // Use this for initialization
    public void Awake ()
    {
        base.Awake();

        startXSin = spriteSin.transform.localPosition.x;
        slider11.puzzleSong = this;
        slider12.puzzleSong = this;

        gameObject.SetActive(false);
    }

    private void StartMusic()
    {
        source1 = gameObject.AddComponent<AudioSource>();
        source2 = gameObject.AddComponent<AudioSource>();

        source1.loop = true;
        source2.loop = true;

        source1.clip = song1;
        source2.clip = song2;

        source1.volume = 0.5f * maxVolume;

        source1.Play();
        source2.Play();

        // Sets song2's volume before MusicAppearance reads it as its fade-in target.
        OnChangeValume(0);

        StartCoroutine(MusicAppearance());
        StandardAnimations.DoAppearance(gameObject, 1.0f);
    }

    private void StopMusic()
    {
        if (source1 != null)
        {
            source1.Stop();
        }
        if (source2 != null)
        {
            source2.Stop();
        }
    }

    public float GetValumeRed()
    {
        // Folds the slider value so that 180 maps to 0 and both 0 and 360 map to 1, then takes the
        // distance to the target; e.g. 45 gives 0.75, about 0.001 from the 0.7488 default.
        float result = Mathf.Abs(Mathf.Abs(slider11.Value / 180f - 1) - rightValume1);
        return result;
    }

    public float GetValumeBlue()
    {
        float result = Mathf.Abs(Mathf.Abs(slider12.Value / 180f - 1) - rightValume2);
        return result;
    }

    public float GetValume()
    {
        float valume1 = GetValumeRed();
        float valume2 = GetValumeBlue();

        // Averages the two errors and divides by 0.75: both exact gives 1, an average error of
        // 0.75 gives 0, and larger errors go negative.
        float result = 1f - (valume1 + valume2) / 2 / 0.75f;
        return result;
    }

    public void OnChangeValume(float value)
    {
        if( isOnComplete)
        {
            return;
        }

        // The passed value is ignored; closeness is recomputed from both sliders.
        value = GetValume();

        // Cubing keeps song2 quiet until the sliders are close; e.g. closeness 0.5 gives 0.125 of
        // maxVolume.
        float valume = Mathf.Pow(value, 3);
        source2.volume = valume * maxVolume;

        float coefficient1 = Mathf.Abs(slider11.Value / 180f - 1);
        float coefficient2 = Mathf.Abs(slider12.Value / 180f - 1);
        // A slider at 180 gives the maximum scale, and one at 0 gives the minimum.
        float scaleX = scaleXMinSin + (1 - coefficient1) * (scaleXMaxSin - scaleXMinSin);
        float scaleY = scaleYMinSin + (1 - coefficient2) * (scaleYMaxSin - scaleYMinSin);
        spriteSin.transform.localScale = new Vector3(scaleX, scaleY, spriteSin.transform.localScale.z);

        float red = 1 - GetValumeRed();
        float blue = 1 - GetValumeBlue();
        // The red and blue channels show each slider's accuracy, and green shows their average.
        Color color = new Color(red, (red + blue) / 2, blue);

        for (int index = 0, countIndex = outlinesSin.Length; index < countIndex; ++index)
        {
            SpriteRenderer currentOutline = outlinesSin[index];
            currentOutline.color = color;
        }
    }

    public void OnMoveSin()
    {
    }

    public void Update()
    {
        if(isOnComplete)
        {
            return;
        }

        spriteSin.transform.localPosition += Vector3.left * speedSin * Time.deltaTime;

        float scaledWidth = widthSin * spriteSin.transform.localScale.x;
        if (scaledWidth != 0)
        {
            // Jumps back one scaled period each time the sprite has scrolled more than that past
            // its start, so the wave keeps looping in place.
            while (scaledWidth < startXSin - spriteSin.transform.localPosition.x)
            {
                spriteSin.transform.localPosition += Vector3.right * scaledWidth;
            }
        }

        float valume = GetValume();
        if (1 - valume < winThreshold)
        {
            if (winStartTime < 0)
            {
                // realtimeSinceStartup is not affected by Time.timeScale, so the hold time is
                // counted in real seconds.
                winStartTime = Time.realtimeSinceStartup;
            }
            else if (winStartTime + winDelay < Time.realtimeSinceStartup)
            {
                isOnComplete = true;
                StandardAnimations.DoVanishing(this.gameObject, 1.0f, "Complete");
                StartCoroutine(MusicVanishing());
            }
            else
            {
                // While the hold timer runs, the pattern points vibrate and the pattern outlines
                // are shown.
                for (int index = 0, countIndex = patternPoints.Length; index < countIndex; ++index)
                {
                    GameObject currentPoint = patternPoints[index];
                    StandardAnimations.DoVibration(currentPoint, null);
                }

                for (int index = 0, countIndex = outlinesPattern.Length; index < countIndex; ++index)
                {
                    SpriteRenderer currentOutline = outlinesPattern[index];
                    currentOutline.color = new Color(currentOutline.color.r, currentOutline.color.g, currentOutline.color.b, 1f);
                }
            }
        }
        else
        {
            // Leaving the range restarts the hold timer and hides the pattern outlines.
            winStartTime = -1;

            for (int index = 0, countIndex = outlinesPattern.Length; index < countIndex; ++index)
            {
                SpriteRenderer currentOutline = outlinesPattern[index];
                currentOutline.color = new Color(currentOutline.color.r, currentOutline.color.g, currentOutline.color.b, 0f);
            }
        }
    }

    public IEnumerator MusicVanishing()
    {
        float time = 1;
        float t = 0;
        float startVolume1 = source1.volume;
        float startVolume2 = source2.volume;

        while (t < 1)
        {
            source1.volume = Mathf.Lerp(startVolume1, 0f, t);
            source2.volume = Mathf.Lerp(startVolume2, 0f, t);

            yield return null;

            // Time is added after the yield, so the first frame uses t = 0 and the fade ends after
            // about one second.
            t += Time.deltaTime / time;
        }

        source1.volume = 0f;
        source2.volume = 0f;
    }

    public IEnumerator MusicAppearance()
    {
        float time = 1;
        float t = 0;
        float startVolume1 = source1.volume;
        float startVolume2 = source2.volume;

        while (t < 1)
        {
            source1.volume = Mathf.Lerp(0f, startVolume1, t);
            source2.volume = Mathf.Lerp(0f, startVolume2, t);

            yield return null;

            t += Time.deltaTime / time;
        }

        source1.volume = startVolume1;
        source2.volume = startVolume2;
    }
}
