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
    /// One ad placement: its listener and whether an ad is ready.
    /// </summary>
    internal class HZAdPlacement
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        AdDisplayListener listener;
        bool available;

        public void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public bool IsAvailable()
        {
            return available;
        }

        public void Fetch()
        {
        }

        /// <summary>
        /// Shows the ready ad, which uses it up.
        /// </summary>
        public void Show()
        {
            if (!available)
                return;
            available = false;
            Report("show");
        }

        public void SetAvailableForTest(bool value)
        {
            available = value;
        }

        public void Report(string adState)
        {
            if (listener != null)
                listener(adState, null);
        }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        static readonly HZAdPlacement placement = new HZAdPlacement();

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            placement.SetDisplayListener(new HZAdPlacement.AdDisplayListener(listener));
        }

        public static bool IsAvailable() { return placement.IsAvailable(); }
        public static void Fetch() { placement.Fetch(); }
        public static void Show() { placement.Show(); }
        public static void SetAvailableForTest(bool value) { placement.SetAvailableForTest(value); }
        public static void ReportForTest(string adState) { placement.Report(adState); }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        static readonly HZAdPlacement placement = new HZAdPlacement();

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            placement.SetDisplayListener(new HZAdPlacement.AdDisplayListener(listener));
        }

        public static bool IsAvailable() { return placement.IsAvailable(); }
        public static void Fetch() { placement.Fetch(); }
        public static void Show() { placement.Show(); }
        public static void SetAvailableForTest(bool value) { placement.SetAvailableForTest(value); }
        public static void ReportForTest(string adState) { placement.Report(adState); }
    }
}
