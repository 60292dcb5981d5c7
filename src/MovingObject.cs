/*
 * Slides the object along the direction from positionStart to positionFinish while isRun is set,
 * and jumps it back to the start once it nears the finish, so the movement loops. Start keeps the
 * object's own x but takes y and z from the start point.
 */
using UnityEngine;

public class MovingObject : MonoBehaviour {
	public Transform positionStart;
	public Transform positionFinish;
	public float velocity = 1.0f;
	public bool isRun = false;

	public void Run(EventArgs args) {
		isRun = true;
	}

	public void Stop(EventArgs args) {
		isRun = false;
	}

	public void SetVelocity( EventArgs args ) {
		// The speed is the sum of the event vector's x and y.
		velocity = args.Vector.x + args.Vector.y;
	}

	// Use this for initialization
	protected void Start() {
		transform.position = new Vector3(transform.position.x, positionStart.position.y, positionStart.position.z);
	}

	// Update is called once per frame
	protected  void Update() {
		if (isRun) {
			Vector3 start = positionStart.position;
			Vector3 finish = positionFinish.position;
			Vector3 current = transform.position;
			float distance = Vector2.Distance( current, finish );
			// The snap distance grows with speed: at velocity 1, the object jumps back once it is
			// within 2 units of the finish, measured in XY only.
			if (Mathf.Abs( distance ) < Mathf.Abs( 2.0f * velocity )) {
				transform.position = start;
			}
			else {
				Vector2 toTarget = finish - start;
				toTarget.Normalize();
				// Dividing by 0.015 makes velocity the distance covered per 0.015 seconds; for
				// example, at 60 fps the step is about 1.1 × velocity.
				toTarget *= velocity * Time.deltaTime / 0.015f;

				current.Set( current.x + toTarget.x, current.y + toTarget.y, current.z );

				transform.position = current;
			}
		}
    }
}
