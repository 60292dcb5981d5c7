/*
 * Turns a vertical swipe into a Goal click. The pan's start point is recorded, and once the pan
 * travels more than activationThreshold world units down (or up when isDown is false), goal.Click
 * fires. The start is then cleared, so a single pan clicks only once. Hovering with the mouse
 * switches the custom cursor's interactive state.
 */
using UnityEngine;
using TouchScript.Gestures.Simple;
using System;
public class GoalPan : MonoBehaviour {
    public Goal goal;
    public float activationThreshold = 1.0f;
    public bool isDown = true;
    private Vector3 startPosition = Vector3.zero;
    private void OnEnable()
    {
        GetComponent<SimplePanGesture>().PanStarted += onPanStarted;
        GetComponent<SimplePanGesture>().Panned += onPanned;
    }

    private void OnDisable()
    {
        GetComponent<SimplePanGesture>().PanStarted -= onPanStarted;
        GetComponent<SimplePanGesture>().Panned -= onPanned;
    }

    public virtual void onPanStarted(object sender, System.EventArgs e)
    {
        SimplePanGesture gesture = sender as SimplePanGesture;
        startPosition = gesture.WorldTransformCenter;
    }

    public virtual void onPanned(object sender, System.EventArgs e)
    {
        // Vector3.zero marks that no pan is pending, either before a pan starts or after it has
        // already fired.
        if (startPosition != Vector3.zero)
        {
            SimplePanGesture gesture = sender as SimplePanGesture;
            Vector3 curPosition = gesture.WorldTransformCenter;
            if (isDown)
            {
                // For example, with a start y of 3 and a current y of 1.8, the drop is 1.2, which
                // exceeds 1.0 and fires.
                if (activationThreshold < startPosition.y - curPosition.y)
                {
                    startPosition = Vector3.zero;
                    goal.Click();
                }
            }
            else
            {
                if (activationThreshold < curPosition.y - startPosition.y)
                {
                    startPosition = Vector3.zero;
                    goal.Click();
                }
            }

        }
    }

	void OnMouseEnter (){
		CustomCursor.SetIsInteractiveStatic (true);
	}
	
	void OnMouseExit (){
		CustomCursor.SetIsInteractiveStatic (false);
	}
}
