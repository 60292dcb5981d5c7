/*
 * Drives the gameplay task components through simulated taps, drags and turns, and checks their
 * status, sounds, animations and transforms. Each test begins by building its "Task" object with
 * Obj, which resets the host and opens the chapter H that later objects and Go share, so that
 * object must come first. Go hands the director its acts and runs a frame. Player then feeds
 * pointer input and advances time, and the asserts read the state back. Grab and Turn share the
 * angle A, so each turn sequence starts with Grab.
 */
using System.Linq;
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using Xunit;
using S = Gameplay.Status;

public class TaskTests
{
	/// <summary>
	/// Chapter made by the latest Obj call named "Task"; every later object is parented under its
	/// Root.
	/// </summary>
	static Hud H;
	/// <summary>
	/// Pointer angle in degrees around the origin, zeroed by Grab and stepped by Turn.
	/// </summary>
	static float A;

	static T Obj<T>(string n, float x, float y = 0, float s = 2) where T : Component
	{
		// Only the name "Task" starts a new scene, so objects made before it in a test would
		// belong to a discarded chapter.
		if (n == "Task") { Host.Reset(); H = Host.Chapter(); }
		T t = Host.Add<T>(n, H.Root);
		t.transform.position = new Vector3(x, y, 0);
		(t as BoxCollider2D ?? t.gameObject.AddComponent<BoxCollider2D>()).size = new Vector2(s, s);
		t.gameObject.AddComponent<TapGesture>();
		t.gameObject.AddComponent<SimplePanGesture>();
		return t;
	}

	// The director plays the acts, then holds on a last one that never ends.
	static void Go(params Object[] acts)
	{
		// The acts keep their order, so an act's index in Game.GetCurrentAct is its position here,
		// with Hold one past the last.
		Host.Controller(H, "End", acts.Append(Host.Add<Gameplay>("Hold", H.Root).gameObject).ToArray());
		H.Root.gameObject.SetActive(true);
		Player.Frame();
	}

	/// <summary>
	/// 4410 samples at 44100 Hz on one channel make a clip a tenth of a second long.
	/// </summary>
	static AudioClip Clip(string n) { return AudioClip.Create(n, 4410, 1, 44100, false); }
	static int Played(string n) { return AudioSource.Played.Count(p => p == n); }
	/// <summary>
	/// False when no object carries the clip's name; otherwise true only while its AudioSource is
	/// playing.
	/// </summary>
	static bool Loop(string n) { GameObject g = GameObject.Find(n); return g != null && g.GetComponent<AudioSource>().isPlaying; }
	static void Tap(float x) { Host.Tap(new Vector3(x, 0)); }
	static void To(float x, float y = 0) { Player.MoveTo(new Vector3(x, y)); }
	/// <summary>
	/// Point 2 units from the origin at a degrees: P(0) is (2, 0) and P(90) is (0, 2).
	/// </summary>
	static Vector3 P(float a) { return new Vector3(2 * Mathf.Cos(a * Mathf.Deg2Rad), 2 * Mathf.Sin(a * Mathf.Deg2Rad)); }

	// A press on the object at the origin, and a pan begun 2 units to its right.
	static void Grab() { A = 0; Player.PressAt(new Vector3(.5f, 0)); Player.MoveTo(P(0)); }

	// Turns the pointer around the origin in 15 degree steps, clockwise for a positive angle.
	static void Turn(float deg)
	{
		// The step count is |deg|/15 rounded up, so Turn(100) takes 7 steps, or 105 degrees. A
		// keeps its value between calls, so successive turns add up.
		for (int i = 0; i < Mathf.Abs(deg) / 15; i++) { A -= 15 * Mathf.Sign(deg); Player.MoveTo(P(A)); }
	}

