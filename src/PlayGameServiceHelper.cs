using System;
using GooglePlayGames;

public static class PlayGameServiceHelper
{
    /// <summary>
    /// Signs in to the play games service and calls back with whether it worked.
    /// </summary>
    public static void Init(Action<bool> callback)
    {
        PlayGamesPlatform.Instance.Authenticate(callback);
    }
}
