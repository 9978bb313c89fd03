// Stand-in for Firebase Analytics: events are logged, not sent.
namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name) => UnityEngine.Debug.Log("Analytics event " + name);
    }
}
