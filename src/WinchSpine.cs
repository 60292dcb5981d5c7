/*
 * Drives three animations by hand from a drag gesture. It keeps a progress value in time and
 * samples the mirror, bird and own Rotation clips at that point with speed set to 0. The bird clip
 * runs in the opposite direction. Completing the drag completes the act.
 */
using UnityEngine;

public class WinchSpine : Spine {
	public new Animation mirror;
	public new Animation bird;
	float anglePrev;
	float time = 1.0f;

	//--------------------------------------------------------
	public override void SpineStarted()
	{
		// Angles arrive measured from the drag's start, so the previous angle starts at 0.
		anglePrev = 0.0f;
	}

	//--------------------------------------------------------
	public override bool SpineInProcess(float angle)
	{
		// Adds the change in angle as a fraction of angleTarget. Example: with angleTarget 90,
		// time 1 and a drag to -45, time becomes 0.5.
		time += (angle - anglePrev)/angleTarget;
		anglePrev = angle;
		if (0.0f <= time && time <= 1.0f){
			mirror["MirrorMove"].enabled = true;
			mirror["MirrorMove"].weight = 1.0f;
			mirror["MirrorMove"].speed = 0.0f;
			mirror["MirrorMove"].time = time;
			
			bird["VerticalMove"].enabled = true;
			bird["VerticalMove"].weight = 1.0f;
			bird["VerticalMove"].speed = 0.0f;
			// The bird is sampled at 1 - time, so it moves against the mirror and the rotation.
			bird["VerticalMove"].time = (1.0f-time);
			
			GetComponent<Animation>()["Rotation"].enabled = true;
			GetComponent<Animation>()["Rotation"].weight = 1.0f;
			GetComponent<Animation>()["Rotation"].speed = 0.0f;
			GetComponent<Animation>()["Rotation"].time = time;
		}
		else{
			// Outside the range, time is clamped to the nearest end and the animations keep their
			// last sampled pose.
			if (time<0.0f)time = 0.0f;
			else
				if (1.0f<time)time = 1.0f;
		}
		return false;
	}

	public override void SpineCanceled ()
	{
	}

	public override void SpineCompleted ()
	{
		Complete();
	}
}
