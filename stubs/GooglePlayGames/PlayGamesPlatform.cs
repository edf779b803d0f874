// Stand-in for Google Play Games (not on this machine).
using System;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        public static BasicApi.SignInStatus SignInResult = BasicApi.SignInStatus.Success;
        public ISavedGameClient SavedGame { get; } = new FileSavedGameClient();
        public static PlayGamesPlatform Activate() { return Instance; }
        /// <summary>
        /// In this stub, Authenticate reports SignInResult at once, unlike Play Games, which runs a
        /// real sign-in.
        /// </summary>
        public void Authenticate(Action<BasicApi.SignInStatus> callback) { callback(SignInResult); }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum SignInStatus { Success, Canceled }
    public enum DataSource { ReadCacheOrNetwork }
}
