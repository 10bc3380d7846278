// Stand-in for Unity Ads (UnityEngine.Advertisements): written from this project's callers, not from Unity's code.
// Always supported and ready once initialized; Show reports an "ad" happening and answers Finished at once.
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
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isSupported { get { return true; } }

        public static bool isInitialized { get; private set; }

        public static bool isShowing { get; private set; }

        public static void Initialize(string gameId, bool testMode) { isInitialized = true; }

        public static bool IsReady() { return isInitialized; }

        /// <summary>Shows a rewarded video: reports it and calls options.resultCallback(ShowResult.Finished).</summary>
        public static void Show(string placementId, ShowOptions options)
        {
            isShowing = true;
            Engine.Report("ad", "rewarded" + (string.IsNullOrEmpty(placementId) ? "" : " " + placementId));
            isShowing = false;
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
        }

        internal static void Reset()
        {
            isInitialized = false;
            isShowing = false;
        }
    }
}
