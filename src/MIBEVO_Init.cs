/*
 * On Awake, starts the Heyzap SDK, opens its mediation test suite when test_ads is set, grants
 * GDPR consent and turns on debug logs.
 */
using UnityEngine;
using Heyzap;

public class MIBEVO_Init : MonoBehaviour
{
    public bool test_ads;

    private void Awake()
    {
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
        if (test_ads)
            HeyzapAds.ShowMediationTestSuite();
        HeyzapAds.SetGdprConsent(true);
        HeyzapAds.ShowDebugLogs();
    }
}
