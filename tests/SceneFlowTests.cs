/*
 * Xunit tests that drive a simulated Unity player through the game's scene flow: the menu, chapter
 * loading under a curtain, acts run by directors and forks, pause, help, the goal panel, camera
 * fitting, scene scrolling, the logo-intro-epilogue chain, the slideshow and sign-in. Chapter
 * registers the scene table and loads one scene. Its "Chapter" loader builds the HUD, calls make
 * for the acts and stores the HUD and controller in the static fields h and c, so those fields
 * mean something only after that scene has loaded. Tests then advance time with Player.Frame,
 * Frames and Seconds and assert on the resulting state, saved progress and logs.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms;
using TouchScript.Gestures.Simple;
using GAF.Core;
using GooglePlayGames;
using Xunit;
using Object = UnityEngine.Object;
using S = Gameplay.Status;
using C = CustomCursor.CursorState;

public class SceneFlowTests
{
	/// <summary>
	/// HUD of the chapter most recently loaded; it is replaced each time the "Chapter" scene loader
	/// runs.
	/// </summary>
	static Hud h;
	/// <summary>
	/// Controller built by that same loader, with its skipCount taken from Chapter's skip argument.
	/// </summary>
	static SceneController c;

	// Scenes: 0 the menu, 1 "empty", 2 "Next", 3 a chapter playing make's acts, fillers to 20; loads one.
	static void Chapter(Func<Hud, Object[]> make, int skip = 0, string load = "Chapter")
	{
		// Reset comes before any scene is registered, so tests that call Chapter twice rebuild the
		// whole scene table on a reset host.
		Host.Reset();
		Player.AddScene("MainMenu-2", Menu);
		Player.AddScene("empty", () => Host.Add<SceneManager>("SceneManager"));
		Player.AddScene("Next", () => Host.Make("Next"));
		// make runs inside the loader after the HUD exists, so the acts it creates can be parented
		// under h.Root. skipCount is assigned before the root is activated, so the controller
		// already holds it when its components wake.
		Player.AddScene("Chapter", () => { h = Host.Chapter(); c = Host.Controller(h, "MainMenu-2", make(h)); c.skipCount = skip; h.Root.gameObject.SetActive(true); });
		// Fillers S4 to S20 take indices 4 through 20, 21 scenes in all; the free-version case
		// expects index 20, the last of them, to be loaded.
		for (int i = 4; i < 21; i++) Player.AddScene("S" + i, () => { });
		Player.Load(load);
	}

	static Transform Root(string n)
	{
		GameObject r = Host.Make(n);
		// Kept inactive so the caller can wire fields and add components before anything on the
		// root starts.
		r.SetActive(false);
		// A camera at z -10 tagged MainCamera faces the z=0 plane where the tap colliders sit.
		Host.Add<Camera>("Main Camera", r.transform, "MainCamera").transform.position = new Vector3(0, 0, -10);
		return r.transform;
	}

	// The menu: a root SceneManager holding the curtain template, and a MainMenu.
	static void Menu()
	{
		Host.Loader();
		Transform r = Root("Menu");
		MainMenu m = Host.Add<MainMenu>("MainMenu", r);
		// Reflection over MainMenu's public fields: each field typed GameObject or a Component
		// subclass gets its own inactive child of the menu root.
		foreach (var f in typeof(MainMenu).GetFields())
			if (f.FieldType == typeof(GameObject) || f.FieldType.IsSubclassOf(typeof(Component)))
			{
				GameObject g = Host.Make(f.Name, r);
				g.SetActive(false);
				// GameObject fields receive the child itself; component fields receive a new
				// component of the field's exact type added to it.
				f.SetValue(m, f.FieldType == typeof(GameObject) ? g : (object)g.AddComponent(f.FieldType));
			}
		m.languageImages = new Sprite[1];
		r.gameObject.SetActive(true);
	}

	/// <summary>
	/// The Tap act is named "T" plus its x, so T(x, -2) is "T-2"; the analytics assertions later
	/// refer to acts by these names.
	/// </summary>
	static Tap T(Hud x, float at)
	{
		Tap t = Host.Add<Tap>("T" + at, x.Root);
		t.transform.position = V(at, 0);
		// Hit taps at the object's position, and this collider is what lets that tap reach the
		// act.
		t.gameObject.AddComponent<BoxCollider2D>();
		return t;
	}

	static Vector3 V(float x, float y) => new Vector3(x, y, 0);
	static void Hit(Component g) => Host.Tap(g.transform.position);
	static float A(Graphic g) => g.color.a;
	static Sprite P(string n) => new Sprite { name = n };
	/// <summary>
	/// Statuses go into an array so several acts compare in one Assert.Equal.
	/// </summary>
	static S[] St(params Gameplay[] g) => g.Select(x => x.GameplayStatus).ToArray();
	/// <summary>
	/// Looked up by name on each call; GameObject.Find returns null once no active object carries
	/// that name.
	/// </summary>
	static GameObject Curtain() => GameObject.Find("Curtain Loading");
	/// <summary>
	/// 4410 samples at 44100 Hz make a mono clip a tenth of a second long.
	/// </summary>
	static AudioClip Clip(string n) => AudioClip.Create(n, 4410, 1, 44100, false);
	static void Is(string scene) => Assert.Equal(scene, Application.loadedLevelName);

	[Fact]
	public void ContinueLoadsTheChapterUnderTheCurtainThroughEmpty()
	{
		Tap[] t = null;
		Chapter(x => t = new[] { T(x, -2), T(x, 2) }, 0, "MainMenu-2");
		Player.Frame();
		// Saved progress of scene 3, act 1 is what Continue resumes.
		Game.SetCurrentScene(3);
		Game.SetCurrentAct(1);
		Object.FindObjectOfType<MainMenu>().OnButtonContinueClick();
		GameObject k = Curtain();
		Graphic[] g = k.GetComponentsInChildren<Graphic>();
		Action<float> all = a => Assert.Equal(new[] { a, a, a }, g.Select(A));
		// All three curtain graphics are fully opaque straight after the click, before any frame
		// has loaded the chapter.
		all(1);
		Player.Frame();
		Is("Chapter");
		// Act 0 counts as done from the save, so the first tap is Complete and the second already
		// InProcess.
		Assert.Equal(new[] { S.Complete, S.InProcess }, St(t));
		Player.Seconds(0.3f);
		all(0);
		Hit(t[1]);
		// Finishing the last act reuses the same curtain object and makes it opaque again.
		Assert.True(k == Curtain());
		all(1);
		Player.Frame();
		Is("MainMenu-2");
		// The menu is loaded while the curtain still exists; one frame later it is gone, which
		// Unity's overloaded == reports as null for a destroyed object.
		Assert.True(k != null);
		Player.Frame();
		Assert.True(k == null);
	}

	[Fact]
	public void ChapterSavesProgressPlaysActsAndCompletes()
	{
		Tap[] t = null;
		// The act set here is overwritten: the assertion below expects act 0, with scene 3
		// recorded as both current and opened.
		Chapter(x => { Game.SetCurrentAct(5); return t = new[] { T(x, -2), T(x, 2) }; });
		Assert.Equal((3, 3, 0, S.NotStart), (Game.GetCurrentScene(), Game.GetOpenedScene(), Game.GetCurrentAct(), t[1].GameplayStatus));
		Hit(t[0]);
		// Completing the first act saves act 1, starts the second and enables gameplay on the
		// pause button.
		Assert.Equal((1, S.InProcess, true), (Game.GetCurrentAct(), t[1].GameplayStatus, h.PauseButton.IsEnabledGameplay));
		Hit(t[1]);
		// After the last act the saved act is 2 and gameplay is disabled; the next frame returns
		// to the controller's next scene, "MainMenu-2".
		Assert.Equal((2, false), (Game.GetCurrentAct(), h.PauseButton.IsEnabledGameplay));
		Player.Frame();
		Is("MainMenu-2");

		// free version, next chapter ad-blocked, all acts skipped
		Chapter(x =>
		{
			DataHolder.isFreeVersion = true;
			DataHolder.adBlocksActiveList.Add("Button Scene 4");
			// With skip 1 and a single act, every act is skipped, so this tap never starts.
			return t = new[] { T(x, 0) };
		}, 1);
		// The assertion expects the chapters-window flag to be set and scene 20, the last filler,
		// to be loaded.
		Assert.Equal((true, 20, S.NotStart), (DataHolder.isCaseTheChaptersWindowToOpen, Application.loadedLevel, t[0].GameplayStatus));
	}

	[Fact]
	public void DirectorsInDirectorsPlayRepeatAndFork()
	{
		foreach (bool repeat in new[] { false, true })
		{
			Tap[] t = null;
			ForkGameDirector f = null;
			Chapter(x =>
			{
				t = new[] { T(x, -4), T(x, -2), T(x, 0), T(x, 2), T(x, 4) };
				GameDirector d = Host.Add<GameDirector>("Inner", x.Root);
				// The inner director lists t0 then t1 but starts at index 1, so t1 is the act the
				// first Hit completes.
				d.acts = new Object[] { t[0], t[1] };
				d.isRepeated = repeat;
				d.startIndex = 1;
				f = Host.Add<ForkGameDirector>("Fork", x.Root);
				f.ways = new Object[] { t[2], t[3] };
				// The fork plays only ways[1], which is t3.
				f.nextActWay = 1;
				return new Object[] { d, f, t[4] };
			});
			Hit(t[1]);
			if (repeat)
			{
				// With isRepeated the director replays from startIndex: t1 runs again, t0 never
				// starts and the fork is not reached.
				Assert.Equal(new[] { S.NotStart, S.InProcess, S.NotStart }, St(t[0], t[1], f));
				continue;
			}
			// Without repeat the director completes, the fork starts t3 alone and t4 waits.
			Assert.Equal(new[] { S.NotStart, S.InProcess, S.NotStart }, St(t[2], t[3], t[4]));
			Hit(t[3]);
			Assert.Equal(new[] { S.Complete, S.InProcess }, St(f, t[4]));
		}
	}

	[Fact]
	public void PauseStopsAndResumeRestores()
	{
		Chapter(x => new Object[] { T(x, 0) });
		PauseButton p = h.PauseButton;
		// A snapshot of every value that pausing is expected to change, boxed so two snapshots
		// compare with Assert.Equal.
		Func<object> state = () => (p.pauseCurtain.enabled, Time.timeScale, h.Conductor.Volume, p.IsEnabledGameplay, h.Goal.IsBlock(), p.HelpButton.interactable, CustomCursor.GetState());
		p.SetFullscreenGameplay(true);
		CustomCursor.SetState(C.Uninteractive);
		// The baseline is taken in fullscreen with an uninteractive cursor, so resuming must
		// restore values that are not the defaults.
		object before = state();
		p.OnClicked();
		// Paused means curtain on, time stopped, conductor volume at a third, gameplay off, goal
		// blocked, help off and cursor usual.
		Assert.Equal((true, 0f, 1 / 3f, false, true, false, C.Usual), state());
		p.OnClicked();
		// A second click returns every value, the cursor state included, to the baseline.
		Assert.Equal(before, state());

		p.SetEnabledGameplay(false);
		// Disabling gameplay turns on the pause collider and leaves the cursor uninteractive.
		Assert.Equal((true, C.Uninteractive), (p.pauseCollider.enabled, CustomCursor.GetState()));
		p.SetEnabledGameplay(true);
		Assert.Equal((false, C.Usual, false, true), (p.pauseCollider.enabled, CustomCursor.GetState(), h.Goal.IsBlock(), p.HelpButton.interactable));
	}

	[Fact]
	public void HelpShowsAFadingHelperOverGameplay()
	{
		Tap[] t = null;
		Chapter(x =>
		{
			t = new[] { T(x, -2), T(x, 2) };
			BoxCollider2D k = t[0].GetComponent<BoxCollider2D>();
			// The helper is expected to copy this collider: scale (2, 3, 1) from its size and
			// local position (0.5, -1) from its offset.
			k.size = new Vector2(2, 3);
			k.offset = new Vector2(0.5f, -1);
			return t;
		});
		Assert.True(h.PauseButton.HelpButton.interactable);
		HelpButton b = h.PauseButton.HelpButton.gameObject.AddComponent<HelpButton>();
		Player.Frame();
		b.OnClicked();
		Player.Frames(12);
		b.OnClicked();
		// Only t[0], the act in process, holds a helper, and only one, even after two clicks 12
		// frames apart.
		Assert.Equal(new[] { 1, 0 }, t.Select(x => x.transform.childCount));
		Transform helper = t[0].transform.GetChild(0);
		Assert.Equal(new Vector3(2, 3, 1), helper.localScale);
		Assert.Equal(V(0.5f, -1), helper.localPosition);
		// Alpha is about 0.4, compared to one decimal place; 0.6 s later the helper is gone.
		Assert.Equal(0.4f, helper.GetComponent<Renderer>().material.color.a, 1);
		Player.Seconds(0.6f);
		Assert.Equal(0, t[0].transform.childCount);
		h.PauseButton.SetEnabledGameplay(false);
		b.OnClicked();
		h.PauseButton.SetEnabledGameplay(true);
		// Neither a click with gameplay disabled nor one with isCanHelp false creates a helper.
		c.isCanHelp = false;
		b.OnClicked();
		Player.Frame();
		Assert.Equal(0, t[0].transform.childCount);
	}

	[Fact]
	public void GoalOpensByClickAndSwipeUnlessBlocked()
	{
		Tap piece = null, encore = null;
		Chapter(x =>
		{
			PuzzlesGameplay p = Host.Add<PuzzlesGameplay>("Puzzle", x.Root);
			p.holder = Host.Make("Holder", p.transform);
			p.actions = new Gameplay[] { piece = T(x, -2) };
			p.encore = encore = T(x, 2);
			return new Object[] { p, T(x, 0) };
		});
		Goal g = h.Goal;
		// down is the goal's lowered position in local space; up and low are the world points the
		// drags run between.
		Vector3 down = g.positionDown = V(0, -3), up = V(1, 3), low = V(1, -3);
		// Lets 0.4 s of movement pass before checking where the goal stands.
		Action<Vector3> at = v => { Player.Seconds(0.4f); Assert.Equal(v, g.transform.localPosition); };
		Assert.Equal((true, false), (g.IsBlock(), h.PauseButton.HelpButton.interactable));
		// While the puzzle act runs the goal is blocked, so this click leaves it at zero.
		g.Click();
		at(Vector3.zero);
		Player.Seconds(0.7f);
		Hit(piece);
		Hit(encore);
		// Completing the action and the encore finishes the puzzle, which unblocks the goal and
		// enables help.
		Assert.Equal((false, true), (g.IsBlock(), h.PauseButton.HelpButton.interactable));

		GoalPan pan = Host.Add<SimplePanGesture>("Goal Pan", h.Root).gameObject.AddComponent<GoalPan>();
		pan.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(8, 8);
		pan.goal = g;
		// a swipe longer than the goal's move clicks it once
		Host.Drag(up, low, 40);
		at(down);
		// Dragging back up while pan.isDown is still set leaves the goal down; once the flag is
		// cleared, the same drag raises it to zero.
		Host.Drag(low, up);
		at(down);
		pan.isDown = false;
		Host.Drag(low, up);
		at(Vector3.zero);
		g.SetBlock(true);
		g.Click();
		at(Vector3.zero);
		g.SetBlock(false);
		// Two clicks in a row while unblocked end with the goal down, not back at zero.
		g.Click();
		g.Click();
		at(down);
	}

	[Fact]
	public void GameCameraFitsTheScreen()
	{
		Host.Reset();
		Transform r = Root("Chapter");
		Camera cam = r.GetComponentInChildren<Camera>(true);
		GameCamera gc = cam.gameObject.AddComponent<GameCamera>();
		GameObject[] o = new[] { "Pause", "Help", "Select", "Border" }.Select(n => Host.Make(n, r)).ToArray();
		foreach (GameObject g in o) g.AddComponent<RectTransform>();
		gc.buttonPause = o[0];
		gc.buttonHelp = o[1];
		gc.buttonSelect = o[2];
		gc.borderSide = o[3];
		int changes = 0;
		gc.SizeChanged += () => changes++;
		r.gameObject.SetActive(true);
		// Three screens: 4:3, 16:10 and a portrait 3:4.
		int[] width = { 1024, 1280, 600 }, height = { 768, 800, 800 };
		float[] size = { 7.625f, 6.75f, 10.167f };
		for (int i = 0; i < 3; i++)
		{
			Player.SetScreen(width[i], height[i]);
			Player.Frames(3);
			bool wide = i == 1;
			Assert.Equal(size[i], cam.orthographicSize, 3);
			// At every size the camera's top edge stays at y 5; for 1024x768, a size of 7.625 puts
			// the camera at y -2.625.
			Assert.Equal(5, cam.transform.position.y + cam.orthographicSize, 3);
			// The side border shows only on the 16:10 screen, and SizeChanged fires once per
			// screen change, the first included.
			Assert.Equal((wide, i + 1), (o[3].activeSelf, changes));
			Assert.Equal(wide ? "(41.5, -39.5) (41.0, -135.0) (41.5, -39.5)" : "(38.0, -563.5) (135.0, -563.5) (38.0, -563.5)",
				string.Join(" ", o.Take(3).Select(g => g.GetComponent<RectTransform>().anchoredPosition)));
		}
	}

	[Fact]
	public void SceneScrollPansInsideBounds()
	{
		GameScene g = null;
		Chapter(x =>
		{
			// A 12x10 camera view over a 20x12 background leaves (20-12)/2 = 4 units of travel
			// sideways and (12-10)/2 = 1 vertically.
			x.Camera.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(12, 10);
			g = Host.Add<GameScene>("Game Scene", x.Root);
			SceneScroll s = g.sceneScroll = Host.Add<SceneScroll>("Background", g.transform);
			s.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(20, 12);
			s.gameObject.AddComponent<SimplePanGesture>();
			s.isEnabled = true;
			return new Object[] { T(x, 0) };
		});
		Host.Drag(V(0, 1), V(2, 1), 4);
		Assert.Equal(1.5f, g.transform.position.x, 3);
		Host.Drag(V(0, 1), V(6, 3));
		// A further (6, 2) drag would pass those bounds, so the scene stops at (4, 1).
		Assert.Equal(V(4, 1), g.transform.position);
		g.SetPosition(V(-8, -5));
		// SetPosition is clamped the same way: (-8, -5) becomes (-4, -1).
		Assert.Equal(V(-4, -1), g.transform.position);
		g.sceneScroll = null;
		// Without a sceneScroll there are no bounds, and the position is taken as given.
		g.SetPosition(V(-8, -5));
		Assert.Equal(V(-8, -5), g.transform.position);
	}

	[Fact]
	public void ShortScenesLoadShowAndPlay()
	{
		LogoScene logo = null;
		Intro it = null;
		EpilogueController ep = null;
		// Only the menu is loaded here, so make is never called and may be null.
		Chapter(null, 0, "MainMenu-2");
		Player.AddScene("Loader", () => Host.Add<LoadScene>("Loader").SceneName = "Logo");
		Player.AddScene("Logo", () =>
		{
			Transform r = Root("Logo");
			logo = r.GetChild(0).gameObject.AddComponent<LogoScene>();
			logo.colors = new[] { Color.red, Color.green };
			logo.movieClip = Host.Add<GAFMovieClip>("Clip", r);
			logo.movieClip.currentSequence = new GAFSequence("Logo", 1, 5);
			logo.audioPlayer = Host.Add<AudioSource>("Jingle", r);
			logo.audioPlayer.clip = Clip("jingle");
			logo.sceneName = "Intro";
			r.gameObject.SetActive(true);
		});
		Player.AddScene("Intro", () =>
		{
			Transform r = Root("Intro");
			it = Host.Add<Intro>("Intro", r);
			it.gameObject.AddComponent<SpriteRenderer>();
			it.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(4, 4);
			it.IntroTextScript = Host.Add<Intro_Text>("Text", r);
			it.IntroTextScript.style = new GUIStyle();
			it.Intro_Text_En = new[] { "Hello", "Bye" };
			it.Intro_Img = new[] { P("a"), P("b") };
			it.nextScene = "Epilogue";
			r.gameObject.SetActive(true);
		});
		Player.AddScene("Epilogue", () =>
		{
			Transform r = Root("Epilogue");
			ep = Host.Add<EpilogueController>("Epilogue", r);
			ep.music = Clip("theme");
			ep.soundButton = Clip("click");
			r.gameObject.SetActive(true);
		});
		Game.SetVolumeMusic(0.4f);
		Player.Frame();
		SceneManager.instance.LoadScene("Loader");
		// Two frames reach the Loader scene, which forwards to Logo on the next frame.
		Player.Frames(2);
		Is("Loader");
		Player.Frame();
		Is("Logo");

		Player.Frame();
		Assert.Contains(logo.GetComponent<Camera>().backgroundColor, logo.colors);
		Player.Seconds(0.9f);
		Assert.False(logo.movieClip.isPlaying());
		Player.Seconds(0.2f);
		Assert.Contains("jingle", AudioSource.Played);
		Player.Frames(5);
		// The clip stops with frame 4 as its current frame.
		Assert.Equal((false, 4u), (logo.movieClip.isPlaying(), logo.movieClip.getCurrentFrameNumber()));
		Player.Seconds(0.8f);
		Is("Logo");
		// Gives Logo up to nine more frames to move on to Intro.
		for (int i = 0; i < 9 && Application.loadedLevelName == "Logo"; i++) Player.Frame();
		Is("Intro");

		SpriteRenderer sr = it.GetComponent<SpriteRenderer>();
		Player.Frames(13);
		// Thirteen frames into Intro the first line is partly typed: the untyped rest is wrapped
		// in a fully transparent color.
		Assert.Equal("He<color=#00000000>llo</color>", GUI.Labels.Last());
		Assert.Equal(0.1f, sr.color.a, 2);
		Hit(it);
		// A tap completes the line at once and makes the picture fully opaque; a second tap moves
		// to the next picture.
		Assert.Equal(("Hello", 1f), (GUI.Labels.Last(), sr.color.a));
		Hit(it);
		Assert.Equal("b", sr.sprite.name);
		Player.Seconds(1f);
		// The picture holds about half alpha from 1 s to 8.3 s; 1.1 s later the Epilogue scene is
		// loaded.
		Assert.Equal(0.5f, sr.color.a, 1);
		Player.Seconds(7.3f);
		Assert.Equal(0.5f, sr.color.a, 1);
		Player.Seconds(1.1f);
		Is("Epilogue");

		// The second AudioSource on the epilogue plays its music at the 0.4 music volume set
		// before the scenes loaded.
		AudioSource music = ep.GetComponents<AudioSource>()[1];
		Assert.Equal((true, 0.4f), (music.isPlaying, music.volume));
		ep.OnButtonFullVersion();
		ep.OnButtonWebSite();
		Assert.Equal((2, true), (Player.OpenedUrls.Count, Player.QuitCalled));
		// Skip(1) drops the logo jingle; each button press plays the click clip.
		Assert.Equal(new[] { "theme", "click", "click" }, AudioSource.Played.Skip(1));
		ep.OnButtonMainMenu();
		Is("MainMenu-2");
		Host.Add<SkipScene>("Skip").LoadScene("Next");
		// Skipping to Next shows the curtain without its image.
		Assert.False(Curtain().GetComponentInChildren<Image>().enabled);
		Is("Next");
	}

	[Fact]
	public void SlideShowSlidesPicturesForever()
	{
		Host.Reset();
		Transform r = Root("Slides");
		SlideShow s = Host.Add<SlideShow>("SlideShow", r);
		Image[] im = { s.imageA = Host.Add<Image>("A", s.transform), s.imageB = Host.Add<Image>("B", s.transform) };
		s.pictures = new[] { P("p0"), P("p1"), P("p2") };
		s.positionStart = V(10, 0);
		s.positionAfter = V(-10, 0);
		s.timeShow = 1;
		s.timeDelay = 1.5f;
		r.gameObject.SetActive(true);
		// The first check is at 2 s, then every 2.5 s, which is timeShow plus timeDelay.
		Player.Seconds(2f);
		for (int i = 0; i < 5; i++, Player.Seconds(2.5f))
		{
			// The images alternate on each slide while the pictures cycle in threes, so slide 3
			// puts p0 back on image B.
			Image cur = im[i % 2], prev = im[1 - i % 2];
			Assert.Same(s.pictures[i % 3], cur.sprite);
			Assert.Equal(Vector3.zero, cur.transform.localPosition);
			// The image shown before has left for positionAfter, except on the first slide, where
			// the idle image still sits at positionStart.
			Assert.Equal(i == 0 ? s.positionStart : s.positionAfter, prev.transform.localPosition);
		}
	}

	/// <summary>
	/// A fixed description whose id, title and text make the logged line "a1 First Do it".
	/// </summary>
	class Ach : IAchievementDescription
	{
		public string id => "a1";
		public string title => "First";
		public string unachievedDescription => "Do it";
	}

	[Fact]
	public void SceneManagerStartSignsIn()
	{
		Chapter(null, 0, "MainMenu-2");
		// With no network, sign-in is expected to log a failure and no user id.
		Player.InternetReachability = NetworkReachability.NotReachable;
		Player.Frame();
		Assert.Contains("Authentication failed", Player.Log);
		Assert.DoesNotContain(Player.Log, l => l.Contains("User ID"));
		Chapter(null, 0, "MainMenu-2");
		// Added before the menu's first frame, so the description list logged on success includes
		// it.
		PlayGamesPlatform.Descriptions.Add(new Ach());
		Player.Frame();
		Assert.Contains(Player.Log, l => l.Contains("User ID: local"));
		Assert.Contains("Achievement Descriptions:\n\ta1 First Do it\n", Player.Log);
	}

	[Fact]
	public void GameDirectorSkipsActsInALoop()
	{
		Tap[] t = null;
		GameDirector d = null;
		Chapter(x =>
		{
			t = new[] { T(x, -4), T(x, -2), T(x, 0), T(x, 2) };
			d = Host.Add<GameDirector>("Inner", x.Root);
			d.acts = new Object[] { t[2], t[3] };
			return new Object[] { t[0], d, t[1] };
		}, 2);
		// Skip 2 covers t0 and the inner director; the director's own acts t2 and t3 are
		// fast-forwarded with it, while t1 plays normally.
		Assert.Equal(new[] { true, true, true, true, false }, new Gameplay[] { t[0], d, t[2], t[3], t[1] }.Select(x => x.isFastForward));
		// The analytics events name t0 "T-4", t2 "T0" and t3 "T2"; t1 ("T-2") is still in process
		// and has logged nothing.
		Assert.Equal(S.InProcess, t[1].GameplayStatus);
		// finish order: in fast-forward a completing act plays the next from inside its Play
		Assert.Equal(new[] { "T-4", "Inner", "T2", "T0" }, Analytics.Events.Where(e => e.Key == "gameplay").Select(e => (string)e.Value["name"]));

		// a director that skips all its own acts outside fast-forward still completes
		Chapter(x =>
		{
			t = new[] { T(x, -2), T(x, 0), T(x, 2) };
			d = Host.Add<GameDirector>("Inner", x.Root);
			d.acts = new Object[] { t[0], t[1] };
			// This skipCount equals the director's act count.
			d.skipCount = 2;
			return new Object[] { d, t[2] };
		});
		Assert.Equal(new[] { S.Complete, S.InProcess }, St(d, t[2]));
	}

	[Fact]
	public void SceneControllerSavesActsAndHidesCurtainAtSkipCount()
	{
		Tap[] t = null;
		Chapter(x => t = new[] { T(x, -2), T(x, 0), T(x, 2) }, 1, "MainMenu-2");
		Player.Frame();
		SceneManager.instance.LoadScene(2);
		Graphic back = Curtain().GetComponentsInChildren<Graphic>()[1];
		Player.Frame();
		// One frame after loading, the skipped act is already saved as act 1.
		Assert.Equal(1, Game.GetCurrentAct());
		Player.Seconds(0.3f);
		// 0.3 s in, the curtain's second graphic is fully transparent.
		Assert.Equal(0, A(back));
		// After the loading screen is requested mid-chapter, the assertion expects the next
		// completed act to bring that graphic back to full alpha within 0.3 s.
		SceneManager.instance.SetLoadingScreen();
		Hit(t[1]);
		Assert.Equal(2, Game.GetCurrentAct());
		Player.Seconds(0.3f);
		Assert.Equal(1, A(back));
		Hit(t[2]);
		Assert.Equal(3, Game.GetCurrentAct());
	}
}
