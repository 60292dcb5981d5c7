/*
 * Plays every Gameplay in actions and completes itself once each of them reports Complete. Each
 * action is handed this object's name and the method name NecessaryActComplete, and it calls back
 * with them when it is done. onNecessaryActComplete lets subclasses decide whether that callback
 * should complete this gameplay.
 */
using UnityEngine;
using TouchScript;
using UnityEngine.UI;

public class NecessaryGameplay : Gameplay {
	[Header("Necessary Gameplay")]
	public Gameplay[] actions;

	public override void onPlay(){
		base.onPlay();

		if (actions != null) {
			for (int i = 0, count = actions.Length; i < count; ++i) {
				Gameplay act = actions[i];
				// The string must match the method name below; otherwise the callback from the
				// action cannot reach it.
				act.Play(name, "NecessaryActComplete", isFastForward);
			}
		}
	}

	public void NecessaryActComplete(){
		bool thatsAll = true;

		for (int i = 0, count = actions.Length; i < count; ++i) {
			Gameplay act = actions[i];
			if (act.GameplayStatus != Status.Complete) {
				thatsAll = false;
				break;
			}
		}
		
		if (onNecessaryActComplete(thatsAll)) {
			Complete();
		}
	}

	/// <summary>
	/// Returns whether Complete should run; the default passes the all-done result straight
	/// through.
	/// </summary>
	public virtual bool onNecessaryActComplete(bool thatsAll){
		return thatsAll;
	}
}
