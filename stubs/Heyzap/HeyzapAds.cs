// Stand-in for the Heyzap ads SDK. An ad service is not rebuilt: no ad is ever available. Only a
// test's own call (SetAvailableForTest, ReportForTest) makes one available or reports what it did.
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        public static void Start(string publisherId, int options)
        {
            Debug.Log("HeyzapAds started");
        }

        public static void ShowMediationTestSuite()
        {
        }

        public static void SetGdprConsent(bool consent)
        {
        }

        public static void ShowDebugLogs()
        {
        }
    }

    /// <summary>
    /// One ad placement, with its own listener and ready ad for each placement type T.
    /// </summary>
    public class HZAdPlacement<T>
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        static AdDisplayListener listener;
        static bool available;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static bool IsAvailable()
        {
            return available;
        }

        public static void Fetch()
        {
        }

        /// <summary>
        /// Shows the ready ad, which uses it up.
        /// </summary>
        public static void Show()
        {
            if (!available)
                return;
            available = false;
            ReportForTest("show");
        }

        public static void SetAvailableForTest(bool value)
        {
            available = value;
        }

        public static void ReportForTest(string adState)
        {
            if (listener != null)
                listener(adState, null);
        }
    }

    public class HZInterstitialAd : HZAdPlacement<HZInterstitialAd>
    {
    }

    public class HZIncentivizedAd : HZAdPlacement<HZIncentivizedAd>
    {
    }
}
