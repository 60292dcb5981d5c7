/*
 * Xunit tests for cutscene playback and the story objects its stages call by tag: the monolog,
 * character bubbles, sound, dialogs, moving backgrounds, the glowing jar, gameplay timing and task
 * fades. Build resets the host and makes a chapter HUD; components are added between Build and Go,
 * which activates the root so they wake together. St packs one stage, naming the tagged object and
 * function plus a text id, delay, notify flag, string and vector. Play runs a cutscene on
 * CutscenePlayer.Instance, passing ff as its fast-forward flag. Results are read from the player
 * log, AudioSource.Played and Analytics.Events.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using TouchScript.Gestures.Simple;
using GooglePlayGames;
using Xunit;
using S = CutsceneDesc.Stage;
using CS = CustomCursor.CursorState;

public class StoryTests
{
	/// <summary>
	/// HUD from the latest Build; each Build replaces it.
	/// </summary>
	static Hud h;

	// A chapter whose Sound also holds the one-second clip "boom"; Go wakes it.
	static void Build()
	{
		Host.Reset();
		h = Host.Chapter();
		// The HUD's own clip stays first in the list.
		h.Sound.sounds = new[] { h.Clip, AudioClip.Create("boom", 44100, 1, 44100, false) };
	}

	static void Go() { h.Root.gameObject.SetActive(true); }
	/// <summary>
	/// x and y go into Vector, which the tests below use for volume, position, speed and fade
	/// values.
	/// </summary>
	static S St(string tag, string f, int id = 0, float delay = 0, bool notify = false, string str = null, float x = 0, float y = 0)
	{
		return new S { Tag = tag, Function = f, TextID = id, Delay = delay, Notify = notify, String = str, Vector = new Vector2(x, y) };
	}
	/// <summary>
	/// ff is passed as the player's second argument; true requests fast-forward.
	/// </summary>
	static void Play(bool ff, params S[] s) { CutscenePlayer.Instance.Play(Host.Cutscene("Cut", s), ff); }
	// An act that never ends, so the chapter stays.
	static CutsceneDesc Hold() { return Host.Cutscene("Hold", St("Hold", "Wait", notify: true)); }
	/// <summary>
	/// The monolog counts as shown while its holder object is active.
	/// </summary>
	static bool Shown { get { return h.Monolog.holder.activeSelf; } }
	/// <summary>
	/// Returns the most recent event with the given key; Last throws if there is none.
	/// </summary>
	static IDictionary<string, object> Ev(string name) { return Analytics.Events.Last(e => e.Key == name).Value; }
	/// <summary>
	/// Fails if any log line starts with "Exception".
	/// </summary>
	static void Clean() { Assert.DoesNotContain(Player.Log, l => l.StartsWith("Exception")); }

	[Fact]
	public void CutsceneActSaysWaitsForDelayAndClipThenShutsUpAndCallsBack()
	{
		Build();
		// Say text 1003 then wait 1 s, play boom and wait for it to end, then hide the monolog.
		CutsceneDesc cut = Host.Cutscene("Cut", St("Monolog", "Say", 1003, 1), St("Sound", "Play", notify: true, str: "boom"), St("Monolog", "ShutUp"));
		Host.Controller(h, "Next", cut, Hold());
		Go();
		Assert.Equal("Getting ready to scream!", h.Monolog.textHolder.text);
		Player.Seconds(0.9f);
		Assert.Empty(AudioSource.Played);
		Player.Seconds(0.2f);
		// boom plays once the 1 s delay has passed, between 0.9 and 1.1 s.
		Assert.Equal(new[] { "boom" }, AudioSource.Played);
		Player.Seconds(0.8f);
		Assert.True(Shown);
		Assert.Equal(0, Game.GetCurrentAct());
		Player.Seconds(0.2f);
		// Notify holds the cutscene until the clip ends: at 1.9 s the monolog is still up and act
		// 0 is unfinished; by 2.1 s it is hidden, the tap sound has played and act 1 is saved.
		Assert.False(Shown);
		Assert.Equal(new[] { "boom", "tap" }, AudioSource.Played);
		Assert.Equal(1, Game.GetCurrentAct());
		Clean();

		Build();
		// With skipCount 1 the cutscene act is skipped outright: no monolog, no sound, act 1
		// saved.
		Host.Controller(h, "Next", cut, Hold()).skipCount = 1;
		Go();
		Assert.False(Shown);
		Assert.DoesNotContain("boom", AudioSource.Played);
		Assert.Equal(1, Game.GetCurrentAct());

		// Two local players on one object run separate cutscenes side by side, each finishing
		// after its own delay, while the chapter's player keeps playing Hold and remains the
		// Instance.
		CutscenePlayerLocal a = h.Root.gameObject.AddComponent<CutscenePlayerLocal>(), b = h.Root.gameObject.AddComponent<CutscenePlayerLocal>();
		a.Play(Host.Cutscene("A", St("Monolog", "Say", 1004, 0.5f)), false);
		b.Play(Host.Cutscene("B", St("Monolog", "Say", 1003, 1)), false);
		Assert.True(a.IsPlaying && b.IsPlaying);
		Player.Seconds(0.6f);
		Assert.False(a.IsPlaying);
		Assert.True(b.IsPlaying);
		Player.Seconds(0.5f);
		Assert.False(b.IsPlaying);
		Assert.True(h.CutscenePlayer.IsPlaying);
		Assert.Same(h.CutscenePlayer, CutscenePlayer.Instance);

		// A missing clip is reported both for a Play stage's string and for a stage's Sound field.
		ActFunctions.ConvertObject(Host.Cutscene("C", St("Sound", "Play", str: "gone"), new S { Sound = "lost" }));
		Assert.Contains("Error: clip 'gone' not found", Player.Log);
		Assert.Contains("Error: clip 'lost' not found", Player.Log);
	}

	[Fact]
	public void MonologShowsLinesWithTapsAndCursorAndReportsTheirTimes()
	{
		Build();
		Go();
		// Set beforehand to show that the cursor is forced to usual while the monolog runs and
		// restored afterwards.
		CustomCursor.SetState(CS.Uninteractive);
		Play(false, St("Monolog", "Say", 9999, 0.5f), St("Monolog", "Say", 1003, 0.5f), St("Monolog", "Say", 1004, 0.5f), St("Monolog", "ShutUp"));
		Assert.False(Shown);
		Assert.Equal(CS.Usual, CustomCursor.GetState());
		Assert.Empty(AudioSource.Played);
		Player.Seconds(0.55f);
		Assert.True(Shown);
		Assert.Equal("Getting ready to scream!", h.Monolog.textHolder.text);
		Assert.Single(AudioSource.Played);
		Thread.Sleep(30);
		Player.Seconds(0.5f);
		Assert.Equal("No effect!", h.Monolog.textHolder.text);
		Assert.Equal(1003, Ev("monolog")["txtid"]);
		Assert.True((int)Ev("monolog")["time"] >= 30);
		Player.Seconds(0.5f);
		Assert.False(Shown);
		Assert.Equal(3, AudioSource.Played.Count(c => c == "tap"));
		Assert.Equal(CS.Uninteractive, CustomCursor.GetState());
		Assert.Equal(1004, Ev("monolog")["txtid"]);
		Clean();
	}

	static void Bubble(Character c)
	{
		// The bubble sits one unit nearer the camera and has a collider so a tap on it registers,
		// plus a Text for the line.
		c.bubble = Host.Make("Bubble", c.transform);
		c.bubble.transform.localPosition = new Vector3(0, 0, -1);
		c.bubble.AddComponent<BoxCollider2D>();
		c.bubbleText = Host.Add<Text>("Line", c.bubble.transform);
	}

	[Fact]
	public void CharactersSayInBubblesAnimateMoveAndPrint()
	{
		Build();
		MadlenCharacter m = Host.Add<MadlenCharacter>("Madlen", h.Root, "Madlen");
		Animator anim = Host.Add<Animator>("Body", m.transform);
		Bubble(m);
		TextCutscene t = Host.Add<TextCutscene>("Text", h.Root, "Text");
		t.transform.position = new Vector3(3, 0);
		Bubble(t);
		GameScene g = Host.Add<GameScene>("Game Scene", h.Root, "Scene");
		// A 10x10 camera view inside a 30x10 scroll allows x offsets up to (30-10)/2 = 10 and no
		// vertical offset.
		h.Camera.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(10, 10);
		SceneScroll s = g.sceneScroll = Host.Add<SceneScroll>("Scroll", h.Root);
		s.isEnabled = true;
		s.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(30, 10);
		s.gameObject.AddComponent<SimplePanGesture>();
		Go();
		// Madlen's Say is notified, so every later stage waits for the bubble tap.
		Play(false, St("Madlen", "Say", 1003, notify: true), St("Madlen", "Anim", str: "Jump"), St("Madlen", "SetPosition", x: 2, y: 1),
			St("Scene", "SetPosition", x: 4, y: 3), St("Text", "Print", 1004, 0.5f), St("Text", "Clear"));
		Assert.Equal("Getting ready to scream!", m.bubbleText.text);
		Player.Frames(3);
		Assert.True(m.bubble.activeSelf);
		// The animation has not started while the bubble waits.
		Assert.Null(anim.stateName);
		Host.Tap(m.bubble.transform.position);
		// Tapping the bubble closes it and reports text 1003.
		Assert.False(m.bubble.activeSelf);
		Assert.Equal(1003, Ev("bubble")["txtid"]);
		Player.Frame();
		Assert.Equal("Jump", anim.stateName);
		Assert.Equal(new Vector3(2, 1, 0), m.transform.localPosition);
		// The scene's SetPosition (4, 3) is clamped to (4, 0).
		Assert.Equal(new Vector3(4, 0, 0), g.transform.localPosition);
		Assert.True(t.bubble.activeSelf);
		Assert.Equal("No effect!", t.bubbleText.text);
		Player.Seconds(0.6f);
		// The printed text is cleared after its 0.5 s delay.
		Assert.False(t.bubble.activeSelf);
		Clean();
	}

	[Fact]
	public void SoundPlaysAtVolumeLoopsOncePerClipAndReportsUnknownClips()
	{
		Build();
		Go();
		Game.SetVolumeSound(0.5f);
		Play(true, St("Sound", "Play", str: "boom"));
		// Five boom stages over two Play calls yield three recorded plays.
		Play(false, St("Sound", "Play", str: "boom", x: 0.25f, y: 0.25f), St("Sound", "Play", str: "boom"),
			St("Sound", "PlayLoop", str: "boom"), St("Sound", "PlayLoop", str: "boom"), St("Sound", "Play", str: "nope"));
		Assert.Equal(new[] { "boom", "boom", "boom" }, AudioSource.Played);
		// Vector x gives that stage a volume of 0.25; otherwise the 0.5 sound volume applies.
		Assert.Contains("Sound 'boom' plays at volume 0.25", Player.Log);
		Assert.Contains("Sound 'boom' plays at volume 0.5", Player.Log);
		Assert.Contains("Error: clip 'nope' not found", Player.Log);
		// The looping source is a separate object named after its clip.
		AudioSource loop = Object.FindObjectsOfType<AudioSource>().Single(a => a.name == "boom");
		Assert.True(loop.isPlaying && loop.loop);
		Assert.Equal(0.5f, loop.volume);
		Play(false, St("Sound", "StopLoop", str: "boom"));
		Assert.False(loop.isPlaying);
		Player.Frame();
		// StopLoop stops it at once, and the object is destroyed a frame later.
		Assert.True(loop == null);
		Clean();
	}

	static Response R(int id, int next) { return new Response { id = id, nextQuestionID = next }; }
	static Dialog.Question Q(int id, Facing f, params Response[] r)
	{
		// Each question gets its own sprite, so the tests can check which one a phrase shows.
		return new Dialog.Question { id = id, facing = f, sprite = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero), responses = r };
	}

	static Dialog Dlg(int skip)
	{
		Build();
		Dialog d = Host.Add<Dialog>("Dialog", h.Root);
		DialogsPhrase p = d.phrasePrefab = Host.Add<DialogsPhrase>("Phrase", h.Prefabs.transform);
		p.imageCharacter = Host.Add<Image>("Face", p.transform);
		// Three buttons one unit apart vertically, each with an Image and a Text.
		p.buttons = new Button[3];
		p.texts = new Text[3];
		for (int i = 0; i < 3; i++)
		{
			p.buttons[i] = Host.Add<Button>("B" + i, p.transform);
			p.buttons[i].gameObject.AddComponent<Image>();
			p.buttons[i].transform.localPosition = new Vector3(0, -i);
			p.texts[i] = Host.Add<Text>("T", p.buttons[i].transform);
		}
		// Question 1 faces left with three answers, of which only 1071 leads to question 2;
		// question 2 faces right with one answer whose next id is 0.
		d.questions = new[] { Q(1, Facing.Left, R(1070, 0), R(1071, 2), R(1072, 0)), Q(2, Facing.Right, R(1073, 0)) };
		Host.Controller(h, "Next", d.gameObject, Hold()).skipCount = skip;
		Go();
		return d;
	}

	[Fact]
	public void DialogAsksAndAnswersLeadToTheNextQuestionOrTheEnd()
	{
		// With skip 1 the dialog act is skipped: no phrase appears and act 1 is saved.
		Dialog d = Dlg(1);
		Assert.Empty(d.GetComponentsInChildren<DialogsPhrase>());
		Assert.Equal(1, Game.GetCurrentAct());

		d = Dlg(0);
		DialogsPhrase p = d.GetComponentInChildren<DialogsPhrase>();
		Assert.Same(d.questions[0].sprite, p.imageCharacter.sprite);
		// A left-facing question mirrors its phrase, giving scale x -1.
		Assert.Equal(-1, p.transform.localScale.x);
		Assert.Equal("Scream!\\nDamage: {0}", p.texts[2].text);
		Assert.True(p.buttons[2].gameObject.activeSelf);
		p.SelectAnswer(1);
		// Choosing answer 1 disables the other buttons and tints the chosen one to red 0.35.
		Assert.False(p.buttons[0].enabled);
		Assert.Equal(0.35f, p.buttons[1].GetComponent<Image>().color.r);
		IDictionary<string, object> e = Ev("dialog_choose");
		// The choice is reported with the dialog name, the question id and the next question id.
		Assert.Equal(new object[] { "Dialog", 1, 2 }, new[] { e["name"], e["qid"], e["nid"] });
		DialogsPhrase q = d.GetComponentsInChildren<DialogsPhrase>().Last();
		Assert.Same(d.questions[1].sprite, q.imageCharacter.sprite);
		Assert.Equal(1, q.transform.localScale.x);
		Assert.Equal("Take a deep breath\\nNext turn damage: {0}", q.texts[0].text);
		// Question 2 has one answer, so only its first button is shown.
		Assert.False(q.buttons[1].gameObject.activeSelf || q.buttons[2].gameObject.activeSelf);
		Player.Seconds(0.5f);
		Assert.Equal(p.buttons[0].transform.localPosition, p.buttons[2].transform.localPosition);
		// After 0.5 s the first button is transparent and sits where the third does, while the
		// chosen one stays opaque.
		Assert.Equal(0, p.buttons[0].GetComponent<Image>().color.a);
		Assert.Equal(1, p.buttons[1].GetComponent<Image>().color.a);
		q.SelectAnswer(0);
		Assert.Equal(Vector3.zero, q.buttons[2].transform.localPosition);
		Assert.DoesNotContain(Player.Log, l => l.StartsWith("Error:"));
		// Answer 0 of question 2 has next id 0, which ends the dialog: phrases are removed and act
		// 1 is saved.
		Assert.Equal(1, Game.GetCurrentAct());
		Assert.Empty(d.GetComponentsInChildren<DialogsPhrase>());
		Clean();
	}

	static MovingBack Back(string tag, int count, float speed)
	{
		MovingBack b = Host.Add<MovingBack>(tag, h.Root, tag);
		GameObject[] p = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			p[i] = Host.Make("P" + i, b.transform);
			// 200 pixels wide at Unity's default 100 pixels per unit makes each piece 2 units
			// wide, the spacing seen in the X strings.
			p[i].AddComponent<SpriteRenderer>().sprite = Sprite.Create(null, new Rect(0, 0, 200, 100), new Vector2(0.5f, 0.5f));
		}
		b.left = p[0];
		b.center = p[1];
		b.right = p[2];
		b.count = count;
		b.speed = speed;
		return b;
	}
	static string X(MovingBack b)
	{
		// Local x of the active pieces only, sorted, to one decimal place.
		return string.Join(" ", b.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.localPosition.x).OrderBy(x => x).Select(x => x.ToString("0.0")));
	}

	[Fact]
	public void MovingBacksScrollWrapAndFinishAndMovingObjectsRun()
	{
		Build();
		// c has three pieces moving at speed 6; l and r have two pieces each, at -6 and 6.
		MovingBack c = Back("C", 3, 6), l = Back("L", 2, -6), r = Back("R", 2, 6);
		MovingObject o = Host.Add<MovingObject>("Cloud", h.Root, "Cloud");
		o.positionStart = Host.Make("S", h.Root).transform;
		o.positionStart.position = new Vector3(0, 1);
		o.positionFinish = Host.Make("F", h.Root).transform;
		o.positionFinish.position = new Vector3(5, 1);
		o.velocity = 0.09f;
		Go();
		Play(false, St("C", "StartCenter"), St("L", "StartLeft"), St("R", "StartRight"), St("Cloud", "Run"));
		// The start layouts step by 2 units from the named edge.
		Assert.Equal("-2.0 0.0 2.0", X(c));
		Assert.Equal("0.0 2.0 4.0", X(l));
		Assert.Equal("-4.0 -2.0 0.0", X(r));
		Player.Frames(10);
		Assert.Equal("(1.0, 1.0, 0.0)", o.transform.position.ToString());
		Player.Frames(2);
		Assert.Equal("-2.8 -0.8 1.2", X(c));
		Player.Frames(13);
		Assert.Equal("-0.5 1.5", X(l));
		Assert.Equal("-1.5 0.5", X(r));
		// After 25 frames the two-piece backgrounds show two pieces and have hidden their outer
		// piece.
		Assert.False(l.left.activeSelf || r.right.activeSelf);

		Play(false, St("C", "SetSpeed", x: 12), St("C", "Stay"), St("Cloud", "SetVelocity", x: 0.09f, y: 0.09f));
		Player.Frames(5);
		Assert.Equal("-1.5 0.5 2.5", X(c));
		Assert.Equal("(3.5, 1.0, 0.0)", o.transform.position.ToString());
		Play(false, St("C", "Go"), St("Cloud", "Stop"));
		Player.Frame();
		// Go resumes the centre, moving 0.2 in one frame, while Stop holds the cloud at x 3.5.
		Assert.Equal("-1.3 0.7 2.7", X(c));
		Assert.Equal("(3.5, 1.0, 0.0)", o.transform.position.ToString());
		Play(false, St("C", "FinishLeft"), St("Cloud", "Run"));
		Player.Frames(7);
		Assert.Equal("(0.0, 1.0, 0.0)", o.transform.position.ToString());
		Player.Seconds(1);
		string end = X(c);
		Player.Frames(5);
		// After FinishLeft has run for a second, the backdrop no longer moves.
		Assert.Equal(end, X(c));
		// the left end stops where the centre stood, and the pieces right of it stay
		float x = c.left.transform.localPosition.x;
		Assert.InRange(x, 0f, 0.2f);
		Assert.Equal(x.ToString("0.0") + " " + (x + 2).ToString("0.0"), end);
		Clean();
	}

	[Fact]
	public void GlowingJarLeftUntouchedGivesTheAchievement()
	{
		Build();
		Host.Add<GlowingJar>("Jar", h.Root, "Jar");
		Go();
		// Activated and signed in, so achievements are recorded in PlayGamesPlatform.Achievements.
		PlayGamesPlatform.Activate();
		Social.localUser.Authenticate(null);
		// A jar clicked after starting gives no achievement and leaves status 0.
		Play(false, St("Jar", "SetStarted"), St("Jar", "SetClicked"), St("Jar", "TestGlowingJarStatus"));
		Assert.Empty(PlayGamesPlatform.Achievements);
		Assert.Equal(0, Game.GetGlowingJarStatus());
		Game.SetGlowingJarStatus(2);
		// Fast-forward resets status 2 to 0 without granting anything.
		Play(true, St("Jar", "SetStarted"), St("Jar", "TestGlowingJarStatus"));
		Assert.Empty(PlayGamesPlatform.Achievements);
		Assert.Equal(0, Game.GetGlowingJarStatus());
		Play(false, St("Jar", "SetStarted"), St("Jar", "TestGlowingJarStatus"));
		// Started and tested while untouched: the achievement is at 100 and the status is reset to
		// 0.
		Assert.Equal(100, PlayGamesPlatform.Achievements[GooglePlayGamesConstants.achievement_dont_touch_the_glow_bottle]);
		Assert.Equal(0, Game.GetGlowingJarStatus());
	}

	[Fact]
	public void GameplayTimeIsReportedFromPlayToComplete()
	{
		Build();
		Gameplay door = Host.Add<Gameplay>("Door", h.Root), idle = Host.Add<Gameplay>("Idle", h.Root);
		Host.Controller(h, "Next", door.gameObject, Hold());
		Go();
		// At least 30 ms of real time pass between Play and Complete.
		Thread.Sleep(30);
		idle.Complete();
		door.Complete();
		Assert.Equal("Door", Ev("gameplay")["name"]);
		Assert.True((int)Ev("gameplay")["time"] >= 30);
		Assert.True((int)Ev(Application.loadedLevel + "_gameplay_Door")["time"] >= 30);
		// Only Door, the controller's act, is reported, once as "gameplay" and once under the
		// level-prefixed key; idle's Complete adds no event.
		Assert.Equal(2, Analytics.Events.Count);
	}

	[Fact]
	public void TaskStagesFadeTheTaskAndResetLetsItPlayAgain()
	{
		Build();
		Gameplay t = Host.Add<Gameplay>("Task", h.Root, "Task");
		SpriteRenderer r = t.gameObject.AddComponent<SpriteRenderer>();
		Host.Controller(h, "Next", t.gameObject, Hold());
		Go();
		t.Complete();
		// Each stage waits 1 s, so Vanish runs at 0 s, Appear at 1 s and ResetState at 2 s.
		Play(false, St("Task", "Vanish", 0, 1, x: 0.25f, y: 0.25f), St("Task", "Appear", 0, 1, x: 0.5f), St("Task", "ResetState"));
		Player.Seconds(0.25f);
		// Half faded at 0.25 s and gone by 0.55 s.
		Assert.InRange(r.material.color.a, 0.4f, 0.6f);
		Player.Seconds(0.3f);
		Assert.Equal(0, r.material.color.a);
		Player.Seconds(0.7f);
		// Appear brings it half back at 1.25 s and fully back by 1.55 s.
		Assert.InRange(r.material.color.a, 0.4f, 0.6f);
		Player.Seconds(0.3f);
		Assert.Equal(1, r.material.color.a);
		t.Play();
		// At 1.55 s ResetState has not yet run, so Play leaves the task Complete; at 2.05 s it has
		// run, and Play restarts the task.
		Assert.Equal(Gameplay.Status.Complete, t.GameplayStatus);
		Player.Seconds(0.5f);
		t.Play();
		Assert.Equal(Gameplay.Status.InProcess, t.GameplayStatus);
		Clean();
	}

	[Fact]
	public void CutscenePlayerWaitsForItsOwnTagAndDelaysInGameTime()
	{
		Build();
		Go();
		Play(false, St("Madlen", "Nod", notify: true), St("Monolog", "Say", 1003, 1), St("Monolog", "ShutUp"));
		// An end reported for another tag does not release the Nod stage.
		CutscenePlayer.Instance.OnActEnded("Sound");
		Player.Frames(2);
		Assert.False(Shown);
		CutscenePlayer.Instance.OnActEnded("Madlen");
		Player.Frame();
		// Madlen's end releases it, and the monolog shows on the next frame.
		Assert.True(Shown);
		Time.timeScale = 0;
		// With timeScale 0 the 1 s delay does not advance over 2 s.
		Player.Seconds(2);
		Assert.True(Shown);
		Time.timeScale = 1;
		Player.Seconds(1.1f);
		// Back at scale 1, the delay ends within 1.1 s.
		Assert.False(Shown);
	}
}
