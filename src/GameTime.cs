/*
 * Supplies a clamped, scaled time step per frame and a per-run clock; TimeScale changes go to
 * player and item listeners, and a lowered scale eases back to 1.
 */
using UnityEngine;

public class GameTime : SingletonBase<GameTime>
{

    public event System.Action<float> PlayerTimeScaleChangeEvent;
    public event System.Action<float> ItemTimeScaleChangeEvent;

    private float deltaTime;
    /// <summary>
    /// Update时间
    /// </summary>
    public float DeltaTime
    {
        get { return deltaTime; }
        set { deltaTime = value; }
    }

    private float timeScale = 1;
    public float TimeScale
    {
        get { return timeScale; }
        set
        {
            timeScale = value;

            if (PlayerTimeScaleChangeEvent != null)
            {
                PlayerTimeScaleChangeEvent(timeScale);
            }

            if (ItemTimeScaleChangeEvent != null)
            {
                ItemTimeScaleChangeEvent(timeScale);
            }
        }
    }

    private float runTime;
    /// <summary>
    /// 每次运行从0开始计时
    /// </summary>
    public float RunTime
    {
        get { return runTime; }
        set { runTime = value; }
    }


    public void Init()
    {
        RunTime = 0;
    }

    public void OnUpdate(float deltaTime)
    {
        // While paused the step is 0 and RunTime does not advance.
        if (SingletonBase<GameData>.Instance.IsPause)
        {
            DeltaTime = 0;
            return;
        }

        // Caps the raw step at 0.1 s, e.g. 0.25 becomes 0.1.
        deltaTime = Mathf.Min(0.100f, deltaTime);

        DeltaTime = deltaTime * TimeScale;

        if (TimeScale < 1)
        {
            if (TimeScale < 0.99f)
            {
                // Eases by the raw step as a fraction: 0.5 at 0.02 s becomes 0.51; each set raises
                // both events, and a scale of 0.99 or above snaps to 1.
                TimeScale = Mathf.Lerp(TimeScale, 1, deltaTime);
            }
            else
            {
                TimeScale = 1;
            }
        }
        RunTime += DeltaTime;
    }

    /// <summary>
    /// Raises only the item event, leaving TimeScale unchanged.
    /// </summary>
    public void SetItemAnimSpeed(float speed)
    {
        if (ItemTimeScaleChangeEvent != null)
        {
            ItemTimeScaleChangeEvent(speed);
        }
    }
}
