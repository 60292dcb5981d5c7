/*
 * Scrolls a row of copies of a background sprite sideways and wraps each tile that crosses the
 * edge back to the far side. StartLeft, StartCenter and StartRight fill the backs array and set
 * the wrap edge xMax. StartCenter lays out a centred row. StartLeft and StartRight lay out count
 * clones beside an end piece placed at x 0. Update moves every tile by speed each frame while
 * isMove is set. FinishLeft and FinishRight change state, and the next tile that crosses the edge
 * then swaps in the left piece or drops tiles from the row.
 */
using UnityEngine;

public class MovingBack : MonoBehaviour {
	public GameObject left;
	public GameObject center;
	public GameObject right;
	public int count;
	public float speed;
	public bool isMove;

	private GameObject[] backs = new GameObject[0];

	private float xMax;

	private enum State {
		None,
		StartLeft,
		StartCenter,
		StartRight,
		Go,
		Pause,
		FinishLeftBegin,
		FinishLeftEnd,
		FinishRight,
		Stop,
	}
	private State state;

	public void SetSpeed(EventArgs args) {
		// A zero x component is ignored and speed keeps its old value, so this call can never stop
		// the scroll.
		if (args.Vector.x != 0f) {
			speed = args.Vector.x;
		}
	}

	public void StartLeft(EventArgs args) {
		left.SetActive(true);
		center.SetActive( true );
		right.SetActive( false );

		// One slot more than count: the clones fill indices 0 to count-1, and the left end piece
		// goes in the last slot.
		backs = new GameObject[count + 1];
		for (int i = 0; i < count; i++) {
			GameObject back = Instantiate(center);
			back.transform.parent = center.transform.parent;
			backs[i] = back;
		}
		// The template is hidden only after cloning, so the clones are created active while the
		// template itself stays out of view.
		center.SetActive( false );
		backs[count] = left;

		float xWidth = center.GetComponent<SpriteRenderer>().sprite.bounds.size.x;

		// xMax is half the width of count tiles: with count 4 and a sprite width of 2, tiles wrap
		// once they pass x 4 or x -4.
		xMax = (0.5f * count) * xWidth;

		float x = 0.0f;
		float z = center.transform.localPosition.z;
		for (int i = 0; i < count; i++) {
			// The clones sit to the right of the left piece at one, two, and up to count widths
			// from 0.
			backs[i].transform.localPosition = new Vector3(x + (i + 1) * xWidth, 0f, z);
		}
		backs[count].transform.localPosition = new Vector3(x, 0f, z);

		isMove = true;
	}

	public void StartCenter(EventArgs args) {
		left.SetActive(false);
		center.SetActive( true );
		right.SetActive( false );

		backs = new GameObject[count];
		backs[0] = center;
		for (int i = 1; i < count; i++) {
			GameObject back = Instantiate(center);
			back.transform.parent = center.transform.parent;
			backs[i] = back;
		}

		float xWidth = center.GetComponent<SpriteRenderer>().sprite.bounds.size.x;

		xMax = (0.5f * count) * xWidth;

		// Offsets the first tile so the row is centred on 0: with count 3 and width 2, x starts at
		// -2 and the tiles land at -2, 0 and 2.
		float x = -0.5f * xWidth * (count - 1);
		float z = center.transform.localPosition.z;
		for (int i = 0; i < count; i++) {
			backs[i].transform.localPosition = new Vector3(x + i * xWidth, 0f, z);
		}

		isMove = true;
	}

