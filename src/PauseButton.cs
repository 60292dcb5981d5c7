/*
 * Toggles the game's pause state. Pausing freezes Time.timeScale, shows the curtain and divides
 * the conductor's volume by 3, and resuming undoes each of these. Before a pause, the pause
 * collider, goal block, help button and cursor states are saved, and resuming restores them. Awake
 * sets onPause and then calls OnClicked, so the scene starts running and the resume branch runs
 * once, which multiplies the volume by 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseButton : MonoBehaviour {
	public UnityEngine.UI.Image pauseCurtain;
	public Collider2D pauseCollider;
	public Goal goal;
	public Button HelpButton;

	private Conductor conductor;
	private bool onPause;
	private bool pauseColliderEnabled;
	private bool goalBlock;
	private bool helpInteractable = true;
	private CustomCursor.CursorState cursorState;

	void Awake(){
		conductor = GameObject.Find ("Conductor").GetComponent<Conductor> ();
		onPause = true;
		OnClicked ();
	}

	public void OnClicked() {
		if (onPause) {
			pauseCurtain.enabled = false;
			SetEnabledGameplayPause( true );
			Time.timeScale = 1.0f;
			onPause = false;
			// Multiplying here and dividing on pause means each pause and resume pair leaves the
			// volume unchanged.
			conductor.Volume *= 3f;
		} else {
			pauseCurtain.enabled = true;
			SetEnabledGameplayPause( false );
			Time.timeScale = 0.0f;
			onPause = true;
			conductor.Volume /= 3f;
		}
	}

	public void SetFullscreenGameplay(bool value) {
		if (value) {
			goal.SetBlock( true );
			this.HelpButton.interactable = false;
		}
		else {
			goal.SetBlock( false );
			this.HelpButton.interactable = true;
		}
	}

	public void SetEnabledGameplay(bool value) {
		if (value) {
			pauseCollider.enabled = false;
			// Full-screen mode is the inverse of enabled gameplay: enabling gameplay unblocks the
			// goal and makes help clickable again.
			SetFullscreenGameplay( !value );
			CustomCursor.SetState( CustomCursor.CursorState.Usual );
		}
		else {
			pauseCollider.enabled = true;
			SetFullscreenGameplay( !value );
			CustomCursor.SetState( CustomCursor.CursorState.Uninteractive );
		}
    }

	public bool IsEnabledGameplay {
		get {
			// Gameplay counts as enabled whenever the pause collider is off.
			return !pauseCollider.enabled;
		}
	}
	
	private void SetEnabledGameplayPause(bool value) {
		if (value) {
			// The goal block, help button and cursor are restored after SetEnabledGameplay,
			// because that call overwrites all three.
			SetEnabledGameplay( !pauseColliderEnabled );
			goal.SetBlock( goalBlock );
			this.HelpButton.interactable = helpInteractable;
			CustomCursor.SetState( cursorState );
		}
		else {
			// These values are captured before SetEnabledGameplay(false) changes them.
			pauseColliderEnabled = !IsEnabledGameplay;
			cursorState = CustomCursor.GetState();
			goalBlock = goal.IsBlock();
			helpInteractable = this.HelpButton.interactable;
			SetEnabledGameplay( false );
			CustomCursor.SetState( CustomCursor.CursorState.Usual );
		}
	}
}
