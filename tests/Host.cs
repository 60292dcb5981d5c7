// The host's part for the tests: builds scene objects as the editor would and feeds the pointer.
using System;
using UnityEngine;
using UnityEngine.UI;

public class Hud
{
	public Transform Root;
	public Camera Camera;
	public SceneManager SceneManager;
	public Sound Sound;
	public AudioClip Clip;
	public CutscenePlayer CutscenePlayer;
	public Conductor Conductor;
	public Goal Goal;
	public PauseButton PauseButton;
	public Monolog Monolog;
	public GameObject Prefabs;
}

public static class Host
{
	// A clean engine, and the scripts' statics that outlive a scene put back as a fresh start leaves them.
	public static void Reset()
	{
		Player.Reset();
		DataHolder.isFreeVersion = false;
		DataHolder.isCaseTheChaptersWindowToOpen = false;
		DataHolder.adBlocksActiveList.Clear();
		Time.timeScale = 1f;
		CustomCursor.SetState(CustomCursor.CursorState.Usual);
	}

	public static GameObject Make(string name, Transform parent = null, string tag = "Untagged")
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		if (parent != null) go.transform.SetParent(parent);
		return go;
	}

	public static T Add<T>(string name, Transform parent = null, string tag = "Untagged") where T : Component
	{
		return Make(name, parent, tag).AddComponent<T>();
	}

	// An inactive root: what is built under it wakes when Hud.Root is activated.
	public static Hud Chapter(string name = "Chapter")
	{
		Hud h = new Hud();
		GameObject root = Make(name);
		root.SetActive(false);
		Transform r = root.transform;
		h.Root = r;
		h.Camera = Add<Camera>("Main Camera", r, "MainCamera");
		h.Camera.transform.position = new Vector3(0, 0, -10);
		h.Camera.orthographicSize = 5;
		// The managers that keep themselves across loads are root objects.
		h.SceneManager = Loader();
		h.Prefabs = h.SceneManager.transform.GetChild(0).gameObject;
		h.Clip = AudioClip.Create("tap", 4410, 1, 44100, false);
		h.Sound = Add<Sound>("Sound", r, "Sound");
		h.Sound.sounds = new AudioClip[] { h.Clip };
		Add<Settings>("Settings", r);
		h.CutscenePlayer = Add<CutscenePlayer>("CutscenePlayer", r);
		Add<DataHolder>("DataHolder");
		Add<CustomCursor>("CustomCursor", r).textures = new Texture2D[3];
		h.Conductor = Add<AudioSource>("Conductor", r).gameObject.AddComponent<Conductor>();
		h.Goal = Add<Goal>("Goal", r);
		h.PauseButton = Add<PauseButton>("Pause Button", r);
		h.PauseButton.pauseCurtain = Add<Image>("Pause Curtain", r);
		h.PauseButton.pauseCollider = h.PauseButton.gameObject.AddComponent<BoxCollider2D>();
		h.PauseButton.goal = h.Goal;
		h.PauseButton.HelpButton = Add<Button>("Help Button", r);
		Add<SpriteRenderer>("TouchHelper", r);
		Add<ArrowAnimator>("ArrowAnimator", r).arrow = Make("Arrow", r);
		h.Monolog = Add<Monolog>("Monolog", r, "Monolog");
		h.Monolog.holder = Make("Monolog Window", h.Monolog.transform);
		h.Monolog.textHolder = Add<Text>("Monolog Text", h.Monolog.holder.transform);
		h.Monolog.soundTap = h.Clip;
		return h;
	}

	// The root SceneManager with the curtain prefab it makes the loading screen from, kept under an inactive "Prefabs".
	public static SceneManager Loader()
	{
		SceneManager s = Add<SceneManager>("SceneManager");
		GameObject prefabs = Make("Prefabs", s.transform);
		prefabs.SetActive(false);
		GameObject curtain = s.frameReceiver = Make("Curtain", prefabs.transform);
		Add<Image>("Screenshot Image", curtain.transform);
		Add<Image>("Back Image", curtain.transform);
		Add<Text>("Loading Text", curtain.transform);
		return s;
	}

	// The "SceneController" playing the given acts; add it last, since it plays them when it wakes.
	public static SceneController Controller(Hud h, string nextLevelName, params UnityEngine.Object[] acts)
	{
		SceneController c = Add<SceneController>("SceneController", h.Root);
		c.acts = acts;
		c.nextLevelName = nextLevelName;
		return c;
	}

	public static CutsceneDesc Cutscene(string name, params CutsceneDesc.Stage[] stages)
	{
		CutsceneDesc desc = ScriptableObject.CreateInstance<CutsceneDesc>();
		desc.name = name;
		desc.Stages.AddRange(stages);
		return desc;
	}

	// A press and release in place over a world point.
	public static void Tap(Vector3 world)
	{
		Player.PressAt(world);
		Player.Release();
	}

	// A press at one world point, a drag in steps to another, and a release there.
	public static void Drag(Vector3 from, Vector3 to, int steps = 10)
	{
		Player.PressAt(from);
		for (int i = 1; i <= steps; i++) Player.MoveTo(Vector3.Lerp(from, to, (float)i / steps));
		Player.Release();
	}
}
