/*
 * Slides the feste object in a straight line toward the target as the player swipes, then hides
 * the target and completes once it is close enough. SwipeStarted fixes the unit direction, and
 * SwipeInProcess advances feste along it by each positive horizontal delta. StartMoving and
 * StopMoving switch the looping sound and the active or idle animation. Update returns to idle
 * after delayToStop seconds without movement, and ArrowFrom and ArrowTo are reset to the current
 * positions on play and on every stop.
 */
using System;
using UnityEngine;

public class FesteMoverSwipe : Swipe
{
    [Header("Feste Mover Swipe")]
    public GameObject feste;
    public GameObject target;
    public string animationActive;
    public string animationIdle;
    public AudioClip movingSound;

    /// <summary>
    /// Seconds without any change of position that Update waits before calling StopMoving.
    /// </summary>
    public float delayToStop = 0.3f;

    private Vector3 direction;
    /// <summary>
    /// Size of the target's collider; its magnitude (the box diagonal) is the arrival radius, e.g.
    /// a 2 by 1 box gives about 2.24 units.
    /// </summary>
    private Vector2 accuracy;

    private Character festeCharacter;

    private Vector2 prevPosition;
    private float timeToStop;
    private bool isMoving;
	
    public override void onPlay()
    {
        if(isFastForward)
        {
            feste.transform.position = target.transform.position;
            // Feste already sits on the target, so the distance is zero and this call completes
            // the swipe at once.
            SwipeInProcess(Vector2.one);
        }
        else
        {
            prevPosition = feste.transform.position;
            isMoving = false;
            ArrowFrom = feste.transform.position;
            ArrowTo = target.transform.position;
        }
    }

    public override void onComplete()
    {
        if(isMoving)
        {
            StopMoving();
        }
    }

	// Use this for initialization
	protected new void Awake ()
    {
        base.Awake();

        festeCharacter = feste.GetComponent<Character>();
        accuracy = target.GetComponent<BoxCollider2D>().size;
	}

    public override bool SwipeStarted()
    {
        direction = target.transform.position - feste.transform.position;

        // Flattened and normalised so each unit of swipe delta moves feste exactly one world unit
        // in the plane.
        direction.z = 0;
        direction.Normalize();

        return true;
    }

    public override bool SwipeInProcess(Vector2 delta)
    {
        // Only positive x deltas move feste; zero or backward deltas change nothing but still
        // return true.
        if (0 < delta.x)
        {
            if (false == isMoving)
            {
                StartMoving();
            }

            feste.transform.position += delta.x * direction;

            float distance = Vector2.Distance(feste.transform.position, target.transform.position);
            if (distance < accuracy.magnitude)
            {
                target.SetActive(false);

                Complete();
            }
        }

        return true;
    }

    public override bool SwipeCanceled()
    {
        StopMoving();

        return base.SwipeCanceled();
    }

    public override bool SwipeCompleted()
    {
        StopMoving();

        return base.SwipeCompleted();
    }

    public void StartMoving()
    {
        if (movingSound != null)
        {
            Sound.Instance.PlayLoop(movingSound, 1f);
        }
        isMoving = true;
        festeCharacter.Anim(animationActive, null);
    }

    public void StopMoving()
    {
        if (movingSound != null)
        {
            Sound.Instance.StopLoop(movingSound);
        }
        festeCharacter.Anim(animationIdle, null);
        isMoving = false;
        ArrowFrom = feste.transform.position;
        ArrowTo = target.transform.position;
    }

    protected void Update()
    {
        if(isMoving)
        {
            Vector2 currentPosition = feste.transform.position;
            if (currentPosition != prevPosition)
            {
                timeToStop = delayToStop;
                prevPosition = currentPosition;
            }
            else if (0 < timeToStop)
            {
                timeToStop -= Time.deltaTime;
                if (timeToStop <= 0)
                {
                    StopMoving();
                }
            }
        }
    }
}
