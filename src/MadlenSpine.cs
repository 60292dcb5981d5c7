/*
 * Turns circular drags around this object into Madlen animations. It adds up the signed angle
 * swept per pan event; past the threshold in one direction it plays PrepareToScream, in the other
 * Heal, and after 2 seconds it returns to Idle.
 */
using UnityEngine;
using System.Collections;

using TouchScript.Gestures.Simple;

public class MadlenSpine : MonoBehaviour 
{
	public Animator AnimatorMadlen;
	/// <summary>
	/// Three full turns, which is 1080 degrees.
	/// </summary>
	public float angleActivationThreshold = 360 * 3;
	float	angleSumm;

	//---------------------------------------------------------------------
	void OnEnable()
	{
        GetComponent<SimplePanGesture>().PanStarted += onPanStarted;
		GetComponent<SimplePanGesture>().Panned += onPanned;
		GetComponent<SimplePanGesture>().PanCompleted += onPanCompleted;

        Debug.Log(1);
	}

	//---------------------------------------------------------------------
	void OnDisable()
	{
        GetComponent<SimplePanGesture>().PanStarted -= onPanStarted;
        GetComponent<SimplePanGesture>().Panned -= onPanned;
		GetComponent<SimplePanGesture>().PanCompleted -= onPanCompleted;
	}

    //---------------------------------------------------------------------
    void onPanStarted(object sender, System.EventArgs e)
    {
        // The sum is cleared when each pan starts, so turns from separate drags do not add up.
        angleSumm = 0;
    }

	//---------------------------------------------------------------------
	void onPanned(object sender, System.EventArgs e)
	{
		var gesture = sender as SimplePanGesture;
		var point = (Vector2)gesture.WorldTransformCenter;
		var prePoint = (Vector2)gesture.PreviousWorldTransformCenter; 
		var center = (Vector2)transform.position;

		// Uses the angle the pointer swept around the object's centre between two events.
		float angle = SignedAngle(prePoint - center, point - center);
		angleSumm += angle;

        Debug.Log(angleSumm);

        if (angleActivationThreshold < angleSumm)
        {
            AnimatorMadlen.Play("PrepareToScream");
            StartCoroutine(WaitAndIdle(2));
            // Clearing the sum makes each further three turns in the same drag trigger again.
            angleSumm = 0;
        }
        else if (angleSumm < -angleActivationThreshold)
        {
            AnimatorMadlen.Play("Heal");
			StartCoroutine(WaitAndIdle(2));
            angleSumm = 0;
        }
	}

    //---------------------------------------------------------------------
    IEnumerator WaitAndIdle(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        AnimatorMadlen.Play("Idle");
        yield break;
    }

	//---------------------------------------------------------------------
	void onPanCompleted(object sender, System.EventArgs e)
	{
	}

	//---------------------------------------------------------------------
	private static float SignedAngle(Vector2 a, Vector2 b)
	{
		var angle = Vector2.Angle(a, b);
		if (Vector3.Cross(a, b).z > 0) angle = -angle;
		return angle;
	}
}
