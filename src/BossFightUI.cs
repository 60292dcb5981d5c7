/*
 * Drives a two-fighter battle panel: name labels, health sliders with "value/max" text, four
 * choice buttons and a status line for each fighter that fades and drifts after every change. The
 * setters write straight to the assigned UI elements, and every health setter refreshes both
 * health labels. Button clicks are forwarded by name to BossFightObj. ChangeFighterStatus starts
 * the status animation, which reads the resting positions that Awake records.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BossFightUI : MonoBehaviour
{
	public Text Fighter1;
	public Slider Fighter1Health;
	public Text Fighter1HealthText;
	public Text Fighter1Status;
	
	public Text Fighter2;
	public Slider Fighter2Health;
	public Text Fighter2HealthText;
	public Text Fighter2Status;
	
	public GameObject Button1;
	public Text Button1Text;
	
	public GameObject Button2;
	public Text Button2Text;
	
	public GameObject Button3;
	public Text Button3Text;
	
	public GameObject Button4;
	public Text Button4Text;
	
	public GameObject BossFightObj;
	
	public float Duration = 2.5f;
	public float transitionDuration = 0.4f;
	
	public Color StartColor = new Color(1f, 1f, 1f, 0.8f);
	public Color MiddleColor = new Color(1f, 1f, 1f, 1f);
	public Color FinishColor = new Color(1f, 1f, 1f, 0.3f);
	
	public Vector2 fighter1status_offset = new Vector2(20f, 30f);
	public Vector2 fighter2status_offset = new Vector2(-20f, 30f);

	private Coroutine movingCoroutine;
	/// <summary>
	/// Resting anchored positions of the status labels. Each animation lerps from these, so a
	/// restarted animation snaps back to the start instead of drifting further.
	/// </summary>
	private Vector2 fighter1status_orig, fighter2status_orig;
	
	void Awake()
	{
		// Captured in Awake, before any animation has moved the labels.
		fighter1status_orig = Fighter1Status.rectTransform.anchoredPosition;
		fighter2status_orig = Fighter2Status.rectTransform.anchoredPosition;
	}
	
	public void Fighter1SetName(string name)
	{
		Fighter1.text = name;
	}
	public void Fighter2SetName(string name)
	{
		Fighter2.text = name;
	}
	
	public void Fighter1SetMaxHealth(int maxHealth)
	{
		Fighter1Health.maxValue = maxHealth;
		UpdateHealthBar();
	}
	public void Fighter1SetHealth(int health)
	{
		Fighter1Health.value = health;
		UpdateHealthBar();
	}
	public void Fighter2SetMaxHealth(int maxHealth)
	{
		Fighter2Health.maxValue = maxHealth;
		UpdateHealthBar();
	}
	public void Fighter2SetHealth(int health)
	{
		Fighter2Health.value = health;
		UpdateHealthBar();
	}
	
	/// <summary>
	/// Rewrites both labels from the sliders. Unity's Slider clamps value to its range, so a health
	/// above max shows as max.
	/// </summary>
	public void UpdateHealthBar()
	{
		Fighter1HealthText.text = Fighter1Health.value.ToString() + "/" + Fighter1Health.maxValue.ToString();
		Fighter2HealthText.text = Fighter2Health.value.ToString() + "/" + Fighter2Health.maxValue.ToString();
	}
	
	public void Button1SetText(string text, bool touchable = true)
	{
		Button1Text.text = text;
		// Passing false keeps the button visible but not clickable.
		Button1.GetComponent<Button>().interactable = touchable;
	}
	public void Button2SetText(string text, bool touchable = true)
	{
		Button2Text.text = text;
		Button2.GetComponent<Button>().interactable = touchable;
	}
	public void Button3SetText(string text, bool touchable = true)
	{
		Button3Text.text = text;
		Button3.GetComponent<Button>().interactable = touchable;
	}
	public void Button4SetText(string text, bool touchable = true)
	{
		Button4Text.text = text;
		Button4.GetComponent<Button>().interactable = touchable;
	}
	
	public void ShowButtons()
	{
		Button1.SetActive(true); Button2.SetActive(true);
		Button3.SetActive(true); Button4.SetActive(true);
	}
	public void HideButtons()
	{
		Button1.SetActive(false); Button2.SetActive(false);
		Button3.SetActive(false); Button4.SetActive(false);
	}
	
	public void ButtonPressed(int buttonNum)
	{
		// Calls every method named ButtonPressed on the components of BossFightObj, with buttonNum
		// as the argument.
		BossFightObj.SendMessage("ButtonPressed", buttonNum);
	}
	
	public void ChangeFighterStatus(string fighter1Status, string fighter2Status)
	{
		Fighter1Status.text = fighter1Status;
		Fighter2Status.text = fighter2Status;
		// Stops the running animation so two coroutines never write the same labels at once.
		if (movingCoroutine != null)
			StopCoroutine(movingCoroutine);
		movingCoroutine = StartCoroutine(StatusMoving());
	}
	
	IEnumerator StatusMoving()
	{
		// Starts one frame in, so the first frame is already slightly faded in.
		float t = Time.deltaTime;
		while (t < Duration)
		{
			if (t < transitionDuration)
			{
				// With the defaults, StartColor alpha 0.8 reaches 1 at t = 0.4; at t = 0.2 alpha
				// is 0.9. Between the two fades the last colour set holds.
				Fighter1Status.color = Color.Lerp(StartColor, MiddleColor, t / transitionDuration);
				Fighter2Status.color = Color.Lerp(StartColor, MiddleColor, t / transitionDuration);
			}
			if (t > (Duration - transitionDuration))
			{
				// Fades out over the last 0.4 s. At t = 2.3 the fraction is (2.3 - 2.1) / 0.4 =
				// 0.5, so alpha is 0.65. The loop exits once t reaches Duration, so FinishColor
				// may not be hit exactly.
				Fighter1Status.color = Color.Lerp(MiddleColor, FinishColor, (t - (Duration - transitionDuration)) / transitionDuration);
				Fighter2Status.color = Color.Lerp(MiddleColor, FinishColor, (t - (Duration - transitionDuration)) / transitionDuration);
			}
			
			// Moves over the whole Duration; halfway through, fighter 1 sits (10, 15) from its
			// rest point.
			Fighter1Status.rectTransform.anchoredPosition = Vector3.Lerp(fighter1status_orig, fighter1status_orig + fighter1status_offset, t / Duration);
			Fighter2Status.rectTransform.anchoredPosition = Vector3.Lerp(fighter2status_orig, fighter2status_orig + fighter2status_offset, t / Duration);
			
			yield return null;
			
			t += Time.deltaTime;
		}
	}
}
