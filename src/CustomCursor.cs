using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The cursor's look: the state, or the interactive look while hovering something tappable in the Usual state.
/// </summary>
public class CustomCursor : MonoBehaviour {
	public enum CursorState {
		Usual,
		Interactive,
		Uninteractive
	}

	[Header("Textures, one for each CursorState")]
	public Texture2D[] textures;
	public Vector2 hotSpot;

	private static CustomCursor instance;
	private static CursorState state;
	private static bool isInteractive;

	// sets the hover look while the pointer is over its UI object
	private class Trigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
		public void OnPointerEnter(PointerEventData eventData) {
			SetIsInteractiveStatic(true);
		}

		public void OnPointerExit(PointerEventData eventData) {
			SetIsInteractiveStatic(false);
		}
	}

	void Awake() {
		instance = this;
		Apply();
	}

	public static void SetState(CursorState value) {
		state = value;
		Apply();
	}

	public static CursorState GetState() {
		return state;
	}

	public static void SetIsInteractiveStatic(bool value) {
		isInteractive = value;
		Apply();
	}

	public static void SetTriggetTo(GameObject go) {
		if (go.GetComponent<Trigger>() == null) {
			go.AddComponent<Trigger>();
		}
	}

	private static void Apply() {
		if (instance != null) {
			CursorState look = (state == CursorState.Usual && isInteractive) ? CursorState.Interactive : state;
			Cursor.SetCursor(instance.textures[(int)look], instance.hotSpot, CursorMode.Auto);
		}
	}
}
