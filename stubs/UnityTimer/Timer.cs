// Stand-in for the UnityTimer library: Timer.Register runs an action once after a delay in game time,
// on the engine's frame loop.
using System;
using System.Collections;
using UnityEngine;

public static class Timer
{
    public static void Register(float duration, Action onComplete)
    {
        Engine.Run(Wait(Time.time + duration, onComplete));
    }

    private static IEnumerator Wait(float end, Action onComplete)
    {
        while (Time.time < end)
        {
            yield return null;
        }
        onComplete();
    }
}
