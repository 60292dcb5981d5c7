/*
 * Holds shared materials, a help color and the cutscene tap mode, reachable through the static
 * instance.
 */
using UnityEngine;

public class Settings : MonoBehaviour {
	public static Settings instance;

	// some shared materials:
	new public Material materialDefault;
	new public Material materialColoring;
	public Color colorHelp;

	// cutscene tap mode:
	public enum CutsceneTapMode{None, BubbleTap, ScreenTap, ButtonTap};

	public CutsceneTapMode cutsceneMode = CutsceneTapMode.BubbleTap;
	CutsceneTapMode cutsceneModePrev;
	
	protected void Awake()
    {
        // The most recent Awake wins, and OnDestroy clears the reference.
        instance = this;
    }

	void OnDestroy()
	{
		instance = null;
	}
}
