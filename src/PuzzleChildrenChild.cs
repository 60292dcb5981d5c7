/*
 * Makes one puzzle child draggable and snaps it onto cells when it is released. Starting a drag
 * frees the cells the child held. On release, DragnDropCanceled asks PuzzleChildren for a cell
 * under every part and snaps the child there if none of those cells is filled; otherwise it plays
 * the cancel sound and sends the child back to its start position. A MetaGesture on the same
 * object, made friendly with the pan gesture, plays the tap sound when a touch begins.
 */
using System;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;

public class PuzzleChildrenChild : DragAndDrop
{
    [Header("Puzzle Children Child")]
    public PuzzleChildren puzzleChildren;
    public PuzzleChildrenChildPart[] parts;

    [Header("Sounds")]
    public AudioClip soundTap;
    public AudioClip soundSet;
    public AudioClip soundCancel;

    private Vector3 childStartPosition;

    /// <summary>
    /// Cells this child occupies, or null when it is not placed; IsOnPlace reads this value.
    /// </summary>
    private PuzzleChildrenCell[] cellsCurrent;


    MetaGesture metaGesture;

    public override bool targetPositionTest(Vector3 position)
    {
        return false;
    }

    public override bool DragnDropStarted()
    {
        // reset cells
        if (cellsCurrent != null)
        {
            // Freeing the held cells first lets the child be dropped back on the same spot without
            // its own cells counting as filled.
            for (int index = 0, countIndex = cellsCurrent.Length; index < countIndex; ++index)
            {
                PuzzleChildrenCell currentCell = cellsCurrent[index];
                currentCell.IsFilled = false;
            }
        }


        return true;
    }

    public override bool DragnDropCanceled()
    {
        PuzzleChildrenCell[] cells = puzzleChildren.GetCellsFor(this);

        if (cells != null)
        {
            // A single filled cell rejects the whole placement, so a child is never placed partly.
            bool isCancel = false;
            for (int index = 0, countIndex = cells.Length; index < countIndex; ++index)
            {
                PuzzleChildrenCell currentCell = cells[index];
                if (currentCell.IsFilled)
                {
                    isCancel = true;
                    break;
                }
            }

            if (isCancel)
            {
                cells = null;
            }
        }

        if (cells != null)
        {
            Sound.Instance.Play(soundSet, 1f);
            SetOnPosition(cells);
        }
        else
        {
            Sound.Instance.Play(soundCancel, 1f);
            this.transform.position = childStartPosition;
            cellsCurrent = null;
        }

        return false;
    }

    public bool IsOnPlace()
    {
        return cellsCurrent != null;
    }

    protected void OnTouchBegan2(object obj, System.EventArgs e)
    {
        Sound.Instance.Play(soundTap, 1f);
    }

    private void SetOnPosition(PuzzleChildrenCell[] cells)
    {
        for (int index = 0, countIndex = cells.Length; index < countIndex; ++index)
        {
            PuzzleChildrenCell currentCell = cells[index];
            currentCell.IsFilled = true;
        }

        // Shifts the whole child by the gap between its first part and its first cell; e.g. child
        // at (0,0), part at (1,0) and cell at (1.3,0.2) give (0.3,0.2).
        Vector3 targetPosition = this.transform.position + cells[0].transform.position - parts[0].transform.position;
        // Set before DoTestChildren so this child already counts as on place in the solve check.
        cellsCurrent = cells;
        puzzleChildren.DoTestChildren();

        this.transform.position = targetPosition;
    }

    // Awake is called when the script instance is being loaded.
    protected new void Awake()
    {
        base.Awake();

        childStartPosition = this.transform.position;

        metaGesture = GetComponent<MetaGesture>();
        if (null == metaGesture)
        {
            metaGesture = gameObject.AddComponent<MetaGesture>();
        }
        if (metaGesture != null)
        {
            metaGesture.AddFriendlyGesture(GetComponent<SimplePanGesture>());
        }
    }

    // This function is called when the behaviour becomes enabled or active
    protected new void OnEnable()
    {
        base.OnEnable();
        if (metaGesture != null)
        {
            metaGesture.TouchBegan += OnTouchBegan2;
        }
    }

    // This function is called when the behaviour becomes disabled or inactive.
    protected new void OnDisable()
    {
        base.OnDisable();
        if (metaGesture != null)
        {
            metaGesture.TouchBegan -= OnTouchBegan2;
        }
    }
}
