/*
 * Data holder for one puzzle slot: the puzzle it belongs to and whether a part occupies it.
 */
using UnityEngine;

public class PuzzleChildrenCell : MonoBehaviour
{
    public PuzzleChildren puzzleChildren;
    public bool IsFilled;
}
