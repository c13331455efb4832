// Stand-in for the Unity engine's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): no
// game service is reached here. The local user is not signed in and Authenticate answers false.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }

    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
    }

    // A user who is not signed in and can't be.
    internal class SignedOutUser : ILocalUser
    {
        readonly string service;
        internal SignedOutUser(string service) { this.service = service; }
        public bool authenticated { get { return false; } }
        public string userName { get { return ""; } }
        public string id { get { return "0"; } }
        public void Authenticate(Action<bool> callback)
        {
            Debug.Log(service + ": authentication failed, no user signed in");
            callback?.Invoke(false);
        }
    }

    internal class LocalPlatform : ISocialPlatform
    {
        public ILocalUser localUser { get; } = new SignedOutUser("Social");
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static SocialPlatforms.ISocialPlatform Active { get; set; } = new SocialPlatforms.LocalPlatform();
    }
}