	public void StartRight(EventArgs args) {
		left.SetActive(false);
		center.SetActive( true );
		right.SetActive( true );

		backs = new GameObject[count + 1];
		for (int i = 0; i < count; i++) {
			GameObject back = Instantiate(center);
			back.transform.parent = center.transform.parent;
			backs[i] = back;
		}
		center.SetActive( false );
		backs[count] = right;

		float xWidth = center.GetComponent<SpriteRenderer>().sprite.bounds.size.x;

		xMax = (0.5f * count) * xWidth;

		float x = 0.0f;
		float z = center.transform.localPosition.z;
		for (int i = 0; i < count; i++) {
			// Mirrors StartLeft, so the clones extend to the left of the right piece.
			backs[i].transform.localPosition = new Vector3(x - (i + 1) * xWidth, 0f, z);
		}
		backs[count].transform.localPosition = new Vector3(x, 0f, z);

		isMove = true;
	}

	public void Go(EventArgs args) {
		isMove = true;
	}

	public void Stay(EventArgs args) {
		isMove = false;
	}

	public void FinishLeft(EventArgs args) {
        Debug.Log("FinishLeft");
		state = State.FinishLeftBegin;
	}

	public void FinishRight(EventArgs args) {
		state = State.FinishRight;
	}

	void Update () {
		if (isMove && state != State.Stop) {
			float xDelta = speed * Time.deltaTime;
			float xSign = Mathf.Sign( speed );
			// The edge on the side of travel: Mathf.Sign returns 1 for zero, so a speed of 0 uses
			// +xMax.
			float xSignxMax = xSign * xMax;
			int indexFinish = -1;
			bool destroyed = false;
			int i = 0, backCount = backs.Length;
			while (i < backCount) {
				Transform back = backs[i].transform;
				float x = back.localPosition.x + xDelta;
				// A tile that is still short of the edge in the direction of travel simply moves.
				if ((0f <= xSign && x < xSignxMax) || (xSign < 0f && xSignxMax < x)) {
					back.localPosition = new Vector3(x, back.localPosition.y, back.localPosition.z);
				}
				else {
					switch (state) {
						// After FinishLeft, the first tile to cross is destroyed and the left
						// piece takes its slot, one row width (2 × xMax) behind the crossing
						// point; later crossings are handled as removals.
						case State.FinishLeftBegin:
						left.SetActive(true);
						left.transform.localPosition = new Vector3(x - 2.0f * xSignxMax, back.localPosition.y, back.localPosition.z);
						Destroy(backs[i]);
						backs[i] = left;
						state = State.FinishLeftEnd;
						break;
						case State.FinishLeftEnd:
						// Remembers a removed tile's slot so it can be swapped to the end before
						// the shrink; a tile that is already last needs no swap.
						if (i !=  backCount - 1) {
							indexFinish = i;
						}
						Destroy( back.gameObject );
						destroyed = true;
						// Once the only remaining tile crosses the edge, scrolling stops.
						if (backCount == 1) {
							isMove = false;
						}
						break;
						case State.FinishRight:
						break;
						default:
						// Wraps the tile by one row width: with xMax 4, a tile moving right to 4.1
						// jumps to -3.9. The slot at index count, which holds the end piece after
						// StartLeft or StartRight, is not wrapped but marked for removal.
						if (i != this.count) {
							back.localPosition = new Vector3(x - 2.0f * xSignxMax, back.localPosition.y, back.localPosition.z);
						}
						else {
							destroyed = true;
						}
						break;
					}
				}
				++i;
			}
			// In the final phase, scrolling stops as soon as the left piece reaches or passes 0 on
			// the side of travel.
			if (state == State.FinishLeftEnd && 0f <= xSign * left.transform.localPosition.x) {
				isMove = false;
			}
			// Moves the removed slot to the end of the array so the resize below cuts that slot
			// off.
			if (indexFinish != -1) {
				GameObject tmp = backs[indexFinish];
				backs[indexFinish] = backs[backs.Length - 1];
				backs[backs.Length - 1] = tmp;
			}
			// The array shrinks by one per frame: the last element is deactivated and then
			// dropped.
			if (destroyed) {
				int newSize = backs.Length - 1;
				backs[newSize].SetActive( false );
				System.Array.Resize( ref backs, newSize );
			}
		}
	}
}
