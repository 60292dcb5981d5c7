/*
 * Plays the music, road, song and unblock puzzles, each as the first act of a fresh chapter with a
 * waiting GameDirector as the second, and drives them with taps, drags and arcs of the pointer.
 * Add resets the host and makes the chapter, then the puzzle is built under its root; Start wires
 * the acts and switches the root on last, so the puzzle starts only once its fields are set.
 * Played exposes the host's record of clip names for order checks. Done checks that the puzzle is
 * hidden and complete, released the goal block, saved act 1 and logged no exception or error.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TouchScript.Gestures.Simple;
using Xunit;

public class PuzzlePartTwoTests
{
	static Hud h;
	static List<string> Played { get { return AudioSource.Played; } }
	static AudioClip Clip(string n) { return AudioClip.Create(n, 4410, 1, 44100, false); }

	static T Add<T>(string n) where T : Component
	{
		Host.Reset();
		h = Host.Chapter();
		return Host.Add<T>(n, h.Root);
	}

	// A sprite with a collider at a local point.
	static GameObject Obj(string n, Transform p, float x, float y, float size = 1)
	{
		GameObject g = Host.Make(n, p);
		g.transform.localPosition = new Vector3(x, y);
		g.AddComponent<SpriteRenderer>();
		g.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
		return g;
	}

	// The puzzle as the first act of the chapter, a director that waits as the second.
	static void Start(Gameplay p)
	{
		p.completeSound = Clip("win");
		// Each puzzle gets the same "win" clip, which the tests look for at the end of Played.
		Host.Controller(h, "End", p.gameObject, Host.Add<GameDirector>("Wait", h.Root).gameObject);
		h.Root.gameObject.SetActive(true);
	}

	static void Done(Gameplay p)
	{
		Assert.False(p.gameObject.activeSelf);
		Assert.Equal(Gameplay.Status.Complete, p.GameplayStatus);
		Assert.False(h.Goal.IsBlock());
		Assert.Equal(1, Game.GetCurrentAct());
		Assert.DoesNotContain(Player.Log, l => l.StartsWith("Exception:") || l.StartsWith("Error:"));
	}

	static void Tap(Component c) { Host.Tap(c.transform.position); }

	/// <summary>
	/// Three tunes at x -2, 0 and 2; the melody is tunes 2, 0, 1.
	/// </summary>
	static PuzzleMusicTune[] Music(out PuzzleMusic m)
	{
		m = Add<PuzzleMusic>("Music");
		PuzzleMusicTune[] t = m.tunes = new PuzzleMusicTune[3];
		for (int i = 0; i < 3; i++)
		{
			t[i] = Obj("Tune" + i, m.transform, 2 * i - 2, 0).AddComponent<PuzzleMusicTune>();
			t[i].sound = Clip("n" + i);
		}
		m.melody = new[] { t[2], t[0], t[1] };
		Start(m);
		return t;
	}

	static void Melody(PuzzleMusicTune[] t) { Tap(t[2]); Tap(t[0]); Tap(t[1]); }

	[Fact]
	public void MusicPlaysItsMelodyAndIsSolvedByTappingItBack()
	{
		PuzzleMusic m;
		PuzzleMusicTune[] t = Music(out m);
		Assert.True(h.Goal.IsBlock());
		Assert.True(m.gameObject.activeSelf);
		// 2.6 s lets the melody play once; the tunes are then white, in process and tappable.
		Player.Seconds(2.6f);
		Assert.Equal(new[] { "n2", "n0", "n1" }, Played);
		Assert.Equal(Color.white, t[0].GetComponent<Renderer>().material.color);
		Assert.True(m.IsTappable);
		Assert.Equal(Gameplay.Status.InProcess, t[0].GameplayStatus);

		// A wrong first tap plays that tune, then the melody replays at once, tapping locks and
		// the tapped tune greys to 0.5.
		Tap(t[1]);
		Assert.Equal(new[] { "n2", "n0", "n1", "n1", "n2", "n0", "n1" }, Played);
		Assert.False(m.IsTappable);
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1), t[1].GetComponent<Renderer>().material.color);
		// 1.6 s later ten clips are recorded and tapping is back.
		Player.Seconds(1.6f);
		Assert.Equal(10, Played.Count);
		Assert.True(m.IsTappable);

		// The right sequence completes the puzzle with "win" last, and the tunes end grey.
		Melody(t);
		Assert.Equal("win", Played[Played.Count - 1]);
		Assert.Equal(Gameplay.Status.Complete, t[2].GameplayStatus);
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1), t[0].GetComponent<Renderer>().material.color);
		Player.Seconds(1.1f);
		// After completion every tune is back at its start position.
		for (int i = 0; i < 3; i++) Assert.True(new Vector3(2 * i - 2, 0) == t[i].transform.localPosition);
		Done(m);
	}

	[Fact]
	public void MusicIgnoresTapsBeforeTheMelodyHasPlayed()
	{
		PuzzleMusic m;
		PuzzleMusicTune[] t = Music(out m);
		// Taps at the start and 1.6 s in, both before the melody has finished, are ignored: only
		// its three notes are recorded.
		Tap(t[2]);
		Player.Seconds(1.6f);
		Tap(t[2]);
		Player.Seconds(1);
		Assert.Equal(new[] { "n2", "n0", "n1" }, Played);
		Melody(t);
		Player.Seconds(1.1f);
		Done(m);
	}

	/// <summary>
	/// A 1 s monolog line, then ShutUp.
	/// </summary>
	static CutsceneDesc Say()
	{
		return Host.Cutscene("Say", new CutsceneDesc.Stage { Tag = "Monolog", Function = "Say", TextID = 1003, Delay = 1f },
			new CutsceneDesc.Stage { Tag = "Monolog", Function = "ShutUp" });
	}

	[Fact]
	public void RoadTakesItsPartsInTheRightOrderOnly()
	{
		PuzzleRoad r = Add<PuzzleRoad>("Road");
		r.soundFail = Clip("fail");
		r.soundPartTap = Clip("part");
		r.foreword = Say();
		r.encore = Say();
		PuzzleRoadPart[] p = r.parts = new PuzzleRoadPart[3];
		PuzzleRoadPosition[] to = r.positions = new PuzzleRoadPosition[3];
		for (int i = 0; i < 3; i++)
		{
			p[i] = Obj("Part" + i, r.transform, 2 * i - 2, -2).AddComponent<PuzzleRoadPart>();
			p[i].highlight = Host.Add<SpriteRenderer>("Glow", p[i].transform);
			to[i] = Host.Add<PuzzleRoadPosition>("To" + i, r.transform);
			to[i].transform.localPosition = new Vector3(2 * i - 2, 2);
		}
		// Right order: part 1, part 2, part 0.
		r.rightSequence = new[] { p[1], p[2], p[0] };
		Start(r);
		Button help = h.PauseButton.HelpButton;
		// Taps during the foreword give no part sound; help turns off and the goal stays blocked
		// once the puzzle takes over.
		Tap(p[0]);
		Player.Seconds(1.5f);
		Tap(p[0]);
		Assert.True(help.interactable);
		Player.Seconds(1);
		Assert.False(help.interactable);
		Assert.True(h.Goal.IsBlock());
		Assert.DoesNotContain("part", Played);
		Played.Clear();

		// A second tap on the same part is not taken again: one sound, still highlighted.
		Tap(p[0]);
		Tap(p[0]);
		Assert.True(p[0].highlight.enabled);
		Assert.Single(Played);
		// The wrong sequence 0, 1, 2 fails after 3.05 s with "fail" as the fourth clip, and part 2
		// shakes to x 2.1 from its home at 2.
		Tap(p[1]);
		Tap(p[2]);
		Player.Seconds(3.05f);
		Assert.Equal("fail", Played[3]);
		// the wrong parts shake before they go home
		Assert.Equal(2.1f, p[2].transform.localPosition.x, 3);
		// a tap while the parts go home is not taken
		Tap(p[0]);
		// The return takes longer than 3.3 s; 2 s more brings part 2 home with the highlight off.
		Player.Seconds(3.3f);
		Assert.NotEqual(new Vector3(2, -2), p[2].transform.localPosition);
		Player.Seconds(2);
		Assert.Equal(new Vector3(2, -2), p[2].transform.localPosition);
		Assert.False(p[0].highlight.enabled);

		// The right sequence plays "win" as the eighth clip, puts part 1 on position 0 enlarged
		// and unblocks the goal while the encore line plays.
		Tap(p[1]);
		Tap(p[2]);
		Tap(p[0]);
		Player.Seconds(3.05f);
		Assert.Equal("win", Played[7]);
		Assert.True(p[1].transform.localScale.x > 1.01f);
		Assert.Equal(to[0].transform.localPosition, p[1].transform.localPosition);
		Assert.False(h.Goal.IsBlock());
		Assert.True(r.gameObject.activeSelf);
		Player.Seconds(2.5f);
		Assert.True(help.interactable);
		Done(r);
	}

	// Turns a slider with the pointer along an arc around it, by deg degrees counterclockwise.
	static void Turn(Component s, float deg)
	{
		Vector3 c = s.transform.position;
		Player.PressAt(c + Vector3.right);
		// 21 points from 0° to deg at radius 1.5 around the slider; deg 90 ends at 1.5 units above
		// it.
		for (int i = 0; i <= 20; i++)
		{
			float a = deg * i / 20 * Mathf.Deg2Rad;
			Player.MoveTo(c + 1.5f * new Vector3(Mathf.Cos(a), Mathf.Sin(a)));
		}
		Player.Release();
	}

	static SpineSlider Slider(Transform p, float x)
	{
		// A 3-unit collider, so a press one unit right of the centre lands on the slider.
		GameObject g = Obj("Slider", p, x, 0, 3);
		g.AddComponent<SimplePanGesture>();
		return g.AddComponent<SpineSlider>();
	}

	[Fact]
	public void SongIsSolvedByHoldingBothSlidersRight()
	{
		PuzzleSong s = Add<PuzzleSong>("Song");
		// Music 0.6 and sound 0.8: song1 is expected to fade in to 0.4 and song2 to reach 0.8 once
		// both sliders are right.
		Game.SetVolumeMusic(0.6f);
		Game.SetVolumeSound(0.8f);
		s.song1 = Clip("song1");
		s.song2 = Clip("song2");
		SpineSlider a = s.slider11 = Slider(s.transform, -3), b = s.slider12 = Slider(s.transform, 3);
		Transform sin = (s.spriteSin = Host.Make("Sin", s.transform)).transform;
		s.widthSin = 2;
		s.speedSin = 1;
		GameObject point = Host.Make("Point", s.transform);
		Vector3 home = point.transform.localPosition = new Vector3(-1, 3.6f);
		s.patternPoints = new[] { point };
		SpriteRenderer line = (s.outlinesSin = new[] { Host.Add<SpriteRenderer>("Line", s.transform) })[0];
		SpriteRenderer pat = (s.outlinesPattern = new[] { Host.Add<SpriteRenderer>("Pattern", s.transform) })[0];
		Start(s);
		AudioSource[] src = s.GetComponents<AudioSource>();
		Assert.True(h.Goal.IsBlock());
		Assert.Equal(new[] { "song1", "song2" }, Played);
		Assert.True(src[0].loop && src[1].loop);
		Assert.Equal(0, src[0].volume);
		// After 1.1 s song1 is at 0.4 and the wave's x scale at 0.32.
		Player.Seconds(1.1f);
		Assert.Equal(0.4f, src[0].volume, 3);
		float v = src[1].volume;
		Assert.Equal(0.32f, sin.localScale.x, 3);

		// Turning the left slider 45.2° raises song2, widens the wave to 0.49 and sets the line's
		// red channel to 1.
		Turn(a, 45.2f);
		Assert.True(src[1].volume > v);
		Assert.Equal(0.49f, sin.localScale.x, 2);
		Assert.Equal(1, line.color.r, 2);
		// The right slider at 97.9° brings song2 to 0.8; a second later the pattern is fully shown
		// and the point stays within 0.11 of home.
		Turn(b, 97.9f);
		Assert.Equal(0.8f, src[1].volume, 2);
		Player.Seconds(1);
		Assert.Equal(1, pat.color.a);
		Assert.InRange(Vector3.Distance(home, point.transform.position), 0f, 0.11f);
		// one shake after another: over the frames of one 0.12 s shake the point leaves home, never far
		float Farthest() { float far = 0; for (int i = 0; i < 8; i++) { Player.Frame(); far = Mathf.Max(far, Vector3.Distance(home, point.transform.position)); } return far; }
		Assert.InRange(Farthest(), 0.05f, 0.11f);
		// hidden while a new shake stands at its start, then shown: the point shakes on
		Vector3 before = Vector3.one;
		// Steps up to 20 frames until two frames in a row sit at home, so the object is switched
		// off and on as a new shake starts.
		for (int i = 0; i < 20 && (before != home || point.transform.position != home); i++) { before = point.transform.position; Player.Frame(); }
		s.gameObject.SetActive(false);
		s.gameObject.SetActive(true);
		Assert.InRange(Farthest(), 0.05f, 0.11f);
		// Turning the right slider off hides the pattern; turning it back restores it, and after
		// 3.4 s more the puzzle ends with song2 stopped, song1 at 0 and the point at home.
		Turn(b, 90);
		Assert.Equal(0, pat.color.a);
		Turn(b, -90);
		Player.Seconds(1.5f);
		Assert.True(s.gameObject.activeSelf);
		Player.Seconds(1.9f);
		Assert.False(src[1].isPlaying);
		Assert.Equal(0, src[0].volume, 3);
		Assert.True(home == point.transform.position);
		Done(s);
	}

	static UnblockPuzzle Unblock()
	{
		UnblockPuzzle u = Add<UnblockPuzzle>("Unblock");
		// picked is static, so it is reset here to drop any pick left by an earlier test.
		UnblockPuzzle.picked = 0;
		u.spr = new Sprite[16];
		AudioClip[] k = u.soundsMusicalInstruments = new AudioClip[14];
		for (int i = 0; i < 14; i++) k[i] = Clip("i" + i);
		u.soundRelease = Clip("drop");
		// the three-cell blocks' sprites, 128 pixels a cell: their colliders fit them
		u.spr[6] = Sprite.Create(null, new Rect(0, 0, 384, 128), new Vector2(0.5f, 0.5f));
		u.spr[8] = Sprite.Create(null, new Rect(0, 0, 128, 384), new Vector2(0.5f, 0.5f));
		u.mainBlock = Block();
		// All small block kinds share one prefab.
		u.SBlock_1x2 = u.SBlock_1x3 = u.SBlock_2x1 = u.SBlock_3x1 = Block();
		u.picturesNew = new[] { Host.Make("Picture", h.Root) };
		u.picturesNew[0].AddComponent<SpriteRenderer>();
		h.Camera.transform.position = new Vector3(1, 0, -10);
		Start(u);
		return u;
	}

	static GameObject Block()
	{
		GameObject g = Host.Make("Block", h.Prefabs.transform);
		g.AddComponent<SpriteRenderer>();
		g.AddComponent<Animation>();
		g.AddComponent<UnblockPuzzleBlock>();
		return g;
	}

	/// <summary>
	/// Cells are 1.28 units; cell (x, y) lies 1.28·(x−1, y−1) from the puzzle's origin, so (2.4, 4)
	/// is 1.792 right and 3.84 up.
	/// </summary>
	static Vector3 Cell(UnblockPuzzle u, float x, float y) { return u.transform.position + 1.28f * new Vector3(x - 1, y - 1); }

	/// <summary>
	/// Waits 1 s so the block's drop finishes before the next slide.
	/// </summary>
	static void Slide(UnblockPuzzle u, float x, float y, float x2, float y2)
	{
		Host.Drag(Cell(u, x, y), Cell(u, x2, y2));
		Player.Seconds(1);
	}

	[Fact]
	public void UnblockIsSolvedBySlidingBlocksOutOfTheMainBlocksWay()
	{
		UnblockPuzzle u = Unblock();
		UnblockPuzzleBlock[] b = u.GetComponentsInChildren<UnblockPuzzleBlock>();
		// The layout yields 13 blocks; b[0] is the main block at local (1.92, 3.84) and carries
		// the picture.
		Assert.Equal(13, b.Length);
		Assert.True(new Vector3(-3.47f, -2.83f) == u.transform.position);
		Assert.Equal(new Vector3(1.92f, 3.84f), b[0].transform.localPosition);
		Assert.Equal(b[0].transform, u.picturesNew[0].transform.parent);
		Assert.True(h.Goal.IsBlock());
		Player.Seconds(1.1f);

		// Four slides clear the row, then the main block slides out and "win" plays.
		Slide(u, 2.4f, 4, 7.4f, 4);
		Assert.Equal(4, b[0].posx);
		Slide(u, 2.4f, 3, 1.4f, 3);
		Assert.Equal(1, b[3].posx);
		Assert.Equal(new[] { "i4", "drop" }, Played);
		Assert.True(b[3].GetComponent<Animation>()["Drop"].enabled);
		Slide(u, 6, 3, 4, 3);
		Assert.Equal(3, b[5].posx);
		Slide(u, 6, 4, 6, 0);
		Assert.Equal(3, b[7].posy);
		Slide(u, 4.4f, 4, 7.4f, 4);
		Assert.Equal("win", Played[Played.Count - 1]);
		Player.Seconds(1.1f);
		Done(u);
	}

	[Fact]
	public void UnblockDropsThePickedBlockWhereItStoodWhenThePointerReachesTheBorder()
	{
		UnblockPuzzle u = Unblock();
		UnblockPuzzleBlock[] b = u.GetComponentsInChildren<UnblockPuzzleBlock>();
		Player.Seconds(1.1f);
		// A drag down toward row 0 drops the block where it stood, so the map keeps 3 at [1, 1]
		// and [3, 1].
		Player.PressAt(Cell(u, 2, 1));
		Player.MoveTo(Cell(u, 2, 0));
		Player.Release();
		Assert.Equal(3, u.map[1, 1]);
		Assert.Equal(3, u.map[3, 1]);
		// Block 1, lifted on row 5 and led round to the left border, lands back on row 5 with the
		// pick cleared and sorting order 1.
		Player.PressAt(Cell(u, 1, 5));
		Assert.True(b[1].GetComponent<Animation>()["PickUp"].enabled);
		Player.MoveTo(Cell(u, 1, 4));
		Player.MoveTo(Cell(u, 0, 4));
		Player.MoveTo(Cell(u, 1, 3));
		Player.Release();
		Assert.Equal(5, b[1].posy);
		Assert.Equal(new[] { "i3", "drop", "i2", "drop" }, Played);
		Assert.Equal(0, UnblockPuzzle.picked);
		Assert.Equal(3, u.map[1, 3]);
		Assert.Equal(2, u.map[1, 6]);
		Assert.Equal(1, b[1].GetComponent<Renderer>().sortingOrder);
		// a fast move lands two cells past the border in one frame
		Player.PressAt(Cell(u, 2, 1));
		Player.MoveTo(Cell(u, -1, 1));
		Player.Release();
		Assert.DoesNotContain(Player.Log, l => l.StartsWith("Exception:"));
		Assert.Equal(3, u.map[3, 1]);
		Assert.Equal("drop", Played[Played.Count - 1]);
	}
}
