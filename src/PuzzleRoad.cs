/*
 * Runs a puzzle where the player taps road parts in order, and each selection must match
 * rightSequence. onPlay wires every part back to this component, then holds input blocked with
 * indexCurrent at int.MaxValue until the appearance animation and optional foreword act finish.
 * Once the last slot fills, each part moves to its position and calls MoveToFinish; when all have
 * arrived, TestParts checks the order. On success it unblocks the Goal and runs the encore; on
 * failure each part shakes, returns home and calls MoveFromFinish, and after the last one the
 * puzzle resets.
 */
using UnityEngine;

public class PuzzleRoad : Gameplay {
	[Header("Puzzle Road")]
	public UnityEngine.Object foreword;
	public UnityEngine.Object encore;
	public GameObject coastLeft;
	public GameObject coastRight;
	public PuzzleRoadPosition[] positions;
	public PuzzleRoadPart[] parts;
	public PuzzleRoadPart[] rightSequence;
	[Header("Sounds")]
	public AudioClip soundFail;
	public AudioClip soundPartTap;
	public float partsSpeedTo = 3.0f;
	public float partsSpeedFrom = 5.0f;
	int indexCurrent;
	PuzzleRoadPart[] selectedParts;
	/// <summary>
	/// Counts arrivals at the finish positions, so the check runs only after every moving part has
	/// landed.
	/// </summary>
	int countMoveToFinish;
	/// <summary>
	/// Counts parts returning after a wrong answer, so the reset waits for every part.
	/// </summary>
	int countShowWrong;
	
	//--------------------------------------------------------
	public override void onPlay()
	{
		if (isFastForward){
			// Fast-forward skips the puzzle and finishes the act at once.
			Complete();
		}
		else{
			this.gameObject.SetActive(true);
			for(int i = 0; i<parts.Length; i++){
				PuzzleRoadPart part = parts[i];
				part.puzzleRoad = this;
				part.indexPart = i;
				part.speedTo = partsSpeedTo;
				part.speedFrom = partsSpeedFrom;
			}
			ResetPuzzle();
			// Blocks selection while the puzzle appears, overriding the 0 that ResetPuzzle just
			// set; ForewordComplete sets it back to 0.
			indexCurrent = int.MaxValue;
			StandardAnimations.DoAppearance(gameObject, 1.0f,"AppearanceFinish", false);
		}
	}
	
	//--------------------------------------------------------
	public void AppearanceFinish()
	{
		if (foreword != null){
			IAct fwd = ActFunctions.ConvertObject(foreword);
			// Passes this object's name and a method name, so the foreword act calls
			// ForewordComplete once it ends.
			if (fwd!=null)fwd.Play(name, "ForewordComplete", false);
		}
		else{
			ForewordComplete();
		}
	}
	
	//--------------------------------------------------------
	public void ForewordComplete()
	{
		PauseButton button = GameObject.Find("Pause Button").GetComponent<PauseButton>();
    	button.SetFullscreenGameplay(true);
		indexCurrent = 0;
	}
	
	//--------------------------------------------------------
	public void EncoreComplete()
	{
		StandardAnimations.DoVanishing(gameObject, 1.0f,"Complete", false);
		
		PauseButton button = GameObject.Find("Pause Button").GetComponent<PauseButton>();
    	button.SetFullscreenGameplay(false);
	}
	
	//--------------------------------------------------------
	public override void onComplete()
	{
		this.gameObject.SetActive(false);		
	}
	
	//--------------------------------------------------------
	protected void ResetPuzzle()
	{
		foreach (PuzzleRoadPart part in parts) {
			part.Reset();
		}
		indexCurrent = 0;
	}
	
	//--------------------------------------------------------
	public void TestParts()
	{
		bool test = true;
		// indexCurrent equals selectedParts.Length here, so every chosen slot is compared with
		// rightSequence at the same index.
		for(int i = 0; i<indexCurrent;i++){			
			if(selectedParts[i]!=rightSequence[i]){
				test = false;
			}
		}
		if (test){
			Sound.Instance.Play(completeSound, 1.0f);
			isPlayComplete = false;
			for(int i = 0; i<indexCurrent; i ++){
				selectedParts[i].ShowRight();
			}
			GameObject.Find("Goal").GetComponent<Goal>().SetBlock(false);
			if (encore != null){
				IAct encoreAct = ActFunctions.ConvertObject(encore);
				if (encoreAct!=null)encoreAct.Play(name, "EncoreComplete", false);
			}
			else{
				EncoreComplete();
			}
		}
		else{
			Sound.Instance.Play(soundFail, 1.0f);
			countShowWrong = 0;
			for (int i = 0; i<indexCurrent; i ++){
				selectedParts[i].ShowWrong();
			}
			// Blocks further taps until MoveFromFinish has seen every part return and ResetPuzzle
			// restores 0.
			indexCurrent = int.MaxValue;
		}
	}
	
	//--------------------------------------------------------
	public bool SelectPuzzlePart(PuzzleRoadPart part)
	{
		bool result = false;
		// The index check also rejects taps while indexCurrent is int.MaxValue.
		if (indexCurrent<selectedParts.Length){
			result = true;
			for(int i = 0; i<indexCurrent; i++){
				// A part already chosen this round is rejected, so repeated calls for the same
				// part return false.
				if(selectedParts[i] == part){
					result = false;
				}
			}
			if(result){
				Sound.Instance.Play(soundPartTap, 1.0f);
				selectedParts[indexCurrent] = part;
				indexCurrent++;
				// With three entries in rightSequence, the third accepted tap makes indexCurrent
				// 3, starts three moves, and the third MoveToFinish call runs TestParts.
				if(indexCurrent==selectedParts.Length){
					countMoveToFinish = 0;									
					for(int i = 0; i<indexCurrent; i++){
						StandardAnimations.DoMoveFromToTime(selectedParts[i].gameObject
							, selectedParts[i].transform.localPosition
							, positions[i].transform.localPosition
							, partsSpeedTo, gameObject, "MoveToFinish", false);
					}
				}
			}
		}
		return result;
	}
	
	//--------------------------------------------------------
	public void MoveToFinish()
	{
		countMoveToFinish++;
		if (countMoveToFinish==selectedParts.Length){
			TestParts();
		}
	}
	
	//--------------------------------------------------------
	public void MoveFromFinish()
	{
		countShowWrong++;
		if (countShowWrong==selectedParts.Length){
			ResetPuzzle();
		}
	}
	
	//--------------------------------------------------------
	protected new void Awake()
	{
		base.Awake();
		gameObject.SetActive(false);
		// The number of selections per attempt is fixed by rightSequence's length.
		selectedParts = new PuzzleRoadPart[rightSequence.Length];
	}
}
