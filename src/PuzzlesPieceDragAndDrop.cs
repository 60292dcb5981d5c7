/*
 * A puzzle piece that is dragged onto its target. While the piece is held it is drawn above the
 * resting pieces and shown larger. Dropping it on the target snaps it into place at the lowest
 * order and completes it. Any other drop returns it to its resting order and size with a cancel
 * sound. The stroke sprite is always kept one sorting order below the piece.
 */
using UnityEngine;

public class PuzzlesPieceDragAndDrop : DragAndDrop {
	public SpriteRenderer stroke;
	[Header("Sounds")]
	public AudioClip soundCancel;
	[Header("Puzzles Piece Drag'n'Drop")]
	public float scale = 0.75f;
	public int startOrderInLayer = 13;
	public int endOrderInLayer = 11;

	private int orderSetted;
 	private int orderCanceled;
 	private int orderTook;

 	protected new void Awake() {
		base.Awake();

		orderSetted = endOrderInLayer;
		orderCanceled = startOrderInLayer;
		// With the defaults, a held piece sits at order 15 (stroke 14), resting pieces at 13
		// (stroke 12) and placed pieces at 11 (stroke 10).
		orderTook = startOrderInLayer + 2;
		SpriteRenderer sprite = GetComponent<SpriteRenderer>();
		sprite.sortingOrder = orderCanceled;
		stroke.sortingOrder = sprite.sortingOrder - 1;
 	}

 	public override bool DragnDropStarted() {
		SpriteRenderer sprite = GetComponent<SpriteRenderer>();
		sprite.sortingOrder = orderTook;
		stroke.sortingOrder = sprite.sortingOrder - 1;
		Sound.Instance.Play(soundStartDrag, 1f);
		// Dividing by scale enlarges the piece while it is held: at 0.75, it grows about 1.33
		// times. The wrong-drop branch multiplies it back.
		transform.localScale /= scale;
		return true;
	}

	public override bool DragnDropCanceled() {
		if (targetPositionTest(transform.position)) { // If pieces in correctly position
			SpriteRenderer sprite = GetComponent<SpriteRenderer>();
			sprite.sortingOrder = orderSetted;
			stroke.sortingOrder = sprite.sortingOrder - 1;

			// Snaps the piece exactly onto the target's position.
			transform.position = targetPosition.transform.position;

			Complete();
		} else { // Not in correctly position
			SpriteRenderer sprite = GetComponent<SpriteRenderer>();
			sprite.sortingOrder = orderCanceled;
			stroke.sortingOrder = sprite.sortingOrder - 1;
			Sound.Instance.Play(soundCancel, 1f);
			transform.localScale *= scale;
		}

		return false;
	}

	public override bool DragnDropCompleted() {

		return false;
	}
}
