using UnityEngine;
using System.Collections;

/// <summary>
/// Feedback arrow: flies from one world point to the other, then hides.
/// </summary>
public class ArrowAnimator : MonoBehaviour {
	public static ArrowAnimator Instance;

	[Header("Arrow")]
	public GameObject arrow;
	public float time = 0.5f;

	void Awake() {
		Instance = this;
		arrow.SetActive(false);
	}

	public void StartAnimation(Vector3 from, Vector3 to) {
		StopAllCoroutines();
		StartCoroutine(Animation(from, to));
	}

	private IEnumerator Animation(Vector3 from, Vector3 to) {
		arrow.SetActive(true);
		// arrow looks along the way
		arrow.transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg);
		for (float t = 0; t < 1f; t += Time.deltaTime / time) {
			arrow.transform.position = Vector3.Lerp(from, to, t);
			yield return null;
		}
		arrow.transform.position = to;
		arrow.SetActive(false);
	}
}
