// Stand-in for Unity Ads (UnityEngine.Advertisements): a shown ad reports its result on the next frame; Finished unless
// the host set NextResult for this one.
namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public class ShowOptions
    {
        public System.Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static bool initialized;

        /// <summary>What the next shown ad reports (set by the host); it goes back to Finished once reported.</summary>
        public static ShowResult NextResult = ShowResult.Finished;

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
        }

        /// <summary>An ad is ready once the SDK is initialized and the device is online.</summary>
        public static bool IsReady(string placementId)
        {
            return initialized && Host.InternetReachable;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = ShowResult.Failed;
            if (IsReady(placementId))
            {
                result = NextResult;
                NextResult = ShowResult.Finished;
            }
            Host.Later(() =>
            {
                if (options != null && options.resultCallback != null)
                    options.resultCallback(result);
            });
        }
    }
}
