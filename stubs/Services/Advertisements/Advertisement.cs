// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad is shown; every ad is ready and is reported
// watched to the end (ShowResult.Finished), so a rewarded video always earns its reward.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool IsReady(string placementId)
        {
            return true;
        }

        // Answers at once (synchronously) through options.resultCallback.
        public static void Show(string placementId, ShowOptions options)
        {
            string placement = string.IsNullOrEmpty(placementId) ? "(default)" : placementId;
            Debug.Log("Unity Ads: ad for placement '" + placement + "' shown (nothing to show), result Finished.");
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(ShowResult.Finished);
            }
        }
    }
}
