using UnityEngine;

/// <summary>
/// Скрипт кнопки "Помощь".
/// </summary>
public class HelpButton : MonoBehaviour {
    // Скрипт-управляющий окном помощи и паузы.
    SceneController sceneController;    
    // Скрипт-управляющий кнопкой паузы.
    PauseButton pauseButton;
	/// <summary>
	/// Инициализация.
	/// </summary>
	void Start() {
        sceneController = GameObject.Find("SceneController").GetComponent<SceneController>();
        pauseButton = GameObject.Find("Pause Button").GetComponent<PauseButton>();
	}
    /// <summary>
    /// При нажатии на "Помощь" окно открывается, только если разрешены действия пользователя.
    /// </summary>
    public void OnClicked()
    {
        if (pauseButton.IsEnabledGameplay)
        {
            sceneController.ShowHelp();
        }
    }
}
