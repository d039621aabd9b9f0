// Stands in for the Unity Ads service (UnityEngine.Advertisements and UnityEngine.Monetization), plainly:
// placements are ready once initialised, a banner says when it is shown or hidden, and a shown ad says
// so and, after it has played, gives its callback Finished unless a test's own call set Host.AdResult.
using StandIn;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        internal static bool initialised;

        public static void Initialize(string gameId, bool testMode)
        {
            initialised = true;
        }

        public static bool IsReady(string placementId)
        {
            return initialised;
        }

        public static class Banner
        {
            public static void Show(string placementId)
            {
                Host.Say("Banner shown: " + placementId);
            }

            public static void Hide()
            {
                Host.Say("Banner hidden");
            }
        }
    }
}

namespace UnityEngine.Monetization
{
    public enum ShowResult
    {
        Finished,
        Skipped,
        Failed
    }

    public delegate void ShowAdFinishCallback(ShowResult finishState);

    public class PlacementContent
    {
        public string placementId { get; internal set; }
    }

    public class ShowAdPlacementContent : PlacementContent
    {
        /// <summary>
        /// How long a stand-in ad plays before its callback.
        /// </summary>
        private const float Length = 1f;

        public void Show(ShowAdFinishCallback callback = null)
        {
            Host.Say("Ad shown: " + placementId);

            if (callback != null)
            {
                ShowResult result = Host.AdResult;
                Host.AddTimer(null, null, Length, 0f, () => callback(result));
            }
        }
    }

    public static class Monetization
    {
        internal static bool initialised;

        public static void Initialize(string gameId, bool testMode)
        {
            initialised = true;
        }

        public static bool IsReady(string placementId)
        {
            return initialised;
        }

        public static PlacementContent GetPlacementContent(string placementId)
        {
            return initialised ? new ShowAdPlacementContent { placementId = placementId } : null;
        }
    }
}
