using UnityEngine;

/// <summary>
/// Scrubs the "Picture Rotation" clip by horizontal swipe instead of playing it.
/// </summary>
public class PictureRotator : Swipe
{
    private float time = 0.0f;

    public override bool SwipeInProcess(Vector2 delta)
    {
		time += delta.x;

        // Wraps time into 0 to 1, so 1.3 becomes 0.3 and -0.2 becomes 0.8.
        while (time < 0f)
        {
			time++;
		}
        while (time > 1f)
        {
			time--;
		}

        // Выключить Play On Wake на компоненте Animation!!!

        // Заставить сработать воспроизведение Animation
		GetComponent<Animation>()["Picture Rotation"].enabled = true;

        // Вес в блендинге
		GetComponent<Animation>()["Picture Rotation"].weight = 1f;

        // Скорость: 0.0 - пауза, 1.0 - нормальная скорость воспроизведения
		GetComponent<Animation>()["Picture Rotation"].speed = 0f;

        // Воспроизведение 
		GetComponent<Animation>()["Picture Rotation"].time = time;

		return true;
    }
}
