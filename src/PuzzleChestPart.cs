/*
 * Defines a puzzle tile that turns a quarter turn when tapped, and its edge pieces. After each
 * turn the tile shifts its four edge references to match their new positions and asks PuzzleChest
 * to retest the board. Each edge object compares its sprite name with a neighbor's sprite and
 * records the match in isRight, which the tile combines into its own stroke color.
 */
using UnityEngine;
using System;

public class PuzzleChestPart : Tap
{
	public enum Directions
	{
		None,
		Clockwise,
		AntiClockwise,
	}

	public enum Edges
	{
		None,
		Ring,
		Circle,
		Diamond,
		Square
	}

	[Header("Puzzle Chest Part")]
	public Directions direction = Directions.Clockwise;
	public PuzzleChestPartEdge EdgeUp;
	public PuzzleChestPartEdge EdgeRight;
	public PuzzleChestPartEdge EdgeDown;
	public PuzzleChestPartEdge EdgeLeft;
	public SpriteRenderer stroke;
	public PuzzleChest puzzleChest;
	public float rotateTime;

	/// <summary>
	/// A None direction neither rotates nor plays the sound.
	/// </summary>
	public override void OnTapped(object obj, System.EventArgs e)
	{
		bool play = true;
		switch (direction)
		{
			case Directions.Clockwise:
				StandardAnimations.DoRotate(this.gameObject, new Vector3(0, 0, -90f), rotateTime, "AfterRotate", false);
				break;
			case Directions.AntiClockwise:
				StandardAnimations.DoRotate(this.gameObject, new Vector3(0, 0, 90f), rotateTime, "AfterRotate", false);
				break;
			default:
				play = false;
				break;
		}
		if (play)
		{
			Sound.Instance.Play(puzzleChest.soundRotate, 1f);
		}
	}

	public void Test()
	{
		// A tile counts as right only when all four of its edges are flagged as matching;
		// GetColor(1) marks it and GetColor(0) is used otherwise.
		bool right = EdgeUp.isRight && EdgeRight.isRight && EdgeDown.isRight && EdgeLeft.isRight;
		if (right)
		{
			stroke.color = stroke.color.GetColor(1);
		}
		else
		{
			stroke.color = stroke.color.GetColor(0);
		}
	}

	protected void Awake()
	{
		base.Awake();
		stroke.color = stroke.color.GetColor(0);
	}

	private void AfterRotate()
	{
		// Runs when the animation ends. Clockwise, the edge that was on the left now faces up, so
		// Up takes Left, Left takes Down, Down takes Right, and Right takes the old Up;
		// anticlockwise shifts the other way.
		switch (direction)
		{
			case Directions.Clockwise:
				PuzzleChestPartEdge t = EdgeUp;
				EdgeUp = EdgeLeft;
				EdgeLeft = EdgeDown;
				EdgeDown = EdgeRight;
				EdgeRight = t;

				break;
			case Directions.AntiClockwise:
				PuzzleChestPartEdge tt = EdgeUp;
				EdgeUp = EdgeRight;
				EdgeRight = EdgeDown;
				EdgeDown = EdgeLeft;
				EdgeLeft = tt;
				break;
			default:
				break;
		}
		// The retest must come after the swap so DoTest compares the edges in their new positions.
		puzzleChest.DoTest();
    }
}

public class PuzzleChestPartEdge : MonoBehaviour
{
	public bool isRight;
	public SpriteRenderer stroke;
	public void Start()
	{
		stroke.color = stroke.color.GetColor(0);
	}

	/// <summary>
	/// Edges match when the sprites on their own SpriteRenderers have the same name; the stroke
	/// renderer is not compared.
	/// </summary>
	public bool test(PuzzleChestPartEdge edge)
	{
		return (this.GetComponent<SpriteRenderer>().sprite.name == edge.GetComponent<SpriteRenderer>().sprite.name);
	}

	/// <summary>
	/// Stores the match result in isRight as well as in the stroke color, since
	/// PuzzleChestPart.Test reads the flag.
	/// </summary>
	public void StrokeHide()
	{
		isRight = false;
		stroke.color = stroke.color.GetColor(0);
	}
	public void StrokeShow()
	{
		isRight = true;
		stroke.color = stroke.color.GetColor(1);
	}
}