	[Fact]
	public void TapCompletesOnItsCountAndScalesOnEveryTapOnlyWhenAsked()
	{
		// The Tap is the act after Wait, so the first two taps land before it is played and must
		// not count.
		Tap t = Obj<Tap>("Task", 0);
		t.tapCount = 3;
		t.completeSound = Clip("done");
		Gameplay wait = Host.Add<Gameplay>("Wait", H.Root);
		Go(wait.gameObject, t.gameObject);
		Tap(0);
		Tap(0);
		// From here three taps are needed: the third and fourth leave it in process with no scale
		// feedback, and the fifth completes it.
		wait.Complete();
		Tap(0);
		Player.Frame();
		Assert.Equal(Vector3.one, t.transform.localScale);
		Tap(0);
		Assert.Equal(S.InProcess, t.GameplayStatus);
		Assert.Equal(0, Played("done"));
		Tap(0);
		Player.Frame();
		Assert.True(t.transform.localScale.x > 1);
		Assert.Equal(S.Complete, t.GameplayStatus);
		Assert.Equal(1, Played("done"));
		// The acts are Wait 0, the Tap 1 and Hold 2, so completion moved the director on to Hold.
		Assert.Equal(2, Game.GetCurrentAct());
		Player.Seconds(.2f);
		Tap(0);
		Assert.Equal(1, Played("done"));

		t.ResetState();
		t.isFeedbackOnEveryTap = true;
		t.Play();
		Tap(0);
		Player.Frames(3);
		Tap(0);
		Player.Frame();
		Assert.True(t.transform.localScale.x > 1);
		// With feedback on every tap, each of the two taps played the sound (1 to 3), yet two taps
		// still fall short of the count of 3.
		Assert.Equal(3, Played("done"));
		Assert.Equal(S.InProcess, t.GameplayStatus);
		// overlapping scales come back to where the first began
		Player.Seconds(.2f);
		Assert.True(Vector3.one == t.transform.localScale);
		t.ResetState();
		// True as the third argument completes at once without the complete sound, so the count
		// stays at 3.
		t.Play(null, null, true);
		Assert.Equal(S.Complete, t.GameplayStatus);
		Assert.Equal(3, Played("done"));
	}

	[Fact]
	public void PlayPauseCompleteAndCancelRunTheTaskLifecycle()
	{
		Gameplay t = Obj<Gameplay>("Task", 0);
		Gameplay decor = Host.Add<Gameplay>("Decor", H.Root);
		t.decor = new Object[] { decor.gameObject };
		t.feedbackMode = Gameplay.FeedbackMode.Scale;
		t.cancelSound = Clip("cancel");
		t.completeSound = Clip("done");
		// With no acts the director never plays t, so its collider stays off until Play and a
		// Cancel before Play is silent.
		Go();
		Collider2D c = t.GetComponent<Collider2D>();
		Assert.False(c.enabled);
		t.Cancel();
		Assert.Equal(0, Played("cancel"));
		t.Play("Task", "Complete");
		Assert.True(c.enabled);
		// Play also starts the decor, and Pause pauses it along with the task.
		Assert.Equal(S.InProcess, decor.GameplayStatus);
		t.Cancel();
		Assert.Equal(1, Played("cancel"));
		t.Pause();
		Assert.Equal(S.Pause, t.GameplayStatus);
		Assert.Equal(S.Pause, decor.GameplayStatus);
		Assert.False(c.enabled);
		// While paused the collider is off, so the tap gives no scale feedback.
		Tap(0);
		Player.Frame();
		Assert.Equal(Vector3.one, t.transform.localScale);
		t.Play("Task", "Complete");
		Assert.True(c.enabled);
		Tap(0);
		Player.Frame();
		Assert.True(t.transform.localScale.x > 1);
		t.Complete();
		Assert.Equal(S.Complete, t.GameplayStatus);
		Assert.Equal(1, Played("done"));
		t.Cancel();
		Assert.Equal(1, Played("cancel"));
		t.ResetState();
		t.Play(null, null, true);
		// Completing a task already completed by Play does not play the sound again.
		t.Complete();
		Assert.Equal(S.Complete, t.GameplayStatus);
		Assert.Equal(1, Played("done"));
	}

