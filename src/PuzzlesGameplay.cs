/*
 * Puzzle mini-game built on NecessaryGameplay, with its pieces as the actions. Awake hides every
 * child renderer and the holder. onPlay completes at once on fast-forward; otherwise it puts the
 * pause button into full-screen mode, shows the holder, starts the pieces and fades them in. When
 * every piece is done, a sound plays and an optional encore act runs; EncoreComplete then leaves
 * full-screen mode and completes the gameplay. onComplete fades everything back out.
 */
using UnityEngine;
using System.Collections;

public class PuzzlesGameplay : NecessaryGameplay {
	[Header("Puzzles Gameplay")]
	public Object encore;
	public GameObject holder;
	[Header("Sounds")]
	public AudioClip audioCompleteAllPieces;
	public float time = 1.0f;

	protected void Awake(){
		base.Awake();

		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0, count = renderers.Length; i < count; ++i) {
			Renderer r = renderers[i];
			// Alpha is set to 0 first, so the fade-in in Appearance starts from full transparency.
			r.material.color = new Color(r.material.color.r, r.material.color.g, r.material.color.b, 0.0f);
		}
		for (int i = 0, count = renderers.Length; i < count; ++i) {
			Renderer r = renderers[i];
			r.enabled = false;
		}
		holder.SetActive( false );
	}

	public override void onPlay(){
		if (isFastForward) {
			Complete();
		}
		else {
			PauseButton pause = GameObject.Find( "Pause Button" ).GetComponent<PauseButton>();
			pause.SetFullscreenGameplay( true );
			holder.SetActive( true );
			base.onPlay();
			StartCoroutine(Appearance());
		}
	}

	public override bool onNecessaryActComplete(bool thatsAll){
		// Always returns false, so the base class never completes this gameplay; completion goes
		// through EncoreComplete instead, either directly or after the encore act calls it back by
		// name.
		bool value = base.onNecessaryActComplete (thatsAll);
		if (value) {
			Sound.Instance.Play(audioCompleteAllPieces, 1.0f);
			if (encore != null) {
				IAct act = ActFunctions.ConvertObject( encore );
				if (act != null) {
					act.Play( name, "EncoreComplete", false );
					return false;
				}
			}
			EncoreComplete();
		}
		return false;
	}

	public void EncoreComplete(){
		PauseButton pause = GameObject.Find( "Pause Button" ).GetComponent<PauseButton>();
		pause.SetFullscreenGameplay( false );
		holder.SetActive( false );
		Complete();
	}

	public override void onComplete(){
		GameObject.Find ("Goal").GetComponent<Goal> ().SetBlock (false);
		StartCoroutine( Vanishing() );
		base.onComplete ();
	}

	private IEnumerator Appearance(){
		float t = 0f;
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0, count = renderers.Length; i < count; ++i) {
			Renderer r = renderers[i];
			r.enabled = true;
		}
		while (t < 1f) {
			for (int i = 0, count = renderers.Length; i < count; ++i) {
				Renderer r = renderers[i];
				r.material.color = new Color(r.material.color.r, r.material.color.g, r.material.color.b, Mathf.Lerp(0.0f, 1.0f, t));
			}
			
			// t grows by deltaTime / time, so each fade lasts about time seconds; with time 1 at
			// 60 fps, it takes about 60 frames.
			t += Time.deltaTime / time;
			yield return null;
		}
		
		// The goal is blocked only once the pieces are fully shown; onComplete unblocks it.
		GameObject.Find ("Goal").GetComponent<Goal> ().SetBlock (true);
	}

	private IEnumerator Vanishing(){
		float t = 1f;
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		while (0 < t) {
			for (int i = 0, count = renderers.Length; i < count; ++i) {
				Renderer r = renderers[i];
				// Renderers are re-enabled on every frame of the fade-out, then all of them are
				// disabled once t falls to 0.
				r.enabled = true;
				r.material.color = new Color(r.material.color.r, r.material.color.g, r.material.color.b, Mathf.Lerp(0.0f, 1.0f, t));
			}

			t -= Time.deltaTime / time;
			yield return null;
		}
		for (int i = 0, count = renderers.Length; i < count; ++i) {
			Renderer r = renderers[i];
			r.enabled = false;
		}
	}
}
