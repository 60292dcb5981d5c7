/*
 * Runs a memory puzzle in which the melody is played as a sequence of tunes and the player must
 * tap the same tunes in the same order. After the appearance animation, PlayMelody plays each
 * melody tune after playDelay and then enables tapping. Each tap goes through CheckMelody, which
 * advances currentIndex on a match and wins after the last note; any other tap calls Lose, which
 * resets progress and replays the melody. The Goal is blocked while the puzzle is active.
 */
using System.Collections;
using UnityEngine;

public class PuzzleMusic : Gameplay
{
    [Header("Puzzle Music")]
    public PuzzleMusicTune[] tunes;
    public PuzzleMusicTune[] melody;

    /// <summary>
    /// Position in melody of the next note the player must tap.
    /// </summary>
    private int currentIndex;

    public float playDelay = 0.5f;

    private bool isTappable;

    public bool IsTappable
    {
        get
        {
            return isTappable;
        }
        // Passes the flag on to every tune so their taps are enabled or greyed out together.
        set
        {
            isTappable = value;

            for (int index = 0, countIndex = tunes.Length; index < countIndex; ++index)
            {
                PuzzleMusicTune currentTune = tunes[index];
                currentTune.SetTappable(value);
            }
        }
    }

    public void CheckMelody(PuzzleMusicTune tune)
    {
        if (currentIndex < melody.Length && melody[currentIndex] == tune)
        {
            currentIndex++;

            if (currentIndex == melody.Length)
            {
                Win();
            }
        }
        else
        {
            Lose();
        }
    }

    public void Reset()
    {
        currentIndex = 0;
    }

    // play act
    public override void onPlay()
    {
        if (isFastForward)
        {
            Complete();
        }
        else
        {
            GameObject.Find("Goal").GetComponent<Goal>().SetBlock(true);

            gameObject.SetActive(true);
            currentIndex = 0;

            StandardAnimations.DoAppearance(gameObject, 1.0f, "AppearanceFinish");
        }
    }

    public void AppearanceFinish()
    {
        StartCoroutine(PlayMelody(false));
    }

    public IEnumerator PlayMelody(bool isEnd)
    {
        // Each note waits playDelay first, so four notes at 0.5 s take 2 s before tapping is
        // enabled.
        for (int index = 0, countIndex = melody.Length; index < countIndex; ++index)
        {
            yield return new WaitForSeconds(playDelay);

            PuzzleMusicTune currentTune = melody[index];
            currentTune.PlaySound();
        }

        if (isEnd)
        {
            StandardAnimations.DoVanishing(gameObject, 1.0f, "Complete");
        }
        else
        {
            IsTappable = true;
        }
    }

    // complete act
    public override void onComplete()
    {
        gameObject.SetActive(false);

        GameObject.Find("Goal").GetComponent<Goal>().SetBlock(false);
    }

    public void Win()
    {
        Sound.Instance.Play(completeSound, 1f);
        isPlayComplete = false;

        IsTappable = false;
        StandardAnimations.DoVanishing(gameObject, 1.0f, "Complete");
    }

    public void Lose()
    {
        Reset();
        // Tapping stays off until the replayed melody finishes.
        IsTappable = false;

        // Sounds every melody tune at once before the timed replay starts.
        for (int index = 0, countIndex = melody.Length; index < countIndex; ++index)
        {
            PuzzleMusicTune currentTune = melody[index];
            currentTune.PlaySound();
        }

        StartCoroutine(PlayMelody(false));
    }

    protected void Awake()
    {
        base.Awake();

        gameObject.SetActive(false);

        for (int index = 0, countIndex = tunes.Length; index < countIndex; ++index)
        {
            PuzzleMusicTune currentTune = tunes[index];
            currentTune.puzzleMusic = this;
        }
    }
}
