/*
 * Persistent singleton that shows Heyzap interstitial and rewarded ads and reports their outcome
 * through static events. Awake keeps the first instance across scenes, registers the SDK display
 * listeners and wires a child AdCanvas panel that stands in for real ads in debug builds.
 * Interstitials can show on the first enable and then each time the countdown runs out. While one
 * is on screen the game is paused and muted, and its hide event restores the earlier pause state,
 * fires InterstitialCompleted and fetches the next ad.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Heyzap;
using System;

public class MIBEVO_Show : MonoBehaviour
{
    /// <summary>
    /// Static, so the first-run ad is shown at most once while the app runs, even if this object is
    /// created again.
    /// </summary>
    private static bool first_time_shown = false;
    public bool show_on_first_run;
    public static MIBEVO_Show Instance;
    public bool show_on_timer;
    public float timer = 240;
    private float timer_val;
    /// <summary>
    /// Set when the game was already paused as an ad began, so PauseOff can leave it paused.
    /// </summary>
    private bool isPause;
    public static event System.Action IncentivizedComplited;
    public static event System.Action IncentivizedIncomplited;
    public static event System.Action InterstitialCompleted;

    //Fake Ad
    private GameObject adCanvasGO;
    private Button fakeAdevertButton;
    private Text fakeAdevertText;

    //Heyzap

    public static bool IncentivizedAvailable
    {
        get { return HZIncentivizedAd.IsAvailable(); }
    }

    private void Awake()
    {
        //Create singleton
        if (Instance == null)
        {
            DontDestroyOnLoad(this.gameObject);
            Instance = this;
        }
        else if (Instance != this)
        {
            // A duplicate removes itself and returns before registering listeners again or
            // touching the ad canvas.
            Destroy(gameObject);
            return;
        }

        //Display Method delegate init
        InitializeInterstitial();
        InitializeIncentivized();

        //timer
        timer_val = timer;
        //init fake ad com
        EventSystem es = EventSystem.current;

        if (es == null)
        {
            Debug.LogError("It seems that the scene doesn't have EventSystem.");
        }

        // Expects a child AdCanvas with FakeMessageText and CloseButton children; a missing one
        // causes a NullReferenceException here.
        adCanvasGO = transform.Find("AdCanvas").gameObject;
        fakeAdevertText = adCanvasGO.transform.Find("FakeMessageText").GetComponent<Text>();
        fakeAdevertButton = adCanvasGO.transform.Find("CloseButton").GetComponent<Button>();

        fakeAdevertButton.onClick.AddListener(CloseFakeAd);

        // Hides the panel at startup; this also raises InterstitialCompleted unless the panel text
        // already reads Incentivized.
        CloseFakeAd();
    }

    private void ShowFakeAd(string message)
    {
        adCanvasGO.SetActive(true);
        fakeAdevertText.text = message;
    }

    private void CloseFakeAd()
    {
        adCanvasGO.SetActive(false);

        // Closing the fake panel counts as a finished ad of the kind it showed.
        if (fakeAdevertText.text == "Incentivized")
        {
            if (IncentivizedComplited != null)
                IncentivizedComplited();
        }
        else if (InterstitialCompleted != null)
            InterstitialCompleted();
    }



    private static void InitializeIncentivized()
    {
        // Only the complete and incomplete results raise events; every other state is ignored.
        HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag)
        {
            if (adState.Equals("incentivized_result_complete") && IncentivizedComplited != null)
            {
                IncentivizedComplited();
            }
            if (adState.Equals("incentivized_result_incomplete") && IncentivizedIncomplited != null)
            {
                IncentivizedIncomplited();
            }
        };
        HZIncentivizedAd.SetDisplayListener(listener);
    }

    private void InitializeInterstitial()
    {
        HZInterstitialAd.AdDisplayListener listener = delegate (string adState, string adTag)
        {
            if (adState.Equals("show"))
            {
                PauseOn();
            }
            if (adState.Equals("hide"))
            {
                PauseOff();
                // Prefetches so that a later ShowNow finds an interstitial ready.
                HZInterstitialAd.Fetch();
            }
            if (adState.Equals("click"))
            {
            }
            if (adState.Equals("failed"))
            {
            }
            if (adState.Equals("available"))
            {
            }
            if (adState.Equals("fetch_failed"))
            {
            }
            if (adState.Equals("audio_starting"))
            {
            }
            if (adState.Equals("audio_finished"))
            {
            }
        };
        HZInterstitialAd.SetDisplayListener(listener);
    }

    private void OnEnable()
    {
        if (show_on_first_run && !first_time_shown && Instance == this)
        {
            first_time_shown = true;
            ShowNow();
        }
        HZInterstitialAd.Fetch();
        HZIncentivizedAd.Fetch();
    }

    private void PauseOn()
    {
        // A timeScale of 0 here means the game was paused before the ad, so that is remembered.
        if (Time.timeScale == 0f) isPause = true;
        Time.timeScale = 0f;
        AudioListener.volume = 0f;
    }

    private void PauseOff()
    {
        Time.timeScale = 1f;
        if (isPause)
        {
            // Restores the earlier pause: a paused menu at timeScale 0 goes back to 0 after the
            // ad, not to 1.
            Time.timeScale = 0f;
            isPause = false;
        }
        AudioListener.volume = 1f;

        if (InterstitialCompleted != null)
            InterstitialCompleted();
    }

    private void Update()
    {
        if (!show_on_timer)
            return;
        timer_val -= Time.deltaTime;
        // With timer 240, an ad is tried every 240 seconds of scaled time; deltaTime is 0 while
        // paused, so the countdown halts then.
        if (timer_val <= 0) ShowNow();
    }

    public void ShowNow()
    {
        if (show_on_timer) timer_val = timer;
        //Heyzap.
        if (Debug.isDebugBuild)
        {
            //Fake
            ShowFakeAd("Interstitial");
            return;
        }

        // In release builds nothing shows when no interstitial is ready, but the timer has already
        // restarted.
        if (HZInterstitialAd.IsAvailable())
        {
            HZInterstitialAd.Show();
        }
    }

    public void ShowIncentivized()
    {
        if (Debug.isDebugBuild)
        {
            //Fake
            ShowFakeAd("Incentivized");
            return;
        }

        if (HZIncentivizedAd.IsAvailable())
        {
            HZIncentivizedAd.Show();
        }
        // Fetches after every request, so a rewarded ad is loading for the next call.
        HZIncentivizedAd.Fetch();
    }
}
