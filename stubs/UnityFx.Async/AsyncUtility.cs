// Stand-in for the UnityFx.Async library: AsyncUtility.SendToMainThread runs an action on the engine's
// next frame.
using System;
using System.Collections;
using UnityEngine;

namespace UnityFx.Async
{
    public static class AsyncUtility
    {
        public static void SendToMainThread(Action action)
        {
            Engine.Run(Send(action));
        }

        private static IEnumerator Send(Action action)
        {
            action();
            yield break;
        }
    }
}
