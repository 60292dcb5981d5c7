using UnityEngine;

/// <summary>
/// Represents one tappable road piece. It remembers its start position and collider, shows a
/// highlight while selected, and on a tap asks its PuzzleRoad whether it may join the sequence.
/// PuzzleRoad sets its back reference, index and speeds before use, resets it through Reset, and
/// calls ShowRight or ShowWrong after checking. ShowWrong ends by moving the piece home and
/// notifying PuzzleRoad through MoveFromFinish.
/// </summary>
public class PuzzleRoadPart : Tap {
	[Header("Puzzle Road Part")]
	public int indexPart;
	public PuzzleRoad puzzleRoad;
	public SpriteRenderer highlight;
	public float speedTo = 1.0f;
	public float speedFrom = 2.0f;
	Vector3 positionStart;
	Collider2D puzzleCollider;
	bool isSelectFlag;

	//--------------------------------------------------------
	public bool IsSelect()
	{
		return isSelectFlag;
	}

	//--------------------------------------------------------
	public void SetSelect(bool value)
	{
		isSelectFlag = value;
		if (value){
			highlight.enabled = true;
			// Fades the highlight alpha from 0 to 1 over 0.1 seconds.
			StandardAnimations.DoChangeAlpha(highlight, 0.1f,0.0f, 1.0f, null, false);
		}
		else{
			// Fades the highlight out, then HighlightOff disables it.
			StandardAnimations.DoVanishing(highlight.gameObject, 0.1f,gameObject,"HighlightOff", false);
		}
		// After an accepted tap this call finds the part already recorded, or the sequence full,
		// and so returns false without changing anything.
		puzzleRoad.SelectPuzzlePart(this);		
	}

	//--------------------------------------------------------
	public override void OnTapped(object obj, System.EventArgs e)
	{
		if (!IsSelect()){
			// Only unselected parts ask the puzzle, and the highlight turns on only when the
			// puzzle accepts the part.
			if (puzzleRoad.SelectPuzzlePart(this)){
				SetSelect(true);
				highlight.enabled = true;
			}
		}
	}

	//--------------------------------------------------------
	public void HighlightOff()
	{
		highlight.enabled = false;
		Renderer renderer = highlight.GetComponent<Renderer>();
		if(renderer != null){
			// Restores full alpha on the disabled highlight, so the next fade-in starts from a
			// fully opaque material.
			renderer.material.color = new Color( renderer.material.color.r
			                                    , renderer.material.color.g, renderer.material.color.b,1.0f);
		}
	}

	//--------------------------------------------------------
	public void Reset()
	{
		// Puts the part back where Awake found it and makes it tappable again.
		transform.localPosition = positionStart;
		puzzleCollider.enabled = true;
		ResetState();
		Play(null, null, false);
	}

	//--------------------------------------------------------
	protected void Awake () {
		base.Awake();
		puzzleCollider = GetComponent<Collider2D>();
		positionStart = transform.localPosition;
		isSelectFlag = false;
		HighlightOff();
	}

	//--------------------------------------------------------
	public void ShowRight() {	
		SetSelect(false);
		DoScale();
	}

	//--------------------------------------------------------
	public void ShowWrong() {
		SetSelect(false);
		StandardAnimations.DoVibration(gameObject, "ShowWrongVibrationFinish", false);
	}
	
	//--------------------------------------------------------
	public void ShowWrongVibrationFinish() {
		// Moves back to the start position at speedFrom, then calls MoveFromFinish on the puzzle
		// object, which resets the puzzle after the last part returns.
		StandardAnimations.DoMoveFromToTime(gameObject, transform.localPosition, positionStart, speedFrom, puzzleRoad.gameObject,"MoveFromFinish", false);
	}

}
