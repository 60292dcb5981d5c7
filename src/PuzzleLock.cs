/*
 * Runs a combination lock whose pieces each cycle through a list of sprites when tapped. onPlay
 * shows the puzzle, sets every piece to its first sprite, scales it to the button spacing and
 * plays the appearance animation. Each tap from a PuzzleLockPiece reaches OnClick, which advances
 * that piece's sprite and checks whether every piece now shows the sprite at its rightIndex. If
 * so, the optional encore act plays, then the puzzle vanishes and completes.
 */
using System;
using UnityEngine;

public class PuzzleLock : Gameplay
{
    [Header("Puzzle Lock")]
    public Piece[] pieces;

    public UnityEngine.Object encore;

    /// <summary>
    /// Horizontal spacing of the first two buttons, used as the on-screen width of every piece
    /// sprite; it needs at least two pieces.
    /// </summary>
    private float width;


    public AudioClip soundTap;

    [Serializable]
    public struct Piece
    {
        public PuzzleLockPiece button;
        public SpriteRenderer spriteRenderer;
        public Sprite[] sprites;
        /// <summary>
        /// Index into sprites that counts as correct for this piece.
        /// </summary>
        public int rightIndex;
    }


    protected void Awake()
    {
        base.Awake();

        gameObject.SetActive(false);

        width = pieces[1].button.transform.position.x - pieces[0].button.transform.position.x;
    }

    // play act
    public override void onPlay()
    {
        if (isFastForward)
        {
            Complete();
        }
        else
        {
            gameObject.SetActive(true);

            for (int index = 0, countIndex = pieces.Length; index < countIndex; ++index)
            {
                Piece currentPiece = pieces[index];
                currentPiece.spriteRenderer.sprite = currentPiece.sprites[0];
                // Uniform scale that makes the sprite exactly width wide; e.g. width 1.5 and a
                // sprite 3 wide give scale 0.5.
                float coefficient = width / currentPiece.spriteRenderer.sprite.bounds.size.x;
                currentPiece.spriteRenderer.transform.localScale = new Vector3(coefficient, coefficient, 1);
            }

            StandardAnimations.DoAppearance(gameObject, 1.0f, "AppearanceFinish");
        }
    }

    public void AppearanceFinish()
    {
    }

    // pause act
    public override void onPause()
    {
    }

    // complete act
    public override void onComplete()
    {
        gameObject.SetActive(false);
    }

    public void OnClick(int index)
    {
        Sound.Instance.Play(soundTap, 1f);

        if(0 <= index && index < pieces.Length)
        {
            // Piece is a struct, so this is a copy, but spriteRenderer is a reference, so the
            // sprite change still reaches the scene.
            Piece currentPiece = pieces[index];
            int currentIndex = Array.IndexOf(currentPiece.sprites, currentPiece.spriteRenderer.sprite);

            if(-1 < currentIndex)
            {
                // Advances with wrap-around; e.g. with three sprites, index 2 goes back to 0.
                currentPiece.spriteRenderer.sprite = currentPiece.sprites[(currentIndex + 1) % currentPiece.sprites.Length];
                float coefficient = width / currentPiece.spriteRenderer.sprite.bounds.size.x;
                currentPiece.spriteRenderer.transform.localScale = new Vector3(coefficient, coefficient, 1);
            }
            else
            {
                Debug.LogError(string.Format("PuzzleLock::OnClick {0} Current sprite not found", index));
            }

            bool isSuccess = true;

            for (int indexPiece = 0, countPieces = pieces.Length; indexPiece < countPieces; ++indexPiece)
            {
                Piece iteratingCurrentPiece = pieces[indexPiece];
                // A sprite that is not in the list gives -1, which fails the match for any
                // non-negative rightIndex.
                int iteratingCurretnIndex = Array.IndexOf(iteratingCurrentPiece.sprites, iteratingCurrentPiece.spriteRenderer.sprite);

                if (iteratingCurrentPiece.rightIndex != iteratingCurretnIndex)
                {
                    isSuccess = false;
                    break;
                }
            }

            if (isSuccess)
            {
                if (this.encore != null)
                {
                    IAct encore = ActFunctions.ConvertObject(this.encore);
                    if (encore != null)
                    {
                        encore.Play(this.name, "EncoreComplete");
                    }
                }
                else
                {
                    EncoreComplete();
                }
            }
        }
        else
        {
            Debug.LogError(string.Format("Puzzle Lock OnClick index is {0} from {1}", index, pieces.Length));
        }
    }

    public void EncoreComplete()
    {
        StandardAnimations.DoVanishing(this.gameObject, 1.0f, "Complete");
    }
}
