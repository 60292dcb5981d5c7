// The start: the host's part only, as the engine's player would do it with one small chapter scene.
// It registers the scene list, builds the chapter's objects under an inactive root as the editor would,
// activates it, runs frames, taps the task once it is in process, and stops when the chapter completes.
using UnityEngine;
using UnityEngine.UI;
using TouchScript.Gestures;

static class Program
{
	/// <summary>
	/// A null parent leaves the object at the scene root.
	/// </summary>
	static GameObject Make(string name, Transform parent, string tag = "Untagged")
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.SetParent(parent);
		return go;
	}

	static void BuildEmpty()
	{
		// The empty scene holds only a SceneManager.
		new GameObject("SceneManager").AddComponent<SceneManager>();
	}

	static void BuildChapter()
	{
		GameObject root = new GameObject("Chapter 1");
		// The root starts inactive, so the components added below get no Awake or OnEnable until
		// every field is assigned. The root is activated at the end, which wakes them all
		// together.
		root.SetActive(false);
		Transform r = root.transform;

		GameObject cameraObject = Make("Main Camera", r, "MainCamera");
		cameraObject.transform.position = new Vector3(0, 0, -10);
		cameraObject.AddComponent<Camera>().orthographicSize = 5;
		// The managers that keep themselves across loads are root objects; the curtain prefab goes with them.
		GameObject sceneManager = Make("SceneManager", null);
		GameObject prefabs = Make("Prefabs", sceneManager.transform);
		// This holder is inactive, so the curtain under it is kept as a template and is not shown.
		prefabs.SetActive(false);
		GameObject curtain = Make("Curtain", prefabs.transform);
		Make("Screenshot Image", curtain.transform).AddComponent<Image>();
		Make("Back Image", curtain.transform).AddComponent<Image>();
		Make("Loading Text", curtain.transform).AddComponent<Text>();
		sceneManager.AddComponent<SceneManager>().frameReceiver = curtain;
		Sound sound = Make("Sound", r, "Sound").AddComponent<Sound>();
		// 4410 mono samples at 44100 Hz make a 0.1 second clip. The same clip serves the sound
		// list, the monolog's tap and the door's completion sound.
		AudioClip tapClip = AudioClip.Create("tap", 4410, 1, 44100, false);
		sound.sounds = new AudioClip[] { tapClip };
		Make("Settings", r).AddComponent<Settings>();
		Make("CutscenePlayer", r).AddComponent<CutscenePlayer>();
		Make("DataHolder", null).AddComponent<DataHolder>();
		Make("CustomCursor", r).AddComponent<CustomCursor>().textures = new Texture2D[3];

		Make("Conductor", r).AddComponent<AudioSource>().gameObject.AddComponent<Conductor>();
		Goal goal = Make("Goal", r).AddComponent<Goal>();
		GameObject pause = Make("Pause Button", r);
		PauseButton pauseButton = pause.AddComponent<PauseButton>();
		pauseButton.pauseCurtain = Make("Pause Curtain", r).AddComponent<Image>();
		pauseButton.pauseCollider = pause.AddComponent<BoxCollider2D>();
		pauseButton.goal = goal;
		pauseButton.HelpButton = Make("Help Button", r).AddComponent<Button>();
		Make("TouchHelper", r).AddComponent<SpriteRenderer>();

		GameObject monologObject = Make("Monolog", r, "Monolog");
		Monolog monolog = monologObject.AddComponent<Monolog>();
		monolog.holder = Make("Monolog Window", monologObject.transform);
		monolog.textHolder = Make("Monolog Text", monolog.holder.transform).AddComponent<Text>();
		monolog.soundTap = tapClip;

		CutsceneDesc cutscene = ScriptableObject.CreateInstance<CutsceneDesc>();
		cutscene.name = "Opening";
		// The monolog says text 1003 and one second later the next stage sends ShutUp.
		cutscene.Stages.Add(new CutsceneDesc.Stage { Tag = "Monolog", Function = "Say", TextID = 1003, Delay = 1f });
		cutscene.Stages.Add(new CutsceneDesc.Stage { Tag = "Monolog", Function = "ShutUp" });

		GameObject door = Make("Door", r);
		door.AddComponent<SpriteRenderer>();
		door.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
		door.AddComponent<TapGesture>();
		Tap tap = door.AddComponent<Tap>();
		tap.completeSound = tapClip;

		SceneController controller = Make("SceneController", r).AddComponent<SceneController>();
		// The acts are listed in order: the cutscene first, then the door's tap task.
		controller.acts = new UnityEngine.Object[] { cutscene, door };
		controller.nextLevelName = "Chapter 2";

		root.SetActive(true);
	}

	static void Main()
	{
		Player.Reset();
		Player.AddScene("empty", BuildEmpty);
		Player.AddScene("Chapter 1", BuildChapter);
		// Chapter 2 builds nothing. It is the next level the chapter names, and once it is the
		// loaded level the frame loop below stops.
		Player.AddScene("Chapter 2", () => { });
		Player.Load("Chapter 1");

		// The door is looked up once after loading. The loop runs at most 600 frames, or until
		// another level is loaded.
		Tap door = GameObject.Find("Door").GetComponent<Tap>();
		for (int frame = 0; frame < 600 && Application.loadedLevelName == "Chapter 1"; frame++)
		{
			// A tap happens only while the task is in process and no press is held. It presses and
			// releases at the door's position before the frame runs.
			if (door != null && door.GameplayStatus == Gameplay.Status.InProcess && !Player.PointerPressed)
			{
				Player.PressAt(door.transform.position);
				Player.Release();
			}
			Player.Frame();
		}
	}
}
