// Stand-in for the Unity Ads service: no ad is fetched or shown. A video is ready and watched to the
// end unless a test sets otherwise.
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions { public System.Action<ShowResult> resultCallback; }

    public static class Advertisement
    {
        internal static bool ready = true;
        internal static ShowResult result = ShowResult.Finished;
        public static bool IsReady(string zone) => ready;
        public static void Show(string zone, ShowOptions options)
        {
            Debug.Log("Ad " + zone + ": " + result);
            options.resultCallback(result);
        }
    }
}
