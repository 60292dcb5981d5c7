/*
 * Plays one-puzzle chapters in a simulated player and drives the jigsaw, chest, children, lock and
 * drag-and-drop puzzles with presses, drags and taps. Scene resets the host, then registers and
 * loads a chapter whose SceneController runs the given acts in order; the acts are built inside
 * the scene callback because H exists only once Host.Chapter has run. A final Wait gameplay never
 * completes, so the chapter stays loaded after the puzzle ends. Done checks that a finished puzzle
 * is hidden and complete, has released the goal block, has saved the expected act and has logged
 * no exception.
 */
using System;
using UnityEngine;
using TouchScript.Gestures;
using Xunit;
using Obj = UnityEngine.Object;

public class PuzzlePartOneTests
{
	/// <summary>
	/// The current chapter's HUD, replaced on each Scene call.
	/// </summary>
	static Hud H;

	// A chapter whose SceneController plays the given acts (a "Wait" act keeps the scene from ending).
	static void Scene(Func<Obj[]> acts)
	{
		Host.Reset();
		Player.AddScene("P", () => { H = Host.Chapter(); Host.Controller(H, "End", acts()); H.Root.gameObject.SetActive(true); });
		Player.Load("P");
	}

	static GameObject Wait() { return Host.Make("Wait", H.Root).AddComponent<Gameplay>().gameObject; }
	static AudioClip C(string n) { return AudioClip.Create(n, 4410, 1, 44100, false); }
	/// <summary>
	/// A sprite with no texture, 100 high and w wide, named so the chest test can give its edges
	/// seam labels.
	/// </summary>
	static Sprite S(string n, float w = 100) { Sprite s = Sprite.Create(null, new Rect(0, 0, w, 100), new Vector2(.5f, .5f)); s.name = n; return s; }
	static Vector3 V(float x, float y) { return new Vector3(x, y, 0); }
	static Vector3 P(Component c) { return c.transform.position; }
	static BoxCollider2D Box(Component c) { return c.gameObject.AddComponent<BoxCollider2D>(); }
	/// <summary>
	/// Vector3 == in Unity compares approximately, so small float drift still passes.
	/// </summary>
	static void Near(Vector3 a, Vector3 b) { Assert.True(a == b, a + " != " + b); }
	/// <summary>
	/// AudioSource.Played is the host's record of clip names played so far.
	/// </summary>
	static bool Played(string n) { return AudioSource.Played.Contains(n); }

	static T At<T>(string n, Component p, float x, float y) where T : Component
	{
		T c = Host.Add<T>(n, p.transform);
		c.transform.localPosition = V(x, y);
		return c;
	}

