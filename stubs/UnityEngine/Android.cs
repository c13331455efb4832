// Stand-in for the Unity engine's bridge to Java on Android (AndroidJavaObject, AndroidJavaClass). There
// is no Java here: calls answer as a device on which Google Play Services are missing
// (isGooglePlayServicesAvailable gives 1, SERVICE_MISSING); the player's activity and the Google API
// singleton are plain objects; any other call is logged and gives the type's default.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName); }

        T Answer<T>(string member)
        {
            object answer = null;
            switch (className + "." + member)
            {
                case "com.google.android.gms.common.GoogleApiAvailability.getInstance": answer = new AndroidJavaObject(className); break;
                case "com.google.android.gms.common.GoogleApiAvailability.isGooglePlayServicesAvailable": answer = 1; break;
                case "com.unity3d.player.UnityPlayer.currentActivity": answer = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity"); break;
                default: Debug.Log("AndroidJavaObject: no Java here for " + className + "." + member); break;
            }
            return answer is T t ? t : default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