	[Fact]
	public void TapsGiveTheTasksFeedbackOneAtATime()
	{
		Mover t = Obj<Mover>("Task", -3);
		t.target = Obj<BoxCollider2D>("Target", 3).gameObject;
		GameObject f = t.feedbackObject = Host.Make("Feedback", H.Root);
		Go(t.gameObject);
		GameObject arrow = ArrowAnimator.Instance.arrow;
		t.feedbackMode = Gameplay.FeedbackMode.Lightning;
		// Lightning adds one child to the task, which is gone again within a second.
		Tap(-3);
		Assert.Equal(1, t.transform.childCount);
		Player.Seconds(1);
		Assert.Equal(0, t.transform.childCount);

		t.feedbackMode = Gameplay.FeedbackMode.Scale;
		Tap(-3);
		Player.Frame();
		Assert.True(f.transform.localScale.x > 1.01f);
		// A second tap during the first scale still ends at one, and it is the feedback object
		// that scales, not the task.
		Tap(-3);
		Player.Seconds(.3f);
		Assert.Equal(Vector3.one, f.transform.localScale);

		t.feedbackMode = Gameplay.FeedbackMode.Vibration;
		// Vibration shakes the feedback object's position and leaves the arrow hidden; by 0.3
		// seconds the object is back at the origin.
		Tap(-3);
		Player.Frame();
		Assert.NotEqual(Vector3.zero, f.transform.position);
		Assert.False(arrow.activeSelf);
		Player.Seconds(.3f);
		Assert.Equal(Vector3.zero, f.transform.position);

		t.feedbackMode = Gameplay.FeedbackMode.Arrow;
		// The arrow starts near the task at -3 and travels toward the target at 3. After 0.6
		// seconds it is hidden and rests on the target, and the feedback object stays still.
		Tap(-3);
		Player.Frame();
		Assert.True(arrow.activeSelf);
		Assert.InRange(arrow.transform.position.x, -2.99f, -2f);
		Assert.Equal(Vector3.zero, f.transform.position);
		Player.Seconds(.6f);
		Assert.False(arrow.activeSelf);
		Assert.Equal(new Vector3(3, 0), arrow.transform.position);

		t.feedbackMode = Gameplay.FeedbackMode.VibrationAndArrow;
		Tap(-3);
		Player.Frame();
		Assert.True(arrow.activeSelf);
		Assert.NotEqual(Vector3.zero, f.transform.position);
	}

	[Fact]
	public void MoverFollowsTheDragToItsTargetWithItsSound()
	{
		Mover t = Obj<Mover>("Task", -3);
		t.target = Obj<BoxCollider2D>("Target", 3, 0, .5f).gameObject;
		t.activationThreshold = 1;
		t.frictionForce = new Vector2(2, 1);
		t.movingSound = Clip("move");
		t.cancelSound = Clip("cancel");
		t.completeSound = Clip("done");
		Go(t.gameObject);
		// With a friction x of 2 the task moves half of each pointer step, and only once the
		// pointer is more than the threshold of 1 from the press.
		Player.PressAt(new Vector3(-3, 0));
		To(-2.8f);
		To(-2);
		// At -2 the pointer is exactly 1 from the press, not beyond it, so nothing has moved.
		Assert.Equal(-3, t.transform.position.x);
		To(-1);
		// The step from -2 to -1 is 1 unit, halved by friction: -3 + 0.5 = -2.5.
		Assert.Equal(-2.5f, t.transform.position.x, 3);
		Assert.True(Loop("move"));
		// A step back to the left is ignored, because onlyForward is not cleared here.
		To(-1.5f);
		Assert.Equal(-2.5f, t.transform.position.x, 3);
		Player.Seconds(.5f);
		Assert.False(Loop("move"));
		// The step from -1.5 to 3 is 4.5, halved to 2.25, which leaves the task at -0.25, short of
		// the target.
		To(3);
		Assert.True(Loop("move"));
		Assert.Equal(S.InProcess, t.GameplayStatus);
		// Six more units give 3 more and reach the target. The task snaps onto it, completes and
		// stops the loop, and the director moves to Hold at index 1.
		To(9);
		Assert.Equal(new Vector3(3, 0), t.transform.position);
		Assert.Equal(S.Complete, t.GameplayStatus);
		Assert.False(Loop("move"));
		Assert.Equal(1, Played("done"));
		Assert.Equal(1, Game.GetCurrentAct());
		Player.Release();

		t.transform.position = new Vector3(-3, 0);
		t.ResetState();
		t.Play();
		Player.PressAt(new Vector3(-3, 0));
		To(-2.8f);
		To(-1);
		Assert.True(Loop("move"));
		// Releasing before the target stops the loop and plays the cancel sound, and the task
		// stays in process.
		Player.Release();
		Assert.False(Loop("move"));
		Assert.Equal(1, Played("cancel"));
		Assert.Equal(S.InProcess, t.GameplayStatus);
		t.ResetState();
		t.Play(null, null, true);
		Assert.Equal(new Vector3(3, 0), t.transform.position);
		Assert.Equal(S.Complete, t.GameplayStatus);
		Assert.Equal(1, Played("done"));
	}

