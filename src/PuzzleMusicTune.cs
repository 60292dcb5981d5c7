/*
 * One tappable note of the music puzzle: a tap plays its sound, vibrates it and reports it to
 * PuzzleMusic, but only while the puzzle allows tapping.
 */
using System;
using UnityEngine;

public class PuzzleMusicTune : Tap
{
    [Header("Puzzle Music Tune")]
    public AudioClip sound;

    public PuzzleMusic puzzleMusic;

    public override void OnTapped(object obj, System.EventArgs e)
    {
        if (puzzleMusic.IsTappable)
        {
            PlaySound();
            puzzleMusic.CheckMelody(this);
        }
    }

    public void PlaySound()
    {
        Sound.Instance.Play(sound, 3f);
        StandardAnimations.DoVibration(gameObject, null);
    }

    /// <summary>
    /// Enabled tunes are drawn white and restarted; disabled ones are drawn at half brightness and
    /// completed.
    /// </summary>
    public void SetTappable(bool value)
    {
        if (value)
        {
            Renderer render = GetComponentInChildren<Renderer>();
            render.material.color = new Color(1, 1, 1, 1);

            ResetState();
            Play();
        }
        else
        {
            Renderer render = GetComponentInChildren<Renderer>();
            render.material.color = new Color(0.5f, 0.5f, 0.5f, 1);

            Complete();
        }
    }

    protected void Awake()
    {
        base.Awake();

        // Starts disabled until PuzzleMusic sets IsTappable.
        SetTappable(false);
    }
}
