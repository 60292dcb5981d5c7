/*
 * Runs a placement puzzle in which each draggable child must be dropped so that every one of its
 * parts lies on a cell. Awake links every cell and child back to this object, clears cell
 * occupancy, starts the children and gives them the shared sounds, then hides the puzzle until
 * onPlay. During play the Goal is blocked, the appearance animation leads to the optional foreword
 * act, and each successful drop calls DoTestChildren. When every child is on place, the optional
 * encore plays, then the vanishing animation and Complete, and onComplete unblocks the Goal.
 */
using System;
using UnityEngine;

public class PuzzleChildren : Gameplay
{

    [Header("Puzzle Children")]
    public UnityEngine.Object foreword;
    public UnityEngine.Object encore;
    public PuzzleChildrenCell[] cells;

    public PuzzleChildrenChild[] children;
    /// <summary>
    /// Snap radius: a part only matches a cell strictly closer than this distance.
    /// </summary>
    private float minDistanceBetweenCell = 1;

    [Header("Sounds")]
    public AudioClip soundTouch;
    public AudioClip soundStartDrag;
    public AudioClip soundSet;
    public AudioClip soundCancel;

    // play act
    public override void onPlay()
    {
        if (isFastForward)
        {
            Complete();
        }
        else
        {
            // Blocks the Goal while the puzzle is active; onComplete releases it.
            GameObject.Find("Goal").GetComponent<Goal>().SetBlock(true);
            gameObject.SetActive(true);
            StandardAnimations.DoAppearance(gameObject, 1.0f, "AppearanceFinish");
        }
    }

    public void AppearanceFinish()
    {
        if (this.foreword != null)
        {
            IAct foreword = ActFunctions.ConvertObject(this.foreword);
            if (foreword != null)
            {
                foreword.Play(name, "ForewordComplete");
            }
        }
        else
        {
            ForewordComplete();
        }
    }

    public void ForewordComplete()
    {
    }

    // complete act
    public override void onComplete()
    {
        gameObject.SetActive(false);

        GameObject.Find("Goal").GetComponent<Goal>().SetBlock(false);
    }

    /// <summary>
    /// Returns the nearest cell within minDistanceBetweenCell of the part, or null if there is
    /// none; e.g. cells 0.4 and 0.7 away give the 0.4 one, and a cell exactly 1 away is never
    /// chosen.
    /// </summary>
    public PuzzleChildrenCell GetCellFor(PuzzleChildrenChildPart childPart)
    {
        Vector3 curPosition = childPart.transform.position;
        float minDistance = minDistanceBetweenCell;
        PuzzleChildrenCell cell = null;


        for (int index = 0, countIndex = cells.Length; index < countIndex; ++index)
        {
            PuzzleChildrenCell currentCell = cells[index];
            float distance = Vector2.Distance(curPosition, currentCell.transform.position);
            if (distance < minDistance)
            {
                minDistance = distance;
                cell = currentCell;
            }
        }
        return cell;
    }

    /// <summary>
    /// Maps each part to its nearest cell in the same order as child.parts and returns null as soon
    /// as one part has no cell in range, so callers get either a full mapping or nothing.
    /// </summary>
    public PuzzleChildrenCell[] GetCellsFor(PuzzleChildrenChild child)
    {
        bool success = true;
        int countParts = child.parts.Length;

        PuzzleChildrenCell[] childrenCells = new PuzzleChildrenCell[child.parts.Length];

        for (int index = 0; index < countParts; ++index)
        {
            PuzzleChildrenCell cell = GetCellFor(child.parts[index]);
            if (cell)
            {
                childrenCells[index] = cell;
            }
            else
            {
                success = false;
                break;
            }
        }


        if (success)
        {
            return childrenCells;
        }
        else
        {
            return null;
        }
    }

    public void DoTestChildren()
    {
        // Every child is checked; a single child that is not on place keeps the puzzle unsolved.
        bool solved = true;

        for (int index = 0, countIndex = children.Length; index < countIndex; ++index)
        {
            PuzzleChildrenChild currentChild = children[index];
            if (false == currentChild.IsOnPlace())
            {
                solved = false;
            }
        }

        if (solved == true)
        {
            Sound.Instance.Play(completeSound, 1f);
            isPlayComplete = false;

            if (this.encore != null)
            {
                IAct encore = ActFunctions.ConvertObject(this.encore);
                if (encore != null)
                {
                    encore.Play(name, "EncoreComplete");
                }
            }
            else
            {
                EncoreComplete();
            }
        }
    }

    public void EncoreComplete()
    {
        StandardAnimations.DoVanishing(gameObject, 1.0f, "Complete");
    }

	protected void Awake ()
	{
        base.Awake();

        // Stays hidden until onPlay shows it with the appearance animation.
        gameObject.SetActive(false);

        for (int index = 0, countIndex = cells.Length; index < countIndex; ++index)
        {
            PuzzleChildrenCell currentCell = cells[index];
            currentCell.puzzleChildren = this;
            currentCell.IsFilled = false;
        }

        for (int index = 0, countIndex = children.Length; index < countIndex; ++index)
        {
            PuzzleChildrenChild currentChild = children[index];
            currentChild.puzzleChildren = this;
            currentChild.Play();
            currentChild.soundStartDrag = soundStartDrag;
            currentChild.soundTap = soundTouch;
            currentChild.soundSet = soundSet;
            currentChild.soundCancel = soundCancel;
        }
	}
}
