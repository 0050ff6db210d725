// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad is always ready, and Show plays it to the end:
// it prints that it plays, then answers ShowResult.Finished through the options' resultCallback.
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public System.Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId = null)
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Advertisement: playing " + placementId + " to the end");
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(ShowResult.Finished);
            }
        }
    }
}
