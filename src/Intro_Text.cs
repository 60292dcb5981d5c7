/*
 * Draws text each frame with IMGUI, centred on the object's screen position and two-thirds of the
 * screen wide.
 */
using UnityEngine;

public class Intro_Text : MonoBehaviour
{
		public GUIStyle style;
		public string text = " ";

		private void OnGUI ()
		{
				GUI.skin.label = style;
				Vector3 pos = Camera.main.WorldToScreenPoint (transform.position);
				GUI.Label (new Rect (pos.x - Screen.width / 3, Screen.height - pos.y, Screen.width / 1.5f, 300), text);
		}
}