	[Fact]
	public void FesteWalksToTheTargetWhileTheDragGoesRight()
	{
		FesteMoverSwipe t = Obj<FesteMoverSwipe>("Task", 0);
		Character feste = Host.Add<Character>("Feste", H.Root);
		Animator anim = feste.gameObject.AddComponent<Animator>();
		t.feste = feste.gameObject;
		t.target = Obj<BoxCollider2D>("Target", 3, -3, .5f).gameObject;
		t.animationActive = "Walk";
		t.animationIdle = "Idle";
		t.movingSound = Clip("step");
		Go();
		// Completing at once moves Feste, not the task, onto the target's position.
		t.Play(null, null, true);
		Assert.Equal(new Vector3(3, -3), feste.transform.position);
		Assert.Equal(S.Complete, t.GameplayStatus);

		feste.transform.position = new Vector3(-3, -3);
		// The target is switched back on because completion hides it, as the end of the test
		// checks.
		t.target.SetActive(true);
		t.ResetState();
		t.Play();
		Player.PressAt(Vector3.zero);
		To(.5f);
		// The drag from 0.5 to 1.5 is 1 unit to the right, and Feste walks 1 unit on x only, from
		// -3 to -2.
		To(1.5f);
		Assert.Equal(new Vector3(-2, -3), feste.transform.position);
		Assert.Equal("Walk", anim.stateName);
		Assert.True(Loop("step"));
		Player.Seconds(.5f);
		Assert.Equal("Idle", anim.stateName);
		Assert.False(Loop("step"));
		// A drag to the left leaves Feste in place.
		To(1);
		Assert.Equal(new Vector3(-2, -3), feste.transform.position);
		To(5.5f);
		Assert.False(t.target.activeSelf);
		Assert.Equal(S.Complete, t.GameplayStatus);
	}

	[Fact]
	public void PictureRotatorScrubsItsAnimationByTheDrag()
	{
		PictureRotator t = Obj<PictureRotator>("Task", 0);
		AnimationState a = t.gameObject.AddComponent<Animation>()["Picture Rotation"];
		Go(t.gameObject);
		// The drag's x steps set the clip time, wrapped into 0 to 1. The step from 0.2 to 1 gives
		// 0.8, a further 0.5 gives 1.3 (read as 0.3), and going back 0.4 gives -0.1 (read as 0.9).
		Player.PressAt(Vector3.zero);
		To(.2f);
		To(1);
		Assert.Equal(.8f, a.time, 3);
		To(1.5f);
		Assert.Equal(.3f, a.time, 3);
		To(1.1f);
		Assert.Equal(.9f, a.time, 3);
		Assert.True(a.enabled);
		// Speed 0 keeps the clip still, so only the drag moves it.
		Assert.Equal(0, a.speed);
	}

	[Fact]
	public void RubCompletesOnceEnoughLongMovesOverItAddUp()
	{
		Rub t = Obj<Rub>("Task", 0);
		t.rubActivationThreshold = 3;
		Go(t.gameObject);
		// The 0.05 back-and-forth steps and the long moves out to y 3 and then x 3 leave it in
		// process.
		Player.PressAt(Vector3.zero);
		To(0, .5f);
		for (int i = 0; i < 30; i++) To(0, .5f - .05f * (i % 2));
		To(0, 3);
		To(3, 3);
		Player.Release();
		Assert.Equal(S.InProcess, t.GameplayStatus);
		Player.PressAt(Vector3.zero);
		To(0, .5f);
		// A single sweep to 2.9 is not enough; the sweep back to -3 completes it.
		To(2.9f, .5f);
		Assert.Equal(S.InProcess, t.GameplayStatus);
		To(-3, .5f);
		Assert.Equal(S.Complete, t.GameplayStatus);
	}

