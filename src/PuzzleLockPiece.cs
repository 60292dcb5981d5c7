/*
 * Forwards a tap on one lock button to PuzzleLock.OnClick with this button's index.
 */
using System;

public class PuzzleLockPiece : Tap
{

    public PuzzleLock puzzleLock;
    public int index;

    public override void OnTapped(object obj, System.EventArgs e)
    {
        puzzleLock.OnClick(index);
    }
}
