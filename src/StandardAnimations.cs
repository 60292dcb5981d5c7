using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Animations run on the animated object. When one ends, the callback is sent to the given object (else the animated one).
/// </summary>
public static class StandardAnimations {
	// host of the coroutines, added to the animated object; hiding it stops them, and its shake with them
	private class Runner : MonoBehaviour {
		void OnDisable() {
			shaking.Remove(gameObject);
		}
	}

	// objects that shake now: a call on one of them starts no second shake
	private static readonly HashSet<GameObject> shaking = new HashSet<GameObject>();

	public static void DoAppearance(GameObject go, float time, string callback = null, bool unscaled = false) {
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
		Run(go, time, t => SetAlpha(renderers, t), null, callback, unscaled);
	}

	public static void DoVanishing(GameObject go, float time, string callback = null, bool unscaled = false) {
		DoVanishing(go, time, null, callback, unscaled);
	}

	public static void DoVanishing(GameObject go, float time, GameObject target, string callback, bool unscaled) {
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
		Run(go, time, t => SetAlpha(renderers, 1f - t), target, callback, unscaled);
	}

	public static void DoVanishingUI(GameObject go, float time, string callback, bool unscaled) {
		Graphic[] graphics = go.GetComponentsInChildren<Graphic>();
		Run(go, time, t => {
			for (int i = 0; i < graphics.Length; ++i) {
				Color c = graphics[i].color;
				graphics[i].color = new Color(c.r, c.g, c.b, 1f - t);
			}
		}, null, callback, unscaled);
	}

	public static void DoChangeAlpha(SpriteRenderer renderer, float time, float from, float to, string callback, bool unscaled) {
		Run(renderer.gameObject, time, t => {
			Color c = renderer.color;
			renderer.color = new Color(c.r, c.g, c.b, Mathf.Lerp(from, to, t));
		}, null, callback, unscaled);
	}

	// to 110% and back in 0.1 seconds; each call takes back only its own factor, so overlapping ones end at the rest scale
	public static void DoScale(GameObject go) {
		float factor = 1f;
		Run(go, 0.1f, t => {
			float next = 1f + 0.1f * (1f - Mathf.Abs(2f * t - 1f));
			go.transform.localScale = go.transform.localScale * (next / factor);
			factor = next;
		}, null, null, false);
	}

	// three shakes: start, right, left, start; a call on a shaking object starts none, so calls on every frame give one shake after another
	public static void DoVibration(GameObject go, string callback, bool unscaled = false) {
		if (!shaking.Add(go)) {
			return;
		}
		Vector3 delta = new Vector3(0.1f, 0.01f);
		Vector3 offset = Vector3.zero;
		Run(go, 0.12f, t => {
			Vector3 next = delta * (Mathf.PingPong(12f * t + 1f, 2f) - 1f);
			go.transform.position = go.transform.position + next - offset;
			offset = next;
			if (t >= 1f) {
				shaking.Remove(go);
			}
		}, null, callback, unscaled);
	}

	public static void DoRotate(GameObject go, Vector3 angles, float time, string callback, bool unscaled) {
		Vector3 start = go.transform.localEulerAngles;
		Run(go, time, t => go.transform.localEulerAngles = start + angles * t, null, callback, unscaled);
	}

	public static void DoMoveFromTo(GameObject go, Vector3 from, Vector3 to, float time, string callback, bool unscaled) {
		DoMoveFromToTime(go, from, to, time, null, callback, unscaled);
	}

	public static void DoMoveFromTo(GameObject go, Vector3 from, Vector3 to, float time, GameObject target, string callback, bool unscaled) {
		DoMoveFromToTime(go, from, to, time, target, callback, unscaled);
	}

	public static void DoMoveFromToTime(GameObject go, Vector3 from, Vector3 to, float time, string callback, bool unscaled) {
		DoMoveFromToTime(go, from, to, time, null, callback, unscaled);
	}

	public static void DoMoveFromToTime(GameObject go, Vector3 from, Vector3 to, float time, GameObject target, string callback, bool unscaled) {
		Run(go, time, t => go.transform.localPosition = Vector3.Lerp(from, to, t), target, callback, unscaled);
	}

	private static void SetAlpha(Renderer[] renderers, float alpha) {
		for (int i = 0; i < renderers.Length; ++i) {
			Color c = renderers[i].material.color;
			renderers[i].material.color = new Color(c.r, c.g, c.b, alpha);
		}
	}

	private static void Run(GameObject go, float time, Action<float> step, GameObject target, string callback, bool unscaled) {
		// a hidden object runs no coroutine: it takes the end state at once
		if (!go.activeInHierarchy) {
			Finish(step, (target != null) ? target : go, callback);
			return;
		}
		Runner runner = go.GetComponent<Runner>();
		if (runner == null) {
			runner = go.AddComponent<Runner>();
		}
		runner.StartCoroutine(Animate(time, step, (target != null) ? target : go, callback, unscaled));
	}

	private static IEnumerator Animate(float time, Action<float> step, GameObject target, string callback, bool unscaled) {
		for (float t = 0; t < 1f; t += (unscaled ? Time.unscaledDeltaTime : Time.deltaTime) / time) {
			step(t);
			yield return null;
		}
		Finish(step, target, callback);
	}

	private static void Finish(Action<float> step, GameObject target, string callback) {
		step(1f);
		if (!string.IsNullOrEmpty(callback)) {
			target.SendMessage(callback);
		}
	}
}
