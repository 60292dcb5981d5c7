/*
 * Turns pan gestures from TouchScript into swipe callbacks for a Gameplay step, acting only while
 * GameplayStatus is InProcess. OnEnable attaches three handlers to the SimplePanGesture on this
 * object, and OnDisable removes them. Pan start records the world-space start point. Each pan
 * update then passes that frame's movement, divided by frictionForce, to SwipeInProcess once the
 * pan is far enough from the start. Pan end calls SwipeCanceled and then Cancel.
 */
using UnityEngine;
using System;

public class Swipe : Gameplay
{
    /// <summary>
    /// Minimum world distance from the start point, compared with a strict greater-than, before any
    /// movement is reported.
    /// </summary>
    public float activationThreshold;

    /// <summary>
    /// Per-axis divisors for each frame's movement: values above 1 damp motion and values below 1
    /// amplify it.
    /// </summary>
    public Vector2 frictionForce = Vector2.one;

    // TouchScript не предоставляет стартовую позицию
    // SimplePanGesture.WorldTransformCenter изменяется в процессе, а не показывает старт
    // SimplePanGesture.PreviousWorldTransformCenter показывает на один кадр раньше, чем нужно
    private Vector3 startPosition;

#region События
    protected void OnEnable()
    {
        base.OnEnable();
        // The gesture must be on the same GameObject, since every handler is looked up through
        // GetComponent.
        GetComponent<TouchScript.Gestures.Simple.SimplePanGesture>().PanStarted += onPanStarted;
        GetComponent<TouchScript.Gestures.Simple.SimplePanGesture>().Panned += onPanned;
        GetComponent<TouchScript.Gestures.Simple.SimplePanGesture>().PanCompleted += onPanCompleted;
    }

    protected void OnDisable()
    {
        base.OnDisable();
        GetComponent<TouchScript.Gestures.Simple.SimplePanGesture>().PanStarted -= onPanStarted;
        GetComponent<TouchScript.Gestures.Simple.SimplePanGesture>().Panned -= onPanned;
        GetComponent<TouchScript.Gestures.Simple.SimplePanGesture>().PanCompleted -= onPanCompleted;
    }

    public virtual void onPanStarted(object sender, System.EventArgs e)
    {
        switch (GameplayStatus)
        {
            case Gameplay.Status.NotStart:
                break;
            case Gameplay.Status.InProcess:
                TouchScript.Gestures.Simple.SimplePanGesture gesture = (sender as TouchScript.Gestures.Simple.SimplePanGesture);
                // Set only in InProcess, so a pan begun in another status leaves the previous
                // start point in place.
                startPosition = gesture.WorldTransformCenter;
                SwipeStarted();
                break;
            case Gameplay.Status.Complete:
                break;
        }
    }

    public virtual void onPanned(object sender, System.EventArgs e) 
    {
        switch (GameplayStatus)
        {
            case Gameplay.Status.NotStart:
                break;
            case Gameplay.Status.InProcess:
                TouchScript.Gestures.Simple.SimplePanGesture gesture = (sender as TouchScript.Gestures.Simple.SimplePanGesture);

                // Measured from the recorded start rather than summed per frame, so drifting back
                // toward the start stops reporting.
                float distance = Vector2.Distance(gesture.WorldTransformCenter,startPosition);
                if (activationThreshold < distance)
                {
                    // Only the last frame's step is reported; moving from (1,0) to (1.5,0.2) with
                    // friction (2,1) gives (0.25,0.2).
                    Vector2 delta = (gesture.WorldTransformCenter - gesture.PreviousWorldTransformCenter);
                    delta.x /= frictionForce.x;
                    delta.y /= frictionForce.y;

                    SwipeInProcess(delta);
                }
                break;
            case Gameplay.Status.Complete:
                break;
        }
    }

    public virtual void onPanCompleted(object sender, System.EventArgs e)
    {
        switch (GameplayStatus)
        {
            case Gameplay.Status.NotStart:
                break;
            case Gameplay.Status.InProcess:
                // Releasing during InProcess counts as a cancel: the hook runs first, then
                // Gameplay.Cancel.
                SwipeCanceled();
                Cancel();
                break;
            case Gameplay.Status.Complete:
                break;
        }        
    }
#endregion

#region Swipe ищи Override
    /// <summary>
    /// Virtual hooks that default to returning true.
    /// </summary>
    public virtual bool SwipeStarted()
    {
        return true;
    }

    public virtual bool SwipeInProcess(Vector2 delta)
    {
        return true;
    }

    public virtual bool SwipeCanceled()
    {
        return true;
    }
    public virtual bool SwipeCompleted()
    {
        return true;
    }
#endregion
}
