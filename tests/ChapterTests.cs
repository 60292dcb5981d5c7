/*
 * Registers three scenes and loads "Chapter 1". That scene's controller plays an opening cutscene
 * (a 1 s monolog line, then silence) and then a door that ends the act when tapped. The test
 * checks the monolog, the scene and act counters kept by Game, and that finishing the door loads
 * "Chapter 2".
 */
using UnityEngine;
using UnityEngine.UI;
using TouchScript.Gestures;
using Xunit;

public class ChapterTests
{
	[Fact]
	public void ChapterPlaysItsActsInOrderSavesProgressAndLoadsTheNextLevel()
	{
		Host.Reset();
		Tap door = null;
		Player.AddScene("empty", () => Host.Add<SceneManager>("SceneManager"));
		Player.AddScene("Chapter 1", () =>
		{
			Hud h = Host.Chapter();
			CutsceneDesc opening = Host.Cutscene("Opening",
				new CutsceneDesc.Stage { Tag = "Monolog", Function = "Say", TextID = 1003, Delay = 1f },
				new CutsceneDesc.Stage { Tag = "Monolog", Function = "ShutUp" });
			door = Host.Add<Tap>("Door", h.Root);
			door.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
			door.gameObject.AddComponent<TapGesture>();
			Host.Controller(h, "Chapter 2", opening, door.gameObject);
			h.Root.gameObject.SetActive(true);
		});
		Player.AddScene("Chapter 2", () => Host.Make("Chapter 2"));
		Player.Load("Chapter 1");

		Text text = GameObject.Find("Monolog Text").GetComponent<Text>();
		Assert.Equal("Getting ready to scream!", text.text);
		Assert.Equal(1, Game.GetCurrentScene());
		Assert.Equal(0, Game.GetCurrentAct());
		// A tap during the opening cutscene doesn't complete the door.
		Host.Tap(door.transform.position);
		Assert.NotEqual(Gameplay.Status.Complete, door.GameplayStatus);

		// After 1.1 s the 1 s line is over, the monolog is hidden and act 1 is running.
		Player.Seconds(1.1f);
		Assert.False(text.gameObject.activeInHierarchy);
		Assert.Equal(Gameplay.Status.InProcess, door.GameplayStatus);
		Assert.Equal(1, Game.GetCurrentAct());

		// This tap completes the door; three frames later "Chapter 2" is loaded and the act count
		// is 2.
		Host.Tap(door.transform.position);
		Player.Frames(3);
		Assert.Equal("Chapter 2", Application.loadedLevelName);
		Assert.Equal(2, Game.GetCurrentAct());
	}
}
