/*
 * Plays the intro pages. Each page shows a sprite and a localized string typed out at TextSpeed
 * characters per second, fades in and out over FadeTime, and after the last page loads nextScene.
 * Update recomputes each page's length from its text every frame. OnMouseDown skips ahead by
 * moving time_start back.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// скрипт отображения интро лора
/// </summary>
public class Intro : MonoBehaviour
{
	/// <summary>
	/// Скрипт текса
	/// </summary>
	public Intro_Text IntroTextScript;
	public string[] Intro_Text_En;
	public string[] Intro_Text_Ru;
    private string[] Intro_Text;
	/// <summary>
	/// Картинки
	/// </summary>
	public Sprite[] Intro_Img;
	/// <summary>
	/// Имя следующей сцены
	/// </summary>
	public string nextScene;
	/// <summary>
	/// Длительность одной страницы
	/// </summary>
	private float PageLenght = 12;
	/// <summary>
	/// Скорость текста
	/// </summary>
	public float TextSpeed = 10;
	/// <summary>
	/// Длительность растворения картинки
	/// </summary>
	public float FadeTime = 2;
	/// <summary>
	/// Время Чтения Текста
	/// </summary>
	public float TimeToReadText = 5;

	private float time_counter;
	private float time_start;
	private int page_counter;
	private float transparency;
	private static Dictionary<string, int> md;

	private void Start ()
    {
        time_start = Time.time;
		GetComponent<SpriteRenderer>().sprite = Intro_Img[page_counter];
        // Only "en" and "ru" select a text array.
        switch (ClerkGame.GetCurrentLanguage())
        {
            case "en":
                Intro_Text= Intro_Text_En;
                break;
            case "ru":
                Intro_Text = Intro_Text_Ru;
                break;
        }

    }

	/// <summary>
	/// При нажании быстрый переход к следующей картинке
	/// </summary>
	private void OnMouseDown ()
	{
		// A click during typing or fade-in jumps to the point where only reading time and fade-out
		// remain, which is len/TextSpeed+FadeTime in, so the text is fully typed. Any later click
		// jumps to the page's end.
		if (time_counter < PageLenght - FadeTime - TimeToReadText) {
				time_start = Time.time - PageLenght + FadeTime + TimeToReadText ;
				transparency = 1;
		} 
	else 
	{
		time_start  = Time.time - PageLenght;
		}
	}

	private void Update ()
	{
        
		time_counter = Time.time - time_start;
		// For example, 120 characters at TextSpeed 10 with TimeToReadText 5 and FadeTime 2 gives
		// 12+5+4 = 21 seconds.
		PageLenght = Intro_Text[page_counter].Length / TextSpeed + TimeToReadText + FadeTime * 2; // длительность страницы
		// Between the fades, transparency keeps the last value computed.
		if (time_counter <= FadeTime) {
				transparency = time_counter / FadeTime;
		}
		if (time_counter >= PageLenght - FadeTime) {
				transparency = (PageLenght - time_counter) / FadeTime;
		}
		// A 10 chars/s speed at 3.04 s shows 30 characters. The rest sits in a fully transparent
		// color tag, so the layout stays fixed while letters appear.
		if (time_counter * TextSpeed >= Intro_Text[page_counter].Length) {
			IntroTextScript.text = Intro_Text[page_counter];
		} else {
			IntroTextScript.text = Intro_Text [page_counter].Substring (0, Mathf.RoundToInt (TextSpeed*time_counter)) +
					"<color=#00000000>" + Intro_Text [page_counter].Substring (Mathf.RoundToInt (TextSpeed * time_counter), Intro_Text [page_counter].Length - Mathf.RoundToInt (TextSpeed * time_counter)) + "</color>";
		}
		GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, transparency);
		IntroTextScript.style.normal.textColor = new Color (.85f, .75f, .53f, transparency);

		// Advancing resets time_start for the next page; after the last page the next scene loads.
		if (time_counter > PageLenght) {
				if (page_counter < Intro_Img.Length - 1) {
						time_start = Time.time;
						page_counter++;
						GetComponent<SpriteRenderer> ().sprite = Intro_Img[page_counter];
				} else {
						Application.LoadLevel (nextScene);
				}
		}


	}

}
