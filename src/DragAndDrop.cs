/*
 * Lets a gameplay object be dragged by its pan gesture, but only while it is in process. At pan
 * start, DragnDropStarted decides whether to drag, and each pan step then moves the object by the
 * world delta of the gesture centre. On release the gameplay completes if the object's position is
 * inside the target's collider, and is cancelled otherwise. The handlers are added in OnEnable and
 * removed in OnDisable, so a disabled object ignores pans.
 */
using UnityEngine;
using TouchScript.Gestures.Simple;

/// <summary>
/// A Gameplay dragged with the object's SimplePanGesture while in process.
/// DragnDrop* return whether the object is still dragged.
/// </summary>
public class DragAndDrop : Gameplay {
	[Header("Drag'n'Drop")]
	public GameObject targetPosition;
	[Header("Sounds")]
	public AudioClip soundStartDrag;

	private bool isDrag;

	protected new void Awake() {
		base.Awake();
		// The gesture is added here if it is missing, so OnEnable, which runs after Awake, always
		// finds one.
		if (GetComponent<SimplePanGesture>() == null) {
			gameObject.AddComponent<SimplePanGesture>();
		}
	}

	protected new void OnEnable() {
		base.OnEnable();
		SimplePanGesture pan = GetComponent<SimplePanGesture>();
		pan.PanStarted += OnPanStarted;
		pan.Panned += OnPanned;
		pan.PanCompleted += OnPanCompleted;
	}

	protected new void OnDisable() {
		base.OnDisable();
		SimplePanGesture pan = GetComponent<SimplePanGesture>();
		pan.PanStarted -= OnPanStarted;
		pan.Panned -= OnPanned;
		pan.PanCompleted -= OnPanCompleted;
	}

	// is the position within the target's BoxCollider2D?
	public virtual bool targetPositionTest(Vector3 position) {
		return targetPosition.GetComponent<BoxCollider2D>().OverlapPoint(position);
	}

	public virtual bool DragnDropStarted() {
		Sound.Instance.Play(soundStartDrag, 1f);
		return true;
	}

	// on release: completed when dropped on the target
	public virtual bool DragnDropCanceled() {
		if (targetPositionTest(transform.position)) {
			return DragnDropCompleted();
		}
		Cancel();
		return false;
	}

	public virtual bool DragnDropCompleted() {
		transform.position = targetPosition.transform.position;
		Complete();
		return false;
	}

	private void OnPanStarted(object sender, System.EventArgs e) {
		if (GameplayStatus == Status.InProcess) {
			isDrag = DragnDropStarted();
		}
	}

	private void OnPanned(object sender, System.EventArgs e) {
		if (isDrag) {
			SimplePanGesture pan = (SimplePanGesture)sender;
			// Moving by the delta rather than to the centre keeps the offset between the finger
			// and the object.
			transform.position += pan.WorldTransformCenter - pan.PreviousWorldTransformCenter;
		}
	}

	private void OnPanCompleted(object sender, System.EventArgs e) {
		if (isDrag) {
			isDrag = DragnDropCanceled();
		}
	}
}
