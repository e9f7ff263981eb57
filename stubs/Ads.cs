// Stand-in for Unity Ads: no network; a placement is ready once initialized, Show reports NextResult, Banner.Show loads the banner.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public enum BannerPosition { TOP_LEFT, TOP_CENTER, TOP_RIGHT, BOTTOM_LEFT, BOTTOM_CENTER, BOTTOM_RIGHT, CENTER }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static ShowResult NextResult = ShowResult.Finished;

        public static bool isInitialized { get; private set; }
        public static void Initialize(string gameId, bool testMode) => isInitialized = true;
        /// <summary>
        /// Ignores placementId and gives true once Initialize has run, whereas Unity Ads reports
        /// whether that placement has an ad ready.
        /// </summary>
        public static bool IsReady(string placementId) => isInitialized;
        public static void Show(string placementId, ShowOptions options) => options?.resultCallback?.Invoke(NextResult);

        public static class Banner
        {
            public static bool isLoaded { get; private set; }
            public static void SetPosition(BannerPosition bannerPosition) { }
            public static void Show(string placementId) => isLoaded = true;
            public static void Hide(bool destroy = false) => isLoaded = false;
        }
    }
}
