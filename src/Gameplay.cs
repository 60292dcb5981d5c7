/*
 * A tappable game step runs through the states NotStart, InProcess, Pause and Complete. On Awake
 * it registers with SceneController and converts its decor objects into child IAct instances,
 * which Play and Pause pass the same call to. Play enables the collider and the component and
 * stores a callback. Complete pauses, plays a sound, sends the callback by SendMessage, runs the
 * onComplete hook and reports to Historian. Taps handled through TapGesture start a feedback
 * effect: a help highlight, a scale pulse, a vibration or an arrow. The isFeedbackOn flag blocks
 * new feedback until the running effect clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TouchScript.Gestures;

public class Gameplay: MonoBehaviour, IAct 
{
	#region public member
	/// <summary>
	/// Play leaves Complete unchanged, so only ResetState, which sets NotStart, makes a finished
	/// gameplay playable again.
	/// </summary>
	public enum Status {
		NotStart,
		InProcess,
		Pause,
		Complete
	};


	#region feedback mode
	public enum FeedbackMode {
		NoFeedback,
		Lightning,
		Scale,
		Vibration,
		Arrow,
		VibrationAndArrow
	};

	public enum HelpMode {
		NoHelp,
		Lightning,
		Coloring
	};

	// status
	public Status GameplayStatus { get { return gameplayStatus; } }

	// gameplay action
	[Header("Gameplay")]
	public Object[] decor;

	/// <summary>
	/// This selects how OnTappedShow reacts to a tap.
	/// </summary>
	public FeedbackMode feedbackMode = FeedbackMode.NoFeedback;
	/// <summary>
	/// When this is null, the scale and vibration effects move this gameObject instead.
	/// </summary>
	public GameObject feedbackObject;
	public bool isFastForward = false;

	// audio
	public AudioClip cancelSound;
	public AudioClip completeSound;

	// arrow
	protected Vector3 ArrowFrom;
	protected Vector3 ArrowTo;

	// decor
	public IAct[] DecorActs { get { return actsArray; } }

	/// <summary>
	/// When this is false, DoHelp does nothing.
	/// </summary>
	public bool IsHelp = true;
	public HelpMode helpMode = HelpMode.Coloring;
	#endregion // public member
	#endregion // public member

	#region protected member
	/// <summary>
	/// Every Play resets this to true. When it is false, Complete skips completeSound.
	/// </summary>
	protected bool isPlayComplete = true;
	#endregion // protected member

	#region private member
	private IAct[] actsArray;

	/// <summary>
	/// Play stores these and Complete uses them. The message is sent only when both are non-empty.
	/// </summary>
	private string callbackObject;
	private string callbackFunction;

	private Status gameplayStatus;

	private bool isFeedbackOn;
	private bool isHelpOn; // ищет ли компонент что-то и выводит подсказку?

	#region avoid catched error

	/// <summary>
	/// With no Collider2D, this does nothing.
	/// </summary>
	private void SetColliderEnabled(bool value)
	{
		Collider2D collider2d = GetComponent<Collider2D>();
		if (collider2d != null) {
			collider2d.enabled = value;
		}
	}
	#endregion // avoid catched error 

	#endregion // private member

	#region monobehaviour
	/// <summary>
	/// The collider stays off until Play, so taps do nothing before the gameplay starts. A scene
	/// object named "SceneController" must exist, or the Find chain throws.
	/// </summary>
	protected void Awake()
	{
		SetColliderEnabled(false);

		ActFunctions.ConvertObjects( decor, out actsArray, null );

		SceneController sceneController = GameObject.Find( "SceneController" ).GetComponent<SceneController>();
		sceneController.AddGameplay(this);

		Collider2D collider2d = GetComponent<Collider2D>();
		// A TapGesture is added only when a Collider2D exists, because taps are detected through
		// the collider.
		if (collider2d != null) {
			TapGesture tapGesture = GetComponent<TapGesture>();
			if (null == tapGesture) {
				tapGesture = gameObject.AddComponent<TapGesture>();
			}

			if (tapGesture != null) {
				tapGesture.Tapped += OnTappedShow;
			}
		}
	}
	#endregion // monobehaviour

	/**
	 * Activate help mode
	 */
	public void DoHelp() 
	{
		// Help works only while the object is active, help is allowed, and the gameplay is
		// InProcess.
		if(gameObject.activeInHierarchy == true 
		   && IsHelp == true 
		   && gameplayStatus == Status.InProcess)
		{
			switch( helpMode )
			{
				case HelpMode.Coloring:
					// This permanently switches the mode to Lightning and recurses, so Coloring
					// behaves as Lightning from the first call on.
					helpMode = HelpMode.Lightning;
					DoHelp();
					break;

				case HelpMode.Lightning:
					// This prevents a second helper from spawning while one is still fading.
					if (isHelpOn == false) {
						isHelpOn = true;

						Collider2D collider2d = GetComponent<Collider2D>();
						if (collider2d != null && collider2d is BoxCollider2D) {							
							// A scene object named "TouchHelper" is cloned and parented here. It
							// is then placed and scaled to match the box collider's offset and
							// size.
							GameObject touchHelper = (GameObject)GameObject.Instantiate(GameObject.Find("TouchHelper"), new Vector3(0, 0, 0), transform.rotation);
							touchHelper.transform.parent = transform; 

							BoxCollider2D boxCollider = collider2d as BoxCollider2D;
							touchHelper.transform.localPosition = new Vector3(boxCollider.offset.x, boxCollider.offset.y, 0);
							touchHelper.transform.localScale = new Vector3(boxCollider.size.x, boxCollider.size.y, 1.0f);
							
							StartCoroutine(HelpVanishing(touchHelper));
						}
					}
					break;
			}
		}
	}
	public void Appear( EventArgs args )
	{
		// The duration is the sum of the vector's components, so (0.5, 0.25) gives 0.75 seconds.
		float time = args.Vector.x + args.Vector.y;
		StandardAnimations.DoAppearance( gameObject, time );
	}

	public void Vanish( EventArgs args )
	{
		float time = args.Vector.x + args.Vector.y;
		StandardAnimations.DoVanishing( gameObject, time );
	}

	/// <summary>
	/// This restores the renderer to white with the default material and turns its Animator back on
	/// if it has one.
	/// </summary>
	private void HelpColoringFinish(SpriteRenderer renderer)
	{
		renderer.color = Color.white;
		renderer.material = Settings.instance.materialDefault;
		Animator animator = renderer.GetComponent<Animator>();
		if (animator != null) {
			animator.enabled = true;
		}
	}

	private IEnumerator HelpVanishing(GameObject touchHelper)
	{
		// The time counts down from 0.7, so alpha = Lerp(0, 0.8, time) starts at 0.56 and reaches
		// 0 after 0.7 seconds. Then the helper is destroyed and help may run again.
		float time = 0.7f;
		Renderer[] renderers = touchHelper.GetComponentsInChildren<Renderer>();
		while (0 < time) {
			for(int j = 0; j < renderers.Length; ++j) {
				Renderer renderer = renderers[j];
				renderer.material.color = new Color( renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, Mathf.Lerp( 0, 0.8f, time) );
			}

			time -= Time.deltaTime;
		    yield return null; // wait for the next frame
		}
		
		Destroy( touchHelper );
		isHelpOn = false;
	}

	public void ResetState( EventArgs args ) {
		ResetState();
	}

	public virtual void ResetState()
	{
		gameplayStatus = Status.NotStart;
	}

	/// <summary>
	/// Only an InProcess gameplay can pause. Setting enabled to false also calls OnDisable, which
	/// unsubscribes the tap handler, so a paused gameplay ignores taps.
	/// </summary>
	public void Pause()
    {
		if (gameplayStatus == Status.InProcess) {
			SetColliderEnabled(false);

			if (actsArray != null) {
				for (int i = 0, count = actsArray.Length; i < count; ++i) {
					IAct act = actsArray[i];
					act.Pause();
				}
			}

			enabled = false;
			gameplayStatus = Status.Pause;

			onPause();
		}
	}

	public void Play( string callbackObject = null, string callbackFunction = null, bool fastForward = false )
	{
		// From Pause this resumes play. From InProcess or Complete the call is ignored.
		if (gameplayStatus != Status.InProcess && gameplayStatus != Status.Complete) {
			Historian.GameplayStart( this );

            // In fast-forward, an inactive object is switched on first. If a parent is still
            // inactive, an error is logged.
            if (fastForward && !gameObject.activeInHierarchy)
            {
                gameObject.SetActive(true);
                if (!gameObject.activeInHierarchy)
                {
                    Debug.LogErrorFormat("gameObject '{0}' is not active", name);
                }
            }

			isPlayComplete = true;
			isFastForward = fastForward;
			this.callbackObject = callbackObject;
			this.callbackFunction = callbackFunction;

			gameplayStatus = Status.InProcess;

			SetColliderEnabled(true);

			if (actsArray != null) {
				for (int i = 0, count = actsArray.Length; i < count; ++i) {
					IAct act = actsArray[i];
					act.Play(null, null); // disable callback for a child gameplays
				}
			}

			enabled = true;

			onPlay();
		}
	}

	public void Cancel()
	{
		if (gameplayStatus == Status.InProcess) {
			// Cancel only plays the sound and leaves the status unchanged.
			Sound.Instance.Play( cancelSound, 1.0f );
		}
	}

	public void Complete()
	{
		if (gameplayStatus == Status.InProcess) {
			// Pause sets the status to Pause first and stops the children and collider. The next
			// lines then overwrite the status with Complete.
			Pause();

			// The sound is skipped in fast-forward, and also when a subclass has cleared
			// isPlayComplete.
			if( !isFastForward && isPlayComplete ) {
				if( completeSound != null ) {
					Sound.Instance.Play( completeSound, 1.0f );
				}
			}

			gameplayStatus = Status.Complete;

			if (!string.IsNullOrEmpty(callbackObject) && !string.IsNullOrEmpty(callbackFunction)) {
				GameObject.Find(callbackObject).SendMessage(callbackFunction);
			}

			onComplete();

			Historian.GameplayFinish( this );
		}
	}

	public string GetName() {
		return name;
	}

	#region virtual funcs

	public virtual void onPlay()
	{}

	public virtual void onPause()
	{}

	public virtual void onComplete()
	{}

	#endregion // virtual funcs

	/**
	 * Get's feedback scale for the gameObject and change.
	 */
	public void DoScale()
	{
		StartCoroutine(FeedbackScale());
	}
	
	/**
	 * Generate vibration for the object with default params
	 */
	public void DoVibration()
	{
		StartCoroutine(FeedbackVibration());
	}

	#region internal logic
	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable ties tap handling to the component's enabled
	/// state, which Play and Pause toggle.
	/// </summary>
	protected void OnEnable()
	{
		TapGesture tapGesture = GetComponent<TapGesture>();
		if (tapGesture != null) {
			tapGesture.Tapped += OnTappedShow;
		}
	}

	protected void OnDisable()
	{
		TapGesture tapGesture = GetComponent<TapGesture>();
		if( tapGesture != null ) {
			tapGesture.Tapped -= OnTappedShow;
		}
	}

	private void OnTappedShow( object obj, System.EventArgs e )
	{
		// NoFeedback falls through to default, which clears the flag at once. Every other branch
		// clears it when its effect ends.
		if (!isFeedbackOn) {
			isFeedbackOn = true;

			// set feedback mode
			switch (feedbackMode) {
				case FeedbackMode.Lightning:
					DoHelp();
					// The helper keeps its own isHelpOn flag, so this one is cleared here.
					isFeedbackOn = false;
					break;

				case FeedbackMode.Scale:
					DoScale();
				break;

				case FeedbackMode.Vibration:
					StartCoroutine(FeedbackVibration());
					break;

				case FeedbackMode.VibrationAndArrow:
					StartCoroutine(FeedbackVibration());
					StartCoroutine(FeedbackArrow());
					break;

				case FeedbackMode.Arrow:
					StartCoroutine(FeedbackArrow());
					break;

				default:
					isFeedbackOn = false;
					break;
			}
		}
	}

	/// <summary>
	/// The pulse takes 0.1 seconds: 0.05 seconds growing to 1.1 times the start scale, then 0.05
	/// seconds shrinking back. The exact start scale is restored at the end.
	/// </summary>
	private IEnumerator FeedbackScale() {
		GameObject obj = (feedbackObject != null)? feedbackObject: gameObject;

		float time = 0.1f;

		Vector3 scaleStart = obj.transform.localScale;
		Vector3 scaleFinish = 1.1f * scaleStart;
		float t = 0;
		while(t < 1)
		{
			obj.transform.localScale = new Vector3( Mathf.Lerp( scaleStart.x, scaleFinish.x, t), Mathf.Lerp( scaleStart.y, scaleFinish.y, t));
			// At 60 fps, t grows by about 0.0167 / 0.05 ≈ 0.33 per frame, so each half lasts about
			// three frames.
			t += Time.deltaTime/(time / 2.0f);
			yield return null;
		}

		obj.transform.localScale = scaleFinish;

		t = 0;
		while(t < 1)
		{
			obj.transform.localScale = new Vector3( Mathf.Lerp( scaleFinish.x, scaleStart.x, t), Mathf.Lerp( scaleFinish.y, scaleStart.y, t)); 	
			t += Time.deltaTime/(time / 2.0f);
			yield return null;
		}
		
		obj.transform.localScale = scaleStart;
		
		isFeedbackOn = false;
	}

	/// <summary>
	/// The shake runs three cycles of start to right (0.01 s), right to left (0.02 s) and left to
	/// start (0.01 s), with an offset of (0.1, 0.01). At 60 fps, each leg finishes in a single
	/// frame.
	/// </summary>
	private IEnumerator FeedbackVibration()
	{
		GameObject obj = (feedbackObject != null)? feedbackObject: gameObject;

		float time = 0.01f;
		Vector3 delta = new Vector3(0.1f, 0.01f);
		Vector3 positionStart = obj.transform.position;
		Vector3 positionRight = positionStart + delta;
		Vector3 positionLeft = positionStart - delta;
		for (int i = 0; i < 3; ++i) {
			float t = 0;
			while (t < 1) {
				obj.transform.position = new Vector2(Mathf.Lerp(positionStart.x, positionRight.x, t), Mathf.Lerp(positionStart.y, positionRight.y, t)); 	
				t += Time.deltaTime / time;
				yield return null;
			}

			obj.transform.position = positionRight;

			t = 0;
			while (t < 1) {
				obj.transform.position = new Vector2(Mathf.Lerp(positionRight.x, positionLeft.x, t), Mathf.Lerp(positionRight.y, positionLeft.y, t)); 	
				t += Time.deltaTime / (2.0f * time);
				yield return null;
			}

			obj.transform.position = positionLeft; 
			
			t = 0;
			while (t < 1) {
				obj.transform.position = new Vector2(Mathf.Lerp(positionLeft.x, positionStart.x, t), Mathf.Lerp(positionLeft.y, positionStart.y, t)); 	
				t += Time.deltaTime / time;
				yield return null;
			}

			obj.transform.position = positionStart;
		}              

		isFeedbackOn = false;
	}

	/// <summary>
	/// The flag clears after 0.25 seconds, even if a vibration started alongside is still running.
	/// </summary>
	private IEnumerator FeedbackArrow()
	{		
		ArrowAnimator.Instance.StartAnimation(ArrowFrom, ArrowTo); 
		yield return new WaitForSeconds(0.25f);
		isFeedbackOn = false;
	}

	#region Debug

	/// <summary>
	/// While the pointer is over the collider, the cursor is marked as interactive.
	/// </summary>
	void OnMouseEnter()
	{
		CustomCursor.SetIsInteractiveStatic( true );
	}
	
	void OnMouseExit()
	{
		CustomCursor.SetIsInteractiveStatic( false );
	}

	#endregion // debug

	#endregion // internal logic
}