	[Fact]
	public void SpineCompletesOnAClockwiseTurnOfItsTarget()
	{
		Spine t = Obj<Spine>("Task", 0);
		Go(t.gameObject);
		Grab();
		// 390 degrees counterclockwise does not complete it. After a fresh Grab, 300 clockwise
		// falls short and a further 90 completes it.
		Turn(-390);
		Player.Release();
		Grab();
		Turn(300);
		Assert.Equal(S.InProcess, t.GameplayStatus);
		Turn(90);
		Assert.Equal(S.Complete, t.GameplayStatus);
		Player.Release();
		// a negative target wants a counterclockwise turn past it
		t.angleTarget = -90;
		t.ResetState();
		t.Play();
		Grab();
		// 105 clockwise and then 180 counterclockwise is a net -75, short of -90; another -30
		// makes -105 and completes it.
		Turn(105);
		Turn(-180);
		Assert.Equal(S.InProcess, t.GameplayStatus);
		Turn(-30);
		Assert.Equal(S.Complete, t.GameplayStatus);
	}

	[Fact]
	public void WinchSpineScrubsItsAnimationsByTheTurn()
	{
		WinchSpine t = Obj<WinchSpine>("Task", 0);
		t.mirror = Host.Add<Animation>("Mirror", H.Root);
		t.bird = Host.Add<Animation>("Bird", H.Root);
		AnimationState r = t.gameObject.AddComponent<Animation>()["Rotation"];
		Go(t.gameObject);
		Grab();
		// Starting from 1, a 90 degree counterclockwise turn takes off 90/360 for 0.75, and after
		// the new Grab 30 more degrees take off 1/12 for 2/3.
		Turn(-90);
		Assert.Equal(.75f, r.time, 3);
		Player.Release();
		Grab();
		Turn(-30);
		Assert.Equal(2 / 3f, r.time, 3);
		// The mirror follows the same time, while the bird runs the other way at 1 - 2/3.
		Assert.Equal(2 / 3f, t.mirror["MirrorMove"].time, 3);
		Assert.Equal(1 / 3f, t.bird["VerticalMove"].time, 3);
		// The full clockwise turn cannot raise the time past 1, so the next -90 gives 0.75 again.
		Turn(360);
		Turn(-90);
		Assert.Equal(.75f, r.time, 3);
	}

	[Fact]
	public void NecessaryGameplayCompletesWhenAllItsActionsHave()
	{
		NecessaryGameplay t = Obj<NecessaryGameplay>("Task", 0);
		Tap a = Obj<Tap>("A", -3), b = Obj<Tap>("B", 3);
		// a and b are not acts; the task plays them itself, so b is in process right after Go.
		t.actions = new Gameplay[] { a, b };
		Go(t.gameObject);
		Assert.Equal(S.InProcess, b.GameplayStatus);
		Tap(-3);
		Assert.Equal(S.InProcess, t.GameplayStatus);
		Tap(3);
		Assert.Equal(S.Complete, t.GameplayStatus);
		// The task is act 0, so its completion moves the director to Hold at 1.
		Assert.Equal(1, Game.GetCurrentAct());
	}

