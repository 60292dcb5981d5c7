/*
 * Runs an endless slideshow that takes turns between two images. Each step slides the outgoing
 * image from positionFinish to positionAfter and slides the incoming one from positionStart to
 * positionFinish with the next sprite. When that move ends it calls DelayShow, which waits
 * timeDelay and calls NextPicture again. This loop of NextPicture, then DelayShow, then
 * NextPicture keeps running while the object is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlideShow : MonoBehaviour
{
    public Image imageA;
    public Image imageB;
    public Sprite[] pictures;

    public Vector3 positionStart;
    public Vector3 positionFinish;
    public Vector3 positionAfter;
    public float timeShow;
    public float timeDelay;

    private Image imageCurrent;
    private Image imagePrevious;
    private int indexPicture;

    protected void Start()
    {
        // Starting at -1 makes the first NextPicture show pictures[0].
        indexPicture = -1;
        imageCurrent = null;
        imagePrevious = null;

        imageA.transform.localPosition = positionStart;
        imageB.transform.localPosition = positionStart;

        NextPicture();
    }

    protected void DelayShow()
    {
        Invoke("NextPicture", timeDelay);
    }

    protected void NextPicture()
    {
        // Skipped on the first call, when nothing is showing yet.
        if (imageCurrent != null)
        {
            StandardAnimations.DoMoveFromTo(imageCurrent.gameObject, positionFinish, positionAfter, timeShow, null, false);
        }

        imagePrevious = imageCurrent;
        if (imageCurrent == imageA)
        {
            imageCurrent = imageB;
            imagePrevious = imageA;
        } else
        {
            imageCurrent = imageA;
            imagePrevious = imageB;
        }

        // Higher sibling index draws later, so the incoming image renders over the outgoing one.
        imageCurrent.transform.SetSiblingIndex(1);
        imagePrevious.transform.SetSiblingIndex(0);

        // Wraps around the array, so with 3 pictures the order is 0, 1, 2, 0. The array must not
        // be empty, because the modulo divides by its length.
        indexPicture = (indexPicture + 1) % pictures.Length;
        imageCurrent.sprite = pictures[indexPicture];
        StandardAnimations.DoMoveFromTo(imageCurrent.gameObject, positionStart, positionFinish, timeShow, gameObject, "DelayShow", false);
    }
}
