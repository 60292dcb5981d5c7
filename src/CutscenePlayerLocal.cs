/// <summary>
/// Тот же плеер для анимаций одного персонажа: не становится Instance сцены,
/// поэтому несколько могут играть одновременно.
/// </summary>
public class CutscenePlayerLocal : CutscenePlayer
{
    protected override void Awake()
    {
    }
}
