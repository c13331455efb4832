// Stand-in for the Google Play Games plug-in: no game service is reached. Activate makes it
// Social.Active, with a local user who is not signed in (Authenticate answers false).
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;

        public ILocalUser localUser { get; } = new SignedOutUser("Play Games");

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            if (instance == null) InitializeInstance(new PlayGamesClientConfiguration());
            Social.Active = instance;
            return instance;
        }
    }
}
