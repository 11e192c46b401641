// Stand-in for the engine's video ads service (UnityEngine.Advertisements): every video is watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static bool isSupported
        {
            get { return true; }
        }

        public static bool testMode { get; set; }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        // Prints "ad: rewarded video "PLACEMENT" played to the end", then reports Finished at once.
        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("ad: rewarded video \"" + placementId + "\" played to the end");
            if (options != null && options.resultCallback != null)
                options.resultCallback(ShowResult.Finished);
        }
    }
}
