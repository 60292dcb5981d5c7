/*
 * Detects a rubbing gesture on this object's box. It adds up the length of pan segments that touch
 * or pass near the box, plays the Jump animation once the sum passes a threshold, and returns to
 * Idle and clears the sum when the pan ends.
 */
using UnityEngine;

using TouchScript.Behaviors;
using TouchScript.Layers;
using TouchScript.Gestures.Simple;

public class FesteRub : MonoBehaviour
{

    public Animator animatorFeste;
    /// <summary>
    /// A segment shorter than this is ignored; a longer one adds its length in units of this value.
    /// With 0.1, a 0.25 segment adds 2.5, so a threshold of 10 needs about four such moves.
    /// </summary>
    public float rubForse = 0.1f;
    public float rubActivationThreshold = 10;
    /// <summary>
    /// Builds up across Panned events and is cleared only in onPanCompleted.
    /// </summary>
    float rubSumm;

    //---------------------------------------------------------------------
    private FesteRubStates state = FesteRubStates.Idle;

    //---------------------------------------------------------------------
    void OnEnable()
    {
        GetComponent<SimplePanGesture>().Panned += onPanned;
        GetComponent<SimplePanGesture>().PanCompleted += onPanCompleted;

        state = FesteRubStates.Idle;
    }

    //---------------------------------------------------------------------
    void OnDisable()
    {
        GetComponent<SimplePanGesture>().Panned -= onPanned;
        GetComponent<SimplePanGesture>().PanCompleted -= onPanCompleted;
    }

    //---------------------------------------------------------------------
    void onPanned(object sender, System.EventArgs e)
    {
        var gesture = sender as SimplePanGesture;
        var point = (Vector2)gesture.WorldTransformCenter;
        var prePoint = (Vector2)gesture.PreviousWorldTransformCenter; 

        float magnitude = -1;

        BoxCollider2D boxCollider2D = GetComponent<BoxCollider2D>();
        // A segment counts if either end lies inside the box or if the line through it passes
        // close to the object's centre.
        if (boxCollider2D.OverlapPoint(point) || boxCollider2D.OverlapPoint(prePoint) ||
            IntersectionTest(point, prePoint, (Vector2)transform.position, boxCollider2D.size))
        {
            magnitude = Vector2.Distance(point, prePoint);

            if (rubForse <= magnitude) rubSumm += magnitude / rubForse;
        }
        
        // Checking Idle makes Jump start only once per pan, even as the sum keeps growing.
        if (state == FesteRubStates.Idle && rubActivationThreshold < rubSumm)
	    {
            animatorFeste.Play("Jump");
            state = FesteRubStates.Jump;
	    }
    }

    //---------------------------------------------------------------------
    void onPanCompleted(object sender, System.EventArgs e)
    {
        if (state == FesteRubStates.Jump)
        {
                animatorFeste.Play("Idle");
                state = FesteRubStates.Idle;
        }
        // Resetting here means each new pan has to reach the threshold from zero.
        rubSumm = 0;
    }

    //Проверка пересечения линии с прямоугольником
    //---------------------------------------------------------------------
    private static bool IntersectionTest(Vector2 a, Vector2 b, Vector2 c, Vector2 size)
    {
        float angle = Vector2.Angle(c - a, b - a);
        float sine = Mathf.Sin(angle * Mathf.Deg2Rad);
        float distance = sine * Vector2.Distance(a, c);

        return distance < Mathf.Sqrt(Mathf.Pow(size.x, 2) + Mathf.Pow(size.y, 2)) / 2;
    }

    //---------------------------------------------------------------------
    private enum FesteRubStates
    {
        Idle,
        Jump
    }

}
