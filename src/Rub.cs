/*
 * Rub gesture: it completes once the finger has rubbed far enough across the object's box
 * collider. Pan gesture handlers are attached in OnEnable and removed in OnDisable. The handlers
 * act only while the status is InProcess. Each pan resets the running sum, each move that touches
 * the collider adds its length, and ending the pan calls the RubCanceled hook. Subclasses override
 * the Rub* hooks to react.
 */
using UnityEngine;
using TouchScript.Gestures.Simple;

public class Rub : Gameplay {
	private float rubSumm;
	public float rubForse = 0.1f;
	public float rubActivationThreshold = 10.0f;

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

	public virtual void onPanStarted( object sender, System.EventArgs e) {
		switch (GameplayStatus) {
			case Gameplay.Status.NotStart:
				break;
			
			case Gameplay.Status.InProcess:
			// The sum restarts with each new pan, so progress never carries over from one stroke
			// to the next.
			rubSumm = 0f;
			break;
			
			case Gameplay.Status.Complete:
				break;
		}
	}

	public virtual void onPanned(object sender, System.EventArgs e) {
		switch (GameplayStatus) {
			case Gameplay.Status.NotStart:
				break;
			
			case Gameplay.Status.InProcess:
			SimplePanGesture gesture = sender as SimplePanGesture;
			Vector2 current = gesture.WorldTransformCenter;
			Vector2 previous = gesture.PreviousWorldTransformCenter;
			float distance = -1f;
			BoxCollider2D collider = GetComponent<BoxCollider2D>();
			// A step counts if either end lies inside the box, or if the segment between them
			// passes close to the object's position.
			if (collider.OverlapPoint(current) || 
			    collider.OverlapPoint(previous) ||
			    IntersectionTest(current, previous, transform.position, collider.size)
			    ) {
				distance = Vector2.Distance( current, previous );
				// Steps shorter than rubForse add nothing: with 0.1, a step of 0.05 is ignored and
				// a step of 0.3 adds 0.3.
				if (rubForse <= distance) {
					rubSumm += distance;
				}
			}
			// The total must strictly exceed the threshold; with the default of 10, a sum of
			// exactly 10 still counts as in process.
			if (rubActivationThreshold < rubSumm) {
				RubCompleted();
			} else {
				RubInProcess();
			}
			break;
			
			case Gameplay.Status.Complete:
				break;
		}
	}

	public virtual void onPanCompleted(object sender, System.EventArgs e) {
		switch (GameplayStatus) {
			case Gameplay.Status.NotStart:
				break;
			
			case Gameplay.Status.InProcess:
				RubCanceled();
				break;
			
			case Gameplay.Status.Complete:
				break;
		}
	}

	public virtual void RubStarted(){

	}

	public virtual void RubInProcess(){

	}

	public virtual void RubCanceled() {

	}

	public virtual void RubCompleted() {
		Complete ();
	}

	/// <summary>
	/// Tests whether segment a–b passes within half the box diagonal of c, which is a circle of
	/// radius 2.5 for a 3×4 box. Both angles at or below 90° mean the perpendicular from c falls
	/// between a and b. sin(angle) × |ac| is that perpendicular distance.
	/// </summary>
	private static bool IntersectionTest(Vector2 a, Vector2 b, Vector2 c, Vector2 size) {
		float angle = Vector2.Angle (c - a, b - a);
		float sin = Mathf.Sin(angle * Mathf.Deg2Rad);
		float distance = sin * Vector2.Distance (a, c);

		return angle <= 90f && Vector2.Angle (c - b, a - b) <= 90f &&
			distance < Mathf.Sqrt (Mathf.Pow (size.x, 2) + Mathf.Pow (size.y, 2)) / 2f;
	}
}
