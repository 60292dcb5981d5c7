/*
 * Runs a 3x3 rotating-tile puzzle. DoTest compares the touching edges of neighboring tiles by
 * sprite, marks each edge and tile stroke as matched or not, and starts the vanishing animation
 * leading to Complete once every inner edge matches. Each tile calls DoTest again after its
 * rotation ends. The Goal object stays blocked while the puzzle is shown.
 */
using UnityEngine;

public class PuzzleChest : Gameplay
{
	[Header("Puzzle Chest")]
	public GameObject back;
	public PuzzleChestPart[] parts;
	public float rotateTime;
	public AudioClip soundRotate;

	public override void onPlay()
	{
		// Fast-forward skips the puzzle and completes at once.
		if (isFastForward)
		{
			Complete();
		}
		else
		{
			GameObject.Find("Goal").GetComponent<Goal>().SetBlock(true);
			this.gameObject.SetActive(true);
			// Tested before the appearance animation, so the strokes already show the starting
			// layout.
			DoTest();
			StandardAnimations.DoAppearance(this.gameObject, 1f, "AppearanceFinish", false);
		}
	}

	public void AppearanceFinish()
	{
		for (int i = 0, c = parts.Length; i < c; i++)
		{
			PuzzleChestPart p = parts[i];
			p.Play(null, null, false);
		}
	}

	public override void onComplete()
	{
		this.gameObject.SetActive(false);
		GameObject.Find("Goal").GetComponent<Goal>().SetBlock(false);
	}

	public void DoTest()
	{
		bool isComplete = true;

		// Border edges have no neighbor, so they are marked right every time. The parts array is
		// read as rows of three, with indexes 0 to 8 in reading order.
		for (int i = 0; i < 3; i++)
		{
			parts[i].EdgeUp.StrokeShow();
		}

		for (int i = 6; i < 9; i++)
		{
			parts[i].EdgeDown.StrokeShow();
		}

		for (int i = 0; i < 9; i += 3)		// left
		{
			parts[i].EdgeLeft.StrokeShow();
		}

		for (int i = 2; i < 9; i += 3)		// right
		{
			parts[i].EdgeRight.StrokeShow();
		}
		//---------- down - up
		for (int y = 0; y < 3; y++)
		{
			for (int i = 0; i < 2; i++)
			{
				// Pairs each tile with the one below it in column y. Example: column 1, row 0
				// compares parts[1] down with parts[4] up.
				int numThis = y + i * 3;
				int numDown = y + (i + 1) * 3;
				if (!parts[numThis].EdgeDown.test(parts[numDown].EdgeUp))
				{
					isComplete = false;
					parts[numThis].EdgeDown.StrokeHide();
					parts[numDown].EdgeUp.StrokeHide();
				}
				else
				{
					parts[numThis].EdgeDown.StrokeShow();
					parts[numDown].EdgeUp.StrokeShow();
				}
			}
		}

		//-------- right - left
		for (int x = 0; x < 2; x++)
		{
			for (int i = 0; i < 3; i++)
			{
				int numThis = x + i * 3;
				// Pairs each tile with its right neighbor in row i. Example: x=0, row 2 compares
				// parts[6] right with parts[7] left.
				int numRight = x + 1 + i * 3;
				if (!parts[numThis].EdgeRight.test(parts[numRight].EdgeLeft))
				{
					isComplete = false;
					parts[numThis].EdgeRight.StrokeHide();
					parts[numRight].EdgeLeft.StrokeHide();
				}
				else
				{
					parts[numThis].EdgeRight.StrokeShow();
					parts[numRight].EdgeLeft.StrokeShow();
				}
			}
		}

		// Runs after all edges are marked, because each part's Test reads the isRight flags set
		// above.
		for (int i = 0; i < 9; i++)
		{
			parts[i].Test();
		}
		if (isComplete)
		{
			Sound.Instance.Play(completeSound, 1f);
			// The complete sound is played here and isPlayComplete is cleared before Complete is
			// reached through DoVanishing.
			isPlayComplete = false;
			StandardAnimations.DoVanishing(this.gameObject, 1f, "Complete", false);
		}
	}

	protected void Awake()
	{
		base.Awake();
		this.gameObject.SetActive(false);
		// Gives each part its back-reference for DoTest and the shared rotation time.
		for (int i = 0, c = parts.Length; i < c; i++)
		{
			PuzzleChestPart p = parts[i];
			p.puzzleChest = this;
			p.rotateTime = rotateTime;
		}
	}
}
