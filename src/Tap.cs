/*
 * Completes a Gameplay step after a set number of taps from the TapGesture on this object.
 * ResetState clears the tap counter. Scale feedback runs on the final tap, or on every tap when
 * isFeedbackOnEveryTap is set. When fast-forwarding, onPlay completes the step at once.
 */
using UnityEngine;
using System;

public class Tap : Gameplay
{
    [Range(1,5)]
    [HeaderAttribute("Tap")]
    public int tapCount = 1;
    public bool isFeedbackOnEveryTap;

    private int tapCountCurrent;

    public override void onPlay()
    {
        if (isFastForward)
        {
            Complete();
        } else 
        if (1 < tapCount)
        {
            // Multi-tap steps switch off the base feedback mode.
            feedbackMode = Gameplay.FeedbackMode.NoFeedback;
        }
    }

    public virtual void OnTapped(object obj, System.EventArgs e)
    {
        tapCountCurrent++;

        // Equality means taps past tapCount never complete again until ResetState zeroes the
        // counter.
        bool isComplete = (tapCountCurrent == tapCount); 
        if (isFeedbackOnEveryTap || isComplete)
        {
            GameObject go = (feedbackObject != null)?feedbackObject:gameObject;
            StandardAnimations.DoScale(go);
        }

        if (isComplete) Complete(); else
        if (isFeedbackOnEveryTap) Sound.Instance.Play(completeSound);
    }

    public override void ResetState()
    {
        base.ResetState();

        tapCountCurrent = 0;
    }

    protected void OnDisable()
    {
        base.OnDisable();
        GetComponent<TouchScript.Gestures.TapGesture>().Tapped -= OnTapped;
    }

    protected void OnEnable()
    {
        base.OnEnable();
        GetComponent<TouchScript.Gestures.TapGesture>().Tapped += OnTapped;
    }
}
