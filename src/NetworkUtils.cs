using System;
using System.Collections;
using UnityEngine;

public static class NetworkUtils
{
    /// <summary>
    /// Waits one frame, then calls back with whether the device reaches a network.
    /// </summary>
    public static IEnumerator checkInternetConnection(Action<bool> action)
    {
        yield return null;
        action(Application.internetReachability != NetworkReachability.NotReachable);
    }
}
