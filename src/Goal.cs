using UnityEngine;

/// <summary>
/// Панель с целью главы: по Click выдвигается вниз или убирается обратно.
/// </summary>
public class Goal : MonoBehaviour {
	[Header("Goal")]
	// положение открытой панели (закрытая - там, где стоит в сцене)
	public Vector3 positionDown;
	public float time = 0.3f;

	private Vector3 positionUp;
	private bool isOpen;
	private bool isBlock;
	private bool isMoving;

	void Awake() {
		positionUp = transform.localPosition;
	}

	// открыть или закрыть, если не заблокирована и не в движении
	public void Click() {
		if (!isBlock && !isMoving) {
			isOpen = !isOpen;
			isMoving = true;
			StandardAnimations.DoMoveFromTo(gameObject, transform.localPosition, isOpen ? positionDown : positionUp, time, "MoveFinish", false);
		}
	}

	private void MoveFinish() {
		isMoving = false;
	}

	public void SetBlock(bool value) {
		isBlock = value;
	}

	public bool IsBlock() {
		return isBlock;
	}
}
