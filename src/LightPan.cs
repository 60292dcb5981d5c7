/*
 * Lets the object be dragged by a pan gesture. The shadow is shown while dragging, and on release
 * the object snaps back to where it was when the component was enabled.
 */
using UnityEngine;

using TouchScript.Gestures.Simple;

public class LightPan : MonoBehaviour
{

    public GameObject fire;
    public GameObject shadow;
    Vector3 pointStart;
    
    //---------------------------------------------------------------------
    void OnEnable()
    {
        // The return point is captured on each enable, so moving the object while it is disabled
        // changes where it snaps back to.
        pointStart = transform.position;
        shadow.SetActive(false);

        GetComponent<SimplePanGesture>().PanStarted += onPanStarted;
        GetComponent<SimplePanGesture>().Panned += onPanned;
        GetComponent<SimplePanGesture>().PanCompleted += onPanCompleted;
    }

    //---------------------------------------------------------------------
    void OnDisable()
    {
        GetComponent<SimplePanGesture>().PanStarted -= onPanStarted;
        GetComponent<SimplePanGesture>().Panned -= onPanned;
        GetComponent<SimplePanGesture>().PanCompleted -= onPanCompleted;
    }

    //---------------------------------------------------------------------
    void onPanStarted(object sender, System.EventArgs e)
    {
        shadow.SetActive(true);
    }

    //---------------------------------------------------------------------
    void onPanned(object sender, System.EventArgs e)
    {
        var gesture = sender as SimplePanGesture;
        Vector3 point = gesture.WorldTransformCenter;
        Vector3 prePoint = gesture.PreviousWorldTransformCenter;

        // Adds the pointer's movement since the last event, so the object keeps its offset from
        // the finger rather than jumping under it.
        Vector3 position = transform.position + point - prePoint;
        transform.position = position;
    }

    //---------------------------------------------------------------------
    void onPanCompleted(object sender, System.EventArgs e)
    {
        transform.position = pointStart;
        shadow.SetActive(false);
    }

}
