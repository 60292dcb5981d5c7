using UnityEngine;
using System;

public class GlowingJar : MonoBehaviour
{
    /// <summary>
    /// Состояние банки: светится ли она и нажали ли её.
    /// 
    /// Используется так, сначала по состоянию определяется будет реакция или нет, а потом меняется состояние.
    /// </summary>
    enum Status
    {
        /// <summary>
        /// Банка ещё не светится.
        /// </summary>
        None = 0,
        /// <summary>
        /// Банка уже светится.
        /// </summary>
        Started = 1,
        /// <summary>
        /// Банку уже нажали.
        /// </summary>
        Clicked = 2,
    };
    
    public int GetGlowingJarStatus()
    {
        return Game.GetGlowingJarStatus();
    }

    /// <summary>
    /// Не нажали ли банку, пока она светится. Если не нажали - достижение.
    /// </summary>
    /// <param name="args">Не юзается.</param>
    public void TestGlowingJarStatus(EventArgs args)
    {
        if (GetGlowingJarStatus() == (int)Status.Started)
        {
            AchievementsManager.DoAchievement(AchievementsManager.Achievement.DontTouchGlowBottle);
        }

        Reset();
    }
    /// <summary>
    /// Начали светить. При перемотке статус остаётся прежним.
    /// </summary>
    /// <param name="args">Юзается только fastForward.</param>
    public void SetStarted(EventArgs args)
    {
        if (args.fastForward)
        {
            int status = GetGlowingJarStatus();
            Game.SetGlowingJarStatus(status);
        }
        else
        {
            Game.SetGlowingJarStatus((int)Status.Started);
        }

    }
    /// <summary>
    /// При клике установить статус.
    /// </summary>
    /// <param name="args">Не юзается.</param>
    public void SetClicked(EventArgs args)
    {
        Game.SetGlowingJarStatus((int)Status.Clicked);
    }
    /// <summary>
    /// После проверки сбросить статус до нейтрального.
    /// </summary>
    private void Reset()
    {
        Game.SetGlowingJarStatus((int)Status.None);
    }
}
