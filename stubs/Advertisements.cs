// Stand-in for the ad network (UnityEngine.Advertisements), not the network: no ad is ever ready
// unless a test's own call sets ready and the result that Show hands back.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool ready;
        public static ShowResult result;

        public static bool IsReady(string placementId)
        {
            return ready;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            options.resultCallback(result);
        }
    }
}
