/*
 * Scrolls the "Game Scene" object by dragging, clamped so that it keeps the background over the
 * camera's view. OnEnable works out the bounds from the camera's and this object's colliders and
 * places the scene within them, and each pan moves the scene by the pointer's delta through
 * backgroudPan.
 */
using UnityEngine;

using TouchScript.Behaviors;
using TouchScript.Layers;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;


public class SceneScroll : MonoBehaviour 
{
	public bool isEnabled;

	GameObject gameScene;		
	Vector2 pointMin;
	Vector2 pointMax;

	//---------------------------------------------------------------------
	void OnEnable()
	{		
		if (isEnabled) 
		{
			// Removing before adding keeps the handler from being registered twice if OnEnable
			// runs again.
			GetComponent<SimplePanGesture>().Panned -= pannedHandler;
			GetComponent<SimplePanGesture>().Panned += pannedHandler;
			
			BoxCollider2D cameraCollider = GameObject.Find("Main Camera").GetComponent<BoxCollider2D>();
			gameScene = GameObject.Find("Game Scene");
			
			//Управление границами пролистывания заднего фона
            Vector2 center = cameraCollider.size / 2;
            BoxCollider2D backgroundBaseCollider = GetComponent<BoxCollider2D>();
            Vector3 backgroundSize = backgroundBaseCollider.size / 2 - center;
			
			Vector3 cameraPosition = cameraCollider.transform.position;
			Vector3 centerPosition = transform.position;
			
			pointMax = cameraPosition + backgroundSize - centerPosition;
			pointMin = cameraPosition - backgroundSize - centerPosition;   	
			//Устанавливаем задний фон в первоначальное положение
			backgroudPan(gameScene.transform.position);
			
		}
	}

	//---------------------------------------------------------------------
	void OnDisable()
	{		
		if (isEnabled) 
		{
			GetComponent<SimplePanGesture>().Panned -= pannedHandler;
		}
	}

	//---------------------------------------------------------------------
	public void SetEnabledOn()
	{
		// The flag is only read in OnEnable for subscribing, so turning it on takes effect at the
		// next enable. Turning it off stops scrolling at once through the check in pannedHandler.
		isEnabled = true;
	}

	//---------------------------------------------------------------------
	public void SetEnabledOff()
	{
		isEnabled = false;
	}
	
	//---------------------------------------------------------------------
	void pannedHandler(object sender, System.EventArgs e)
	{
		if (isEnabled)
        {
			var gesture = sender as SimplePanGesture;
			Vector3 point 		= gesture.WorldTransformCenter;
			Vector3 prePoint	= gesture.PreviousWorldTransformCenter;
			Vector3 position	= gameScene.transform.position + point - prePoint;
			
			backgroudPan(position);
			
		}
	}

	//---------------------------------------------------------------------
	public void backgroudPan(Vector3 newPosition)
	{
		//Управление границами пролистывания заднего фона
		newPosition.x = (pointMin.x < newPosition.x)? newPosition.x: pointMin.x;
		newPosition.x = (newPosition.x < pointMax.x)? newPosition.x: pointMax.x;
		
		newPosition.y = (pointMin.y < newPosition.y)? newPosition.y: pointMin.y;
		newPosition.y = (newPosition.y < pointMax.y)? newPosition.y: pointMax.y;
		
		// Only x and y move; depth keeps the scene's current z.
		newPosition.z = gameScene.transform.position.z;
		
		gameScene.transform.localPosition = newPosition;
	}
}
