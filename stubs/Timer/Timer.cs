// Stand-in for the UnityTimer asset (global Timer): a registered timer runs its action once its
// duration has passed on the frame loop (scaled time unless useRealTime), driven by a hidden
// "[Timer]" object; a timer whose owner is destroyed is cancelled.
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
    readonly bool isLooped;
    readonly bool usesRealTime;
    readonly MonoBehaviour owner;
    readonly bool hasOwner;
    readonly int registeredFrame;
    float elapsed;
    bool isDone;

    Timer(float duration, Action onComplete, Action<float> onUpdate, bool isLooped, bool usesRealTime, MonoBehaviour owner)
    {
        this.duration = duration;
        this.onComplete = onComplete;
        this.onUpdate = onUpdate;
        this.isLooped = isLooped;
        this.usesRealTime = usesRealTime;
        this.owner = owner;
        hasOwner = !ReferenceEquals(owner, null);
        registeredFrame = Time.frameCount;
    }

    public static Timer Register(float duration, Action onComplete, Action<float> onUpdate = null,
        bool isLooped = false, bool useRealTime = false, MonoBehaviour autoDestroyOwner = null)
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
        var timer = new Timer(duration, onComplete, onUpdate, isLooped, useRealTime, autoDestroyOwner);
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
        if (hasOwner && owner == null)
        {
            isDone = true;
            return;
        }
        elapsed += usesRealTime ? Time.unscaledDeltaTime : Time.deltaTime;
        try
        {
            onUpdate?.Invoke(Math.Min(elapsed, duration));
            if (isDone || elapsed < duration)
            {
                return;
            }
            if (isLooped)
            {
                elapsed = 0f;
            }
            else
            {
                isDone = true;
            }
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
