using UnityEngine.UI;

// кнопка главы в меню, объект "Button Scene N"
public class ButtonScene : Button
{
}
