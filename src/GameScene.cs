/*
 * Places the scene by panning the assigned scroll, or else by setting its local position.
 */
using UnityEngine;

public class GameScene : Character
{
	public SceneScroll sceneScroll;
	
	public override void SetPosition(Vector3 position)
	{
		if (sceneScroll != null)
		{
		    sceneScroll.backgroudPan(position);
		}
		else
		{
			this.transform.localPosition = position;
		}
	}
}
