using UnityEngine;

/// <summary>
/// Развилка: играет один из путей (актов) по номеру nextActWay и завершается вместе с ним.
/// nextActWay выставляет тот, кто играл до развилки (например, битва с боссом).
/// </summary>
public class ForkGameDirector : Gameplay
{
    [Header("Fork Game Director")]
    public UnityEngine.Object[] ways;
    public int nextActWay;
    private IAct[] waysArray;

    protected new void Awake()
    {
        base.Awake();
        ActFunctions.ConvertObjects(ways, out waysArray);
    }

    public override void onPlay()
    {
        if (0 <= nextActWay && nextActWay < waysArray.Length)
        {
            IAct way = waysArray[nextActWay];
            way.ResetState();
            way.Play(name, "WayComplete", isFastForward);
        }
        else
        {
            Complete();
        }
    }

    private void WayComplete()
    {
        Complete();
    }
}
