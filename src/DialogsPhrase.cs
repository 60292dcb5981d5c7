/*
 * Runs a dialog's answer panel of three buttons. SetVariants and SetText fill the button labels
 * from ClerkGame text ids and show only as many buttons as are needed. SelectAnswer animates the
 * chosen answer, locks the panel and passes the button index to Dialog.NextPhrase. SetLeft and
 * SetRight place the speaker's portrait. The code indexes buttons and texts up to 2, so each array
 * needs at least three entries.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Стартовая реплика диалога
/// </summary>
public class DialogsPhrase : MonoBehaviour {
    /// <summary>
    /// диалог
    /// </summary>
	public Dialog dialog;
    /// <summary>
    /// ответы
    /// </summary>
	public Button[] buttons;
    /// <summary>
    /// тексты ответов
    /// </summary>
	public Text[] texts;
    /// <summary>
    /// картинки характеров
    /// </summary>
    public Image imageCharacter;
    /// <summary>
    /// время скрытия кнопок
    /// </summary>
    public float buttonsHideTime = 0.4f;
    /// <summary>
    /// время растворения кнопок
    /// </summary>
    public float buttonsVanishTime = 0.2f;

    /// <summary>
    /// Text ids last shown, one per button slot; slots of hidden buttons keep their older ids.
    /// </summary>
    private int[] textIds = new int[3];

    /// <summary>
    /// One answer: only the first button stays visible, the same as SetText.
    /// </summary>
    public void SetVariants(int a) 
	{
        textIds[0] = a;
        texts [0].text = ClerkGame.GetText (a); 
		buttons [0].gameObject.SetActive (true);
		buttons [1].gameObject.SetActive (false);
		buttons [2].gameObject.SetActive (false);
	}
    /// <summary>
    /// Отобразить определённое количество вариантов
    /// </summary>
    public void SetVariants(int a,int b) 
	{
        textIds[0] = a;
        textIds[1] = b;
        texts [0].text = ClerkGame.GetText (a); 
		texts [1].text = ClerkGame.GetText (b); 
        buttons [0].gameObject.SetActive(true);
		buttons [1].gameObject.SetActive (true);
		// Two answers: the third button is hidden.
		buttons [2].gameObject.SetActive (false);
	}
    /// <summary>
    /// Отобразить определённое количество вариантов
    /// </summary>
    public void SetVariants(int a,int b,int c) 
	{
        textIds[0] = a;
        textIds[1] = b;
        textIds[2] = c;
        texts [0].text = ClerkGame.GetText (a); 
		texts [1].text = ClerkGame.GetText (b); 
		texts [2].text = ClerkGame.GetText (c); 
		buttons [0].gameObject.SetActive (true);
		buttons [1].gameObject.SetActive (true);
		buttons [2].gameObject.SetActive (true);
	}
	/// <summary>
	/// Shows a single line on the first button, the same as SetVariants with one id.
	/// </summary>
	public void SetText(int txtId)
	{
        textIds[0] = txtId;
		texts [0].text = ClerkGame.GetText (txtId); 
		buttons [0].gameObject.SetActive (true);
		buttons [1].gameObject.SetActive (false);
		buttons [2].gameObject.SetActive (false);
	}
	/// <summary>
	/// Выбор ответа
	/// </summary>
	public void SelectAnswer(int index){
        // Moves the chosen button two places later among its siblings so it draws over the others
        // while they collapse; for example, sibling index 0 becomes 2.
        buttons[index].transform.SetSiblingIndex(buttons[index].transform.GetSiblingIndex() + 2);

        // The target is the first button's position, captured before any button moves, so every
        // button slides onto the same spot.
        Vector3 buttonPos = buttons[0].transform.localPosition;

        for (int i= 0, end = buttons.Length; i < end; i++)
        {
            StandardAnimations.DoMoveFromToTime(buttons[i].gameObject, buttons[i].transform.localPosition, buttonPos, buttonsHideTime,null, true);
        }

        for (int i = 0, end = buttons.Length; i < end; i++)
        {
            if (index != i)
            {
                // Only the buttons that were not chosen fade out; the chosen one stays visible on
                // top.
                StandardAnimations.DoVanishingUI(buttons[i].gameObject,buttonsVanishTime,null, false);
            }
        }
        
        for (int i = 0, end = buttons.Length; i < end; i++)
        {
            // Every button is disabled and tinted grey at 0.35, so no second answer can be picked.
            buttons[i].enabled = false;
            buttons[i].GetComponent<Image>().color = new Color(0.35f, 0.35f, 0.35f, 1f);
        }

        // Passes the button index (0 to 2), not the text id.
        dialog.NextPhrase (index);
	}
	// устанавливает положение собеседника слева
	public void SetLeft(Sprite image){
		// Mirrors the whole panel by negating its x scale, then negates each text's x scale again
		// so the words still read normally. Each call toggles, so calling it twice restores the
		// original side.
		transform.localScale = new Vector3 (-transform.localScale.x,transform.localScale.y,transform.localScale.z);
        for (int i = 0, end = texts.Length; i < end; i++)
        {
            Text t = texts[i];
            t.transform.localScale = new Vector3(-t.transform.localScale.x, t.transform.localScale.y, t.transform.localScale.z);
        }
		imageCharacter.sprite = image;
	}
	// устанавливает положение собеседника справа
	public void SetRight(Sprite image){
		// Only swaps the sprite; it does not undo an earlier SetLeft flip.
		imageCharacter.sprite = image;
	}
    public void Start()
    {
        for (int i = 0, end = buttons.Length; i < end; i++)
        {
            CustomCursor.SetTriggetTo(buttons[i].gameObject);
        }
    }
}
