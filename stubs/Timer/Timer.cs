// Stand-in for the UnityTimer asset (global Timer): a registered timer runs its action once its
// duration has passed on the frame loop (scaled time), driven by a hidden "[Timer]" object.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Timer
{
    static readonly List<Timer> timers = new List<Timer>();
    static TimerDriver driver;

    readonly float duration;
    readonly Action onComplete;
    readonly Action<float> onUpdate;
    readonly int registeredFrame;
    float elapsed;
    bool isDone;

    Timer(float duration, Action onComplete, Action<float> onUpdate)
    {
        this.duration = duration;
        this.onComplete = onComplete;
        this.onUpdate = onUpdate;
        registeredFrame = Time.frameCount;
    }

    public static Timer Register(float duration, Action onComplete, Action<float> onUpdate = null)
    {
        if (driver == null)
        {
            // A new world (first use, or the engine was reset): timers of the old one are dropped.
            foreach (var old in timers)
            {
                old.isDone = true;
            }
            timers.Clear();
            var go = new GameObject("[Timer]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            driver = go.AddComponent<TimerDriver>();
        }
        var timer = new Timer(duration, onComplete, onUpdate);
        timers.Add(timer);
        return timer;
    }

    public void Cancel()
    {
        isDone = true;
    }

    internal static void UpdateAll()
    {
        int frame = Time.frameCount;
        foreach (var timer in timers.ToArray())
        {
            // A timer registered during this frame starts counting on the next one.
            if (!timer.isDone && timer.registeredFrame != frame)
            {
                timer.Tick();
            }
        }
        timers.RemoveAll(t => t.isDone);
    }

    void Tick()
    {
        elapsed += Time.deltaTime;
        try
        {
            onUpdate?.Invoke(Math.Min(elapsed, duration));
            if (isDone || elapsed < duration)
            {
                return;
            }
            isDone = true;
            onComplete?.Invoke();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
}

internal sealed class TimerDriver : MonoBehaviour
{
    void Update()
    {
        Timer.UpdateAll();
    }
}
