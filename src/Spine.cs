/*
 * Turns a pan gesture into a spin around the object's position and completes the gameplay once
 * enough rotation has built up. Each pan move adds the signed angle the pointer swept around the
 * object. When the running total passes angleTarget, the object completes. The total resets when a
 * pan starts, and a pan that ends first triggers the cancel hook. All of this runs only while the
 * status is InProcess. Subclasses can override the virtual hooks.
 */
using System;
using TouchScript.Gestures.Simple;
using UnityEngine;

public class Spine : Gameplay
{
    private float angleSumm = 0f;

    public float angleTarget = 360f;

    protected void OnEnable()
    {
        base.OnEnable();
        GetComponent<SimplePanGesture>().PanStarted += onPanStarted;
        GetComponent<SimplePanGesture>().Panned += onPanned;
        GetComponent<SimplePanGesture>().PanCompleted += onPanCompleted;
    }
    protected void OnDisable()
    {
        base.OnDisable();
        GetComponent<SimplePanGesture>().PanStarted -= onPanStarted;
        GetComponent<SimplePanGesture>().Panned -= onPanned;
        GetComponent<SimplePanGesture>().PanCompleted -= onPanCompleted;
    }

    public virtual void onPanStarted(object sender, System.EventArgs e)
    {
        switch (GameplayStatus)
        {
            case Status.NotStart:
                break;
            case Status.InProcess:
                angleSumm = 0f;
                SpineStarted();
                break;
            case Status.Complete:
                break;
        }
    }
    public virtual void onPanned(object sender, System.EventArgs e)
    {
        switch (GameplayStatus)
        {
            case Status.NotStart:
                break;
            case Status.InProcess:
                SimplePanGesture gesture = sender as SimplePanGesture;
                Vector2 itemPos = transform.position;
                Vector2 pointerPos = gesture.WorldTransformCenter;
                Vector2 pointerPrevPos = gesture.PreviousWorldTransformCenter;
                // The angle is measured between the previous and current pointer offsets from the
                // item, so it counts only the rotation since the last move.
                float angleDiff = SignedAngle(pointerPrevPos - itemPos, pointerPos - itemPos);
                angleSumm += angleDiff;

                if (SpineInProcess(angleSumm))
                    SpineCompleted();
                break;
            case Status.Complete:
                break;
        }
    }
    /// <summary>
    /// Vector2.Angle is unsigned, from 0 to 180, and the sign is taken from the cross product. For
    /// example, a = (1,0) and b = (0,1) gives 90 with a cross z of 1, so the result is -90.
    /// Counterclockwise movement is therefore negative and clockwise movement positive.
    /// </summary>
    static float SignedAngle(Vector2 a, Vector2 b)
    {
        var angle = Vector2.Angle(a, b);
        var crossZ = Vector3.Cross(a, b).z;
        if(0<crossZ)
        angle = -angle;
        return angle;
    }
    public virtual void onPanCompleted(object sender, System.EventArgs e)
    {
        switch (GameplayStatus)
        {
            case Status.NotStart:
                break;
            case Status.InProcess:
                SpineCanceled();
                break;
            case Status.Complete:
                break;
        }
    }

    public virtual void SpineStarted()
    {

    }
    /// <summary>
    /// The sign of angleTarget picks the direction. A target of 360 needs a total above 360, and a
    /// target of -360 needs a total below -360. A target of zero never completes.
    /// </summary>
    public virtual bool SpineInProcess(float angle)
    {
        if ((angleTarget < 0f && angle < angleTarget) || (0f < angleTarget && angleTarget < angle)) 
        return true;
        return false;
    }
    public virtual void SpineCanceled()
    {

    }
    public virtual void SpineCompleted()
    {
        Complete();
    }
}
