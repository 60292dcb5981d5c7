/*
 * Turns a drag gesture into the object's z rotation and reports the resulting angle, relative to
 * its starting rotation, to a PuzzleSong. Awake records the initial angle and starts the act.
 * SpineCanceled saves the reached angle, so the next drag continues from there.
 */
using UnityEngine;

public class SpineSlider : Spine {
	public PuzzleSong puzzleSong;
	float prevAngle;
	float startAngle;
	
	public float Value
	{
		get
		{
			// Gives the rotation relative to startAngle, kept between 0 and 360.
			float result = transform.localEulerAngles.z-startAngle;
			while(result<0.0f)result+=360.0f;
			while(360.0f<result)result-=360.0f;
			return result;
		}
	}
	
	//--------------------------------------------------------
	public override bool SpineInProcess(float angle)
    {
		// Example: startAngle 10, prevAngle 0 and a drag angle of 30 give -20, which wraps to 340,
		// so Value reports 330.
		float newAngle = startAngle+prevAngle-angle;
		while(newAngle<0.0f){newAngle+=360.0f;}
		while(360.0f<newAngle){newAngle-=360.0f;}
		transform.localEulerAngles = new Vector3(0.0f, 0.0f, newAngle);
		puzzleSong.OnChangeValume(Value);
		return false;
	}
	
	public override void SpineCanceled ()
	{
		prevAngle = Value;
	}

	public override void onPlay()
	{
		
	}
	
	//--------------------------------------------------------
	void Awake () {
		
		base.Awake();
		startAngle = transform.localEulerAngles.z;
		Play(null,null,false);
	}
	
}