	/// <summary>
	/// act is the saved act expected once the puzzle has finished.
	/// </summary>
	static void Done(Gameplay g, int act)
	{
		Assert.False(g.gameObject.activeSelf);
		Assert.Equal(Gameplay.Status.Complete, g.GameplayStatus);
		Assert.False(H.Goal.IsBlock());
		Assert.Equal(act, Game.GetCurrentAct());
		Assert.DoesNotContain(Player.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void JigsawPiecesSnapOntoTheirTargetsThenThePuzzleCloses()
	{
		PuzzlesGameplay j = null;
		Gameplay gate = null;
		var p = new PuzzlesPieceDragAndDrop[2];
		var t = new Transform[2];
		Scene(() =>
		{
			// The gate is the first act, so the jigsaw starts only when it completes; that makes
			// the jigsaw the second act and the saved act 2.
			gate = Host.Add<Gameplay>("Gate", H.Root);
			j = Host.Add<PuzzlesGameplay>("Jigsaw", H.Root);
			j.gameObject.AddComponent<SpriteRenderer>();
			j.holder = Host.Make("Holder", j.transform);
			j.audioCompleteAllPieces = C("all");
			for (int i = 0; i < 2; i++)
			{
				Box(t[i] = At<Transform>("Target", j.holder.transform, i * 3, 2));
				p[i] = At<PuzzlesPieceDragAndDrop>("Piece", j.holder.transform, i * 3, -2);
				p[i].gameObject.AddComponent<SpriteRenderer>();
				Box(p[i]);
				p[i].stroke = Host.Add<SpriteRenderer>("Stroke", p[i].transform);
				p[i].targetPosition = t[i].gameObject;
				p[i].soundCancel = C("cancel");
				p[i].transform.localScale = Vector3.one * .75f;
			}
			j.actions = p;
			return new Obj[] { gate.gameObject, j.gameObject, Wait() };
		});
		// Before the gate completes, the pieces' renderers are off and the holder hidden.
		SpriteRenderer r = p[1].GetComponent<SpriteRenderer>();
		Assert.False(r.enabled);
		Assert.False(j.holder.activeSelf);

		gate.Complete();
		// 1.1 s after the gate the jigsaw has faded in, blocked the goal and disabled help.
		Player.Seconds(1.1f);
		Assert.True(j.holder.activeSelf && r.enabled && r.material.color.a > .9f && H.Goal.IsBlock());
		Assert.False(H.PauseButton.HelpButton.interactable);

		// A piece lifted one unit and dropped away from its target: held, it sorts at 15 and grows
		// from 0.75 to 1; released, it returns to 13 and 0.75 with the cancel sound and stays in
		// process.
		Player.PressAt(P(r));
		Player.MoveTo(P(r) + Vector3.up);
		Assert.Equal(15, r.sortingOrder);
		Assert.Equal(1f, r.transform.localScale.x, 3);
		Player.Release();
		Assert.Equal(13, r.sortingOrder);
		Assert.Equal(.75f, r.transform.localScale.x, 3);
		Assert.True(Played("cancel"));
		Assert.Equal(Gameplay.Status.InProcess, p[1].GameplayStatus);

		// A drop on the target snaps the piece exactly onto it, sorts it at 11 and completes it;
		// the all-pieces sound waits for the last piece.
		Host.Drag(P(p[0]), P(t[0]), 20);
		Assert.Equal(P(t[0]), P(p[0]));
		Assert.Equal(11, p[0].GetComponent<SpriteRenderer>().sortingOrder);
		Assert.Equal(Gameplay.Status.Complete, p[0].GameplayStatus);
		Assert.False(Played("all"));

		// The last piece plays the all-pieces sound, hides the holder, restores help and the goal
		// and saves act 2.
		Host.Drag(P(p[1]), P(t[1]), 20);
		Assert.True(Played("all"));
		Assert.False(j.holder.activeSelf);
		Assert.True(H.PauseButton.HelpButton.interactable);
		Assert.False(H.Goal.IsBlock());
		Assert.Equal(Gameplay.Status.Complete, j.GameplayStatus);
		Assert.Equal(2, Game.GetCurrentAct());
		Player.Seconds(1.1f);
		Assert.False(j.GetComponent<SpriteRenderer>().enabled);

		// After ResetState, Play with true as its third argument leaves the jigsaw Complete.
		j.ResetState();
		j.Play(null, null, true);
		Assert.Equal(Gameplay.Status.Complete, j.GameplayStatus);
	}

	// Edges in solved order up, right, down, left: "b" on the border, else named by the seam they meet.
	static PuzzleChest Chest()
	{
		PuzzleChest c = null;
		Scene(() =>
		{
			c = Host.Add<PuzzleChest>("Chest", H.Root);
			c.rotateTime = .2f;
			c.soundRotate = C("rotate");
			c.completeSound = C("done");
			c.parts = new PuzzleChestPart[9];
			for (int p = 0; p < 9; p++)
			{
				// Parts sit on a 3×3 grid two units apart, row by row from the top left: part 0 at
				// (-2, 2), part 4 at (0, 0).
				PuzzleChestPart q = c.parts[p] = At<PuzzleChestPart>("Part", c, p % 3 * 2 - 2, 2 - p / 3 * 2);
				Box(q);
				q.stroke = Host.Add<SpriteRenderer>("Stroke", q.transform);
				// Only the last part turns anticlockwise.
				q.direction = p == 8 ? PuzzleChestPart.Directions.AntiClockwise : PuzzleChestPart.Directions.Clockwise;
				// Seam names: the seam below part p is "v"+p and the one to its right "h"+p; part
				// 4 gets up v1, right h4, down v4, left h3.
				string[] n = { p > 2 ? "v" + (p - 3) : "b", p % 3 < 2 ? "h" + p : "b", p < 6 ? "v" + p : "b", p % 3 > 0 ? "h" + (p - 1) : "b" };
				var e = new PuzzleChestPartEdge[4];
				for (int k = 0; k < 4; k++)
				{
					e[k] = At<PuzzleChestPartEdge>("Edge", q, 0, 0);
					// The sprite index is shifted by one for part 1 and by three for part 8, so
					// those two start turned and all others start solved: part 1's edges read up
					// h1, right v1, down h0, left b, and one quarter turn brings them home.
					e[k].gameObject.AddComponent<SpriteRenderer>().sprite = S(n[(k + (p == 1 ? 1 : p == 8 ? 3 : 0)) % 4]);
					e[k].stroke = Host.Add<SpriteRenderer>("Stroke", e[k].transform);
				}
				q.EdgeUp = e[0]; q.EdgeRight = e[1]; q.EdgeDown = e[2]; q.EdgeLeft = e[3];
			}
			return new Obj[] { c.gameObject, Wait() };
		});
		// 1.1 s lets the chest start before any tap.
		Player.Seconds(1.1f);
		return c;
	}

	/// <summary>
	/// Waits 0.3 s, longer than the 0.2 s rotateTime, so each turn finishes before the next check.
	/// </summary>
	static void Turn(PuzzleChestPart q)
	{
		Host.Tap(P(q));
		Player.Seconds(.3f);
	}

	[Fact]
	public void ChestPartsTurnUntilEveryEdgeMatchesThenTheChestVanishes()
	{
		PuzzleChest c = Chest();
		PuzzleChestPart[] q = c.parts;
		Assert.True(H.Goal.IsBlock());
		Assert.Equal(0f, q[0].stroke.color.a);
		// One clockwise quarter turn solves part 1: part 0's stroke and its right edge light,
		// while the edges around part 8, still turned, stay dark.
		Turn(q[1]);
		Assert.True(Played("rotate"));
		Assert.Equal(270f, Mathf.Repeat(q[1].transform.localEulerAngles.z, 360), 1);
		Assert.Equal(1f, q[0].stroke.color.a);
		Assert.Equal(1f, q[0].EdgeRight.stroke.color.a);
		Assert.Equal(0f, q[7].EdgeRight.stroke.color.a);
		Assert.Equal(0f, q[8].stroke.color.a);
		Assert.False(Played("done"));
		// Part 8 turns anticlockwise to 90°; every edge now matches and the done sound plays.
		Turn(q[8]);
		Assert.Equal(90f, Mathf.Repeat(q[8].transform.localEulerAngles.z, 360), 1);
		Assert.Equal(1f, q[8].stroke.color.a);
		Assert.True(Played("done"));
		Player.Seconds(1.1f);
		Done(c, 1);
	}

	[Fact]
	public void ChestPartLosesItsStrokeWhenItsNeighbourTurnsWrong()
	{
		PuzzleChestPart[] q = Chest().parts;
		Turn(q[1]);
		Assert.Equal(1f, q[0].stroke.color.a);
		// A second turn carries part 1 past its solved angle, so part 0 loses its match and goes
		// dark again.
		Turn(q[1]);
		Assert.Equal(0f, q[0].stroke.color.a);
		Assert.Equal(0f, q[0].EdgeRight.stroke.color.a);
	}

	[Fact]
	public void ChildrenAreDraggedOntoFreeCellsUntilAllArePlaced()
	{
		PuzzleChildren g = null;
		Gameplay fw = null, en = null;
		var c = new PuzzleChildrenCell[4];
		var k = new PuzzleChildrenChild[2];
		Scene(() =>
		{
			g = Host.Add<PuzzleChildren>("Children", H.Root);
			g.soundTouch = C("touch"); g.soundSet = C("set"); g.soundCancel = C("cancel"); g.completeSound = C("done");
			// Cells form a 2×2 grid row by row: c0 (2, 2), c1 (3, 2), c2 (2, 1), c3 (3, 1).
			for (int i = 0; i < 4; i++) c[i] = At<PuzzleChildrenCell>("Cell", g, 2 + i % 2, 2 - i / 2);
			for (int i = 0; i < 2; i++)
			{
				// Each child has two parts one unit apart, so it covers two side-by-side cells.
				k[i] = At<PuzzleChildrenChild>("Child", g, -3, 2 - i * 4);
				k[i].parts = new PuzzleChildrenChildPart[2];
				for (int n = 0; n < 2; n++) Box(k[i].parts[n] = At<PuzzleChildrenChildPart>("Part", k[i], n, 0));
			}
			// The foreword plays first and moves to InProcess once the puzzle starts; the encore
			// starts when every child is placed, and the puzzle ends only when the encore
			// completes.
			g.foreword = (fw = Host.Add<Gameplay>("Foreword", H.Root)).gameObject;
			g.encore = (en = Host.Add<Gameplay>("Encore", H.Root)).gameObject;
			g.cells = c;
			g.children = k;
			return new Obj[] { g.gameObject, Wait() };
		});
		Assert.Equal(Gameplay.Status.NotStart, fw.GameplayStatus);
		Player.Seconds(1.1f);
		Assert.Equal(Gameplay.Status.InProcess, fw.GameplayStatus);
		Vector3 b = P(k[1]);
		// A drop 0.3 right of c0 still seats child 0 with part 0 on c0, filling c0 and c1.
		Host.Drag(P(k[0]), P(c[0]) + V(.3f, 0), 20);
		Assert.True(Played("touch") && Played("set"));
		Near(P(c[0]), P(k[0].parts[0]));
		Assert.True(c[0].IsFilled && c[1].IsFilled);

		// Child 1 dropped on the taken c0 is cancelled and returns; a drop on empty space returns
		// it too.
		Host.Drag(b, P(c[0]), 20);
		Assert.True(Played("cancel"));
		Assert.Equal(b, P(k[1]));
		Host.Drag(b, V(5, -4), 20);
		Assert.Equal(b, P(k[1]));

		// Moving child 0 down to c2 frees c0 and c1.
		Host.Drag(P(k[0]), P(c[2]), 20);
		Near(P(c[2]), P(k[0].parts[0]));
		Assert.False(c[0].IsFilled || c[1].IsFilled);
		Assert.False(Played("done"));

		// Child 1 now seats on c0 and c1, every child is placed, the done sound plays and the
		// encore begins.
		Host.Drag(b, P(c[0]), 20);
		Near(P(c[1]), P(k[1].parts[1]));
		Assert.True(Played("done"));
		Assert.Equal(Gameplay.Status.InProcess, en.GameplayStatus);
		Player.Seconds(1.1f);
		Assert.True(g.gameObject.activeSelf);
		en.Complete();
		Player.Seconds(1.1f);
		Done(g, 1);
	}

	[Fact]
	public void LockPiecesCycleTheirSpritesUntilEachShowsItsRightOne()
	{
		PuzzleLock l = null;
		// Widths 100, 200 and 50; the face scales by 200 over the shown sprite's width, giving 2,
		// 1 and 4.
		Sprite[] s = { S("a"), S("b", 200), S("c", 50) };
		Scene(() =>
		{
			l = Host.Add<PuzzleLock>("Lock", H.Root);
			l.soundTap = C("click");
			l.encore = Host.Cutscene("Say", new CutsceneDesc.Stage { Tag = "Monolog", Function = "Say", TextID = 1003, Delay = 1f });
			l.pieces = new PuzzleLock.Piece[2];
			l.decor = new Obj[2];
			for (int i = 0; i < 2; i++)
			{
				PuzzleLockPiece b = At<PuzzleLockPiece>("Piece", l, i * 2, 0);
				b.gameObject.AddComponent<TapGesture>();
				b.puzzleLock = l;
				b.index = i;
				SpriteRenderer r = At<SpriteRenderer>("Face", b, 0, 0);
				Box(r);
				// Piece i is right while it shows sprite i: piece 0 starts solved and piece 1
				// needs one tap.
				l.pieces[i] = new PuzzleLock.Piece { button = b, spriteRenderer = r, sprites = s, rightIndex = i };
				l.decor[i] = b.gameObject;
			}
			return new Obj[] { l.gameObject, Wait() };
		});
		SpriteRenderer f = l.pieces[0].spriteRenderer;
		Assert.Same(s[0], f.sprite);
		Assert.Equal(2f, f.transform.localScale.x, 3);
		Host.Tap(P(f));
		Assert.True(Played("click"));
		Assert.Same(s[1], f.sprite);
		Assert.Equal(1f, f.transform.localScale.x, 3);
		Host.Tap(P(f));
		Assert.Equal(4f, f.transform.localScale.x, 3);
		Host.Tap(P(f));
		Assert.Same(s[0], f.sprite);

		// An index past the last piece logs an error and changes no sprite.
		l.OnClick(2);
		Assert.Contains("Error: Puzzle Lock OnClick index is 2 from 2", Player.Log);
		Assert.Same(s[0], f.sprite);
		Assert.Same(s[0], l.pieces[1].spriteRenderer.sprite);
		// Piece 1 is still wrong, so the lock stays.
		Player.Seconds(1.1f);
		Assert.True(l.gameObject.activeSelf);

		// One tap puts piece 1 on sprite 1; the lock waits for the encore's 1 s line before
		// finishing.
		Host.Tap(P(l.pieces[1].spriteRenderer));
		Player.Seconds(1.1f);
		// the lock vanishes only once its encore has played
		Assert.Equal(Gameplay.Status.InProcess, l.GameplayStatus);
		Player.Seconds(1);
		Done(l, 1);
	}

	[Fact]
	public void DragAndDropMovesOnlyInProcessAndHitsTheTargetOnlyWithinItsCollider()
	{
		DragAndDrop d = null;
		Transform t = null;
		Scene(() =>
		{
			d = At<DragAndDrop>("Box", H.Root, -2, 0);
			d.soundStartDrag = C("drag");
			d.cancelSound = C("cancel");
			Box(At<Transform>("Part", d, 0, 0));
			Box(t = At<Transform>("Target", H.Root, 2, 0));
			d.targetPosition = t.gameObject;
			// Only Wait is an act, so the controller never plays d and it starts idle.
			return new Obj[] { Wait() };
		});
		// Before Play a drag moves nothing and plays no sound.
		Host.Drag(V(-2, 0), V(0, 0), 20);
		Assert.Equal(V(-2, 0), P(d));
		Assert.False(Played("drag"));
		// Hits lie within the target's collider around (2, 0), which these points put within half
		// a unit: (2.4, 0.4) hits, (2.6, 0) and (2, -0.6) miss.
		Assert.True(d.targetPositionTest(V(2.4f, .4f)));
		Assert.False(d.targetPositionTest(V(2.6f, 0)));
		Assert.False(d.targetPositionTest(V(2, -.6f)));

		// After Play a drop on empty space moves the box part way, plays drag and cancel and keeps
		// it in process; a drop on the target snaps and completes it.
		d.Play();
		Host.Drag(V(-2, 0), V(0, 0), 20);
		Assert.True(P(d).x > -1 && Played("drag") && Played("cancel"));
		Assert.Equal(Gameplay.Status.InProcess, d.GameplayStatus);
		Host.Drag(P(d), P(t), 20);
		Assert.Equal(P(t), P(d));
		Assert.Equal(Gameplay.Status.Complete, d.GameplayStatus);
	}
}
