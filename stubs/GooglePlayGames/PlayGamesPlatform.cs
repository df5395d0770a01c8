// Stand-in for the Google Play Games plug-in's sign-in (GooglePlayGames.PlayGamesPlatform): the
// calls the scripts make, with sign-in settable by the host and saved games kept as local files.
using System;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        /// <summary>
        /// Set by the host: when true, every sign-in fails.
        /// </summary>
        public static bool SignInFails;

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public ISavedGameClient SavedGame { get; } = new FileSavedGameClient();

        public void Authenticate(Action<bool> callback)
        {
            callback(!SignInFails);
        }
    }
}
