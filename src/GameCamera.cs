/*
 * Each frame, this picks a layout mode from the main camera's aspect ratio and applies it by
 * setting the orthographic size, showing or hiding the side border, and moving three UI buttons.
 * Start must run first: it records the camera's top edge as anchorPoint and caches the button
 * RectTransforms that SetButtonsPosition uses. CameraSetSize then moves the camera down by each
 * new size so the top of the view stays fixed at that anchor. It raises SizeChanged only when the
 * size really changes.
 */
using UnityEngine;

public class GameCamera: MonoBehaviour
{
	#region public members

	public enum AspectMode {
		None,
		Mode4x3,
		Mode16x10,
        Mode16x9
	};

	// camera adjusting
	[Header("Buttons")]
	public GameObject buttonPause;
	public GameObject buttonHelp;
	public GameObject buttonSelect;

	// borders
	[Header("Borders")]
	public GameObject borderSide;
	#endregion // public member

	#region private member
	private AspectMode currentMode;
	private Vector3 anchorPoint;

	private RectTransform buttonPauseRectTransform;
	private RectTransform buttonHelpRectTransform;
	private RectTransform buttonMenuRectTransform;

	[Header("Screen Ratio")]
	public float SizeMode4x3 = 7.625f;
	public float SizeMode4x3Min = 7.625f;
	public float SizeMode16x10 = 7.65f;
	public float SizeMode16x10Min = 6.75f;
	public float SizeMode16x9 = 6.75f;

	public event System.Action SizeChanged;

	#endregion

	#region monobehaviour
	public void Update()
	{
		UpdateCamera();
	}
	#endregion // monobehaviour

	public void UpdateCamera()
	{
		Camera camera = Camera.main;

		AspectMode newMode = AspectMode.None;
		float epsilon = 0.01f;
		// The 0.01 epsilon lets aspects just under 16:10 count as wide. For example, 1.595 + 0.01
		// = 1.605 ≥ 1.6 gives Mode16x10, while 4:3 (1.333) gives Mode4x3. Wider screens such as
		// 16:9 (1.78) also take the Mode16x10 branch.
		if (1.6f <= camera.aspect + epsilon) {
			newMode = AspectMode.Mode16x10;
		} else {
			newMode = AspectMode.Mode4x3;
		}

		SwitchMode(newMode);
		currentMode = newMode;
	}

	public void SwitchMode(AspectMode mode)
	{
		switch( mode ) {
			case AspectMode.None:
				break;

			case AspectMode.Mode4x3:
				borderSide.SetActive( false );

				// The size is scaled inversely with the aspect and then clamped from below. At
				// 4:3, 7.625 / 1.333 ≈ 5.72 clamps to 7.625. A portrait aspect of 0.75 gives about
				// 10.17, which is kept.
				float sizeMode4x3 = SizeMode4x3 / Camera.main.aspect;
				sizeMode4x3 = Mathf.Max( SizeMode4x3Min, sizeMode4x3 ); // Ограничения для экранов с разрешениями менее 4:3, в том числе 4:3
				CameraSetSize( sizeMode4x3 );

				SetButtonsPosition(false);
                break;

			case AspectMode.Mode16x10:
				borderSide.SetActive( true );

				// At 16:10, 7.65 / 1.6 ≈ 4.78 is raised to the 6.75 minimum.
				float sizeMode16x10 = SizeMode16x10 / Camera.main.aspect;
				// Ограничения для экранов с разрешениями менее 16:10, 16:10
				sizeMode16x10 = Mathf.Max( SizeMode16x10Min, sizeMode16x10 );
				CameraSetSize( sizeMode16x10 );

				SetButtonsPosition(true);
				break;

            case AspectMode.Mode16x9:
                borderSide.SetActive(true);

                // Unlike the other modes, this size has no lower clamp.
                float sizeMode16x9 = SizeMode16x9 / Camera.main.aspect;
                CameraSetSize(sizeMode16x9);

                SetButtonsPosition(true);
                break;
        }

	}

	protected void Start()
	{
		Camera camera = Camera.main;
		// The point is the top edge of the view at startup, which CameraSetSize keeps fixed.
		anchorPoint = camera.transform.localPosition + camera.orthographicSize * Vector3.up;

		buttonPauseRectTransform = buttonPause.GetComponent<RectTransform>();
		buttonHelpRectTransform = buttonHelp.GetComponent<RectTransform>();
		buttonMenuRectTransform = buttonSelect.GetComponent<RectTransform>();

		UpdateCamera();
	}

	private void CameraSetSize( float size )
	{
		float epsilon = 0.01f;

		Camera camera = Camera.main;
		// Update calls this every frame, so changes of 0.01 or less are ignored. Without this
		// check, the camera would be rewritten and SizeChanged would fire every frame.
		if (epsilon < Mathf.Abs(camera.orthographicSize - size)) {
			camera.orthographicSize = size;
			// With a size of 6.75, the camera sits 6.75 below the anchor, so its top edge stays on
			// the anchor.
			camera.transform.localPosition = anchorPoint + size * Vector3.down;

			if (SizeChanged != null)
				SizeChanged ();
		}
	}

	/// <summary>
	/// True is used for the wide modes and false for 4:3. In each layout, the pause and select
	/// buttons share one position.
	/// </summary>
	private void SetButtonsPosition(bool isTop) 
	{
		if (isTop) {
            buttonPauseRectTransform.anchoredPosition = new Vector2(41.5f, -39.5f);
            buttonHelpRectTransform.anchoredPosition = new Vector2(41, -135);
            buttonMenuRectTransform.anchoredPosition = new Vector2(41.5f, -39.5f);
        }
		else {
            buttonPauseRectTransform.anchoredPosition = new Vector2(38.0f, -563.5f);
            buttonHelpRectTransform.anchoredPosition = new Vector2(135, -563.5f);
            buttonMenuRectTransform.anchoredPosition = new Vector2(38.0f, -563.5f);
        }
	}
}