	[Fact]
	public void ToysAnswerRubbingDraggingAndTurning()
	{
		FesteRub rub = Obj<FesteRub>("Task", 0);
		rub.animatorFeste = Host.Add<Animator>("Feste", H.Root);
		LightPan light = Obj<LightPan>("Light", 0, 4);
		light.shadow = Host.Make("Shadow", H.Root);
		MadlenSpine spin = Obj<MadlenSpine>("Madlen", 0, -4);
		spin.AnimatorMadlen = Host.Add<Animator>("Madlen", H.Root);
		Go();
		Player.PressAt(Vector3.zero);
		// The steps to 0.5 and then back to 0.1 leave no state, the swing to 0.9 sets Jump, and
		// release returns to Idle.
		To(.5f);
		To(.1f);
		Assert.Null(rub.animatorFeste.stateName);
		To(.9f);
		Assert.Equal("Jump", rub.animatorFeste.stateName);
		Player.Release();
		Assert.Equal("Idle", rub.animatorFeste.stateName);

		Player.PressAt(new Vector3(0, 4));
		To(.5f, 4);
		Assert.True(light.shadow.activeSelf);
		// The light follows the drag's step of (1, 1) from (0, 4) to (1, 5), and release puts it
		// back.
		To(1.5f, 5);
		Assert.True(Vector3.Distance(new Vector3(1, 5), light.transform.position) < .001f);
		Player.Release();
		Assert.Equal(new Vector3(0, 4), light.transform.position);
		Assert.False(light.shadow.activeSelf);

		spin.transform.position = Vector3.zero;
		// The other toys are switched off, leaving the spinner, now at the origin, as the one
		// under the press.
		light.gameObject.SetActive(false);
		rub.gameObject.SetActive(false);
		Grab();
		// 1095 is exactly 73 clockwise steps. The scream preparation holds past 1 second and has
		// returned to Idle by 2.1 seconds.
		Turn(1095);
		Assert.Equal("PrepareToScream", spin.AnimatorMadlen.stateName);
		Player.Seconds(1);
		Assert.Equal("PrepareToScream", spin.AnimatorMadlen.stateName);
		Player.Seconds(1.1f);
		Assert.Equal("Idle", spin.AnimatorMadlen.stateName);
		Turn(-1095);
		Assert.Equal("Heal", spin.AnimatorMadlen.stateName);
	}

	[Fact]
	public void SmallScenePiecesSetThemselvesUpOnStart()
	{
		// There is no chapter or director here, only plain objects that act on their first frame.
		Host.Reset();
		ActiveByTarget a = Host.Add<ActiveByTarget>("Target");
		SpriteRenderer snow = Host.Add<SpriteRenderer>("Snow");
		snow.gameObject.AddComponent<SnowController>();
		Player.Frame();
		Assert.False(a.gameObject.activeSelf);
		Assert.Equal("UI", snow.sortingLayerName);
	}

	[Fact]
	public void SwipeMovesOnlyOutsideTheRadiusAroundWhereTheDragBegan()
	{
		Mover t = Obj<Mover>("Task", 0);
		t.target = Obj<BoxCollider2D>("Target", 8).gameObject;
		t.activationThreshold = 1;
		t.onlyForward = false;
		Go(t.gameObject);
		Player.PressAt(Vector3.zero);
		To(.2f);
		// The pointer alternates between 0.9 and -0.5, always within 1 of the press at 0, so the
		// task stays put.
		for (int i = 0; i < 4; i++) To(.9f - 1.4f * (i % 2));
		Assert.Equal(0, t.transform.position.x);
		To(1.5f);
		// Outside the radius the task moves by the whole step from the last pointer position, -0.5
		// to 1.5, which is 2.
		Assert.Equal(2, t.transform.position.x, 3);
		To(.6f);
		// Back inside the radius nothing moves, yet the pointer position still updates: 0.6 to 2.2
		// adds 1.6, giving 3.6.
		Assert.Equal(2, t.transform.position.x, 3);
		To(2.2f);
		Assert.Equal(3.6f, t.transform.position.x, 3);
	}

	[Fact]
	public void DoHelpShowsTheHelperOnlyForTasksInProcessWithIsHelp()
	{
		Gameplay t = Obj<Gameplay>("Task", 0, 0, 3);
		Go();
		// Neither the call before Play nor the one with IsHelp false adds a child.
		t.DoHelp();
		t.Play();
		t.IsHelp = false;
		t.DoHelp();
		Assert.Equal(0, t.transform.childCount);
		t.IsHelp = true;
		t.DoHelp();
		// A second call while the help shows adds nothing. The help child takes the collider's 3
		// by 3 size with z 1 and is gone after a second.
		t.DoHelp();
		Assert.Equal(Gameplay.HelpMode.Lightning, t.helpMode);
		Assert.Equal(1, t.transform.childCount);
		Assert.Equal(new Vector3(3, 3, 1), t.transform.GetChild(0).localScale);
		Player.Seconds(1);
		Assert.Equal(0, t.transform.childCount);
		t.Pause();
		// A paused task shows no help.
		t.DoHelp();
		Assert.Equal(0, t.transform.childCount);
	}
}
