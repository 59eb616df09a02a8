/*
 * Runs as a startup object that survives scene loads: it reads an ads switch from PlayerPrefs,
 * requests a bottom banner, and loads the Menu scene after 0.3 s. Static flags let any code ask
 * for the interstitial to be shown, or for the interstitial or banner to be destroyed and
 * requested again. Update turns each flag into a numbered step and runs it through a small state
 * machine, with a 0.1 s wait between destroying and requesting again. Every ad request and the
 * interstitial show are skipped when the stored flag is 99. A separate handler class approves
 * in-app purchases only for listed product ids.
 */
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Purchase handler that approves only the ids in validSkus and finishes every result it is handed.
/// </summary>
public class GoogleMobileAdsDemoHandler : IInAppPurchaseHandler {
    readonly string[] validSkus =
        new string[] { "android.test.purchased" };

    /// <summary>
    /// Returns null, so no Android public key is supplied.
    /// </summary>
    public string AndroidPublicKey { get { return null; } }
    public void OnInAppPurchaseFinished(IInAppPurchaseResult result)
    {
        result.FinishPurchase();
    }

    /// <summary>
    /// Exact, case-sensitive match against validSkus: "android.test.purchased" returns true, while
    /// any other id, or null, returns false.
    /// </summary>
    public bool IsValidPurchase(string sku)
    {
        foreach (string validSku in validSkus) {
            if (sku == validSku) {
                return true;
            }
        }
        return false;
    }
}

public class StartScript : MonoBehaviour
{
    private BannerView bannerView;
    private InterstitialAd interstitial;

    /// <summary>
    /// The request flags are static, so they can be raised without a reference to this object;
    /// Update clears each one when it starts the matching step.
    /// </summary>
    public static bool BannerViewReloadFlag = false;
    public static bool InterstitialShowFlag = false;
    public static bool InterstitialReloadFlag = false;
    /// <summary>
    /// Set in Awake from the system language name, with both Chinese variants reduced to "Chinese".
    /// </summary>
    public static string Langauge;
    /// <summary>
    /// Loaded from PlayerPrefs in Start; the value 99 turns off every ad request and the
    /// interstitial show.
    /// </summary>
    public static int AdsWorkFlag;

    /// <summary>
    /// StepTime counts down the current step's wait, and StepCount is the state-machine position; 0
    /// and any value without a case are idle.
    /// </summary>
    private float StepTime;
    private int StepCount;
    /// <summary>
    /// Seconds left until the Menu scene is loaded.
    /// </summary>
    private float StartTime = 0.30f;

    private static string APP_ID = "ca-app-pub-0000000000000000/0000000000";
    private static string APP_INTER_ID = "ca-app-pub-0000000000000000/1111111111";
    private static string TEST_ID = "";

    private static string outputMessage = string.Empty;
    /// <summary>
    /// Write-only: outside code can set the status text, but this property gives no way to read it.
    /// </summary>
    public static string OutputMessage
    {
        set { outputMessage = value; }
    }

    #region UNITY_CODES
    private void Awake()
    {
        // Keeps this object and its ad references alive when Start1 loads the Menu scene.
        DontDestroyOnLoad(this);
        Langauge = Application.systemLanguage.ToString();
        if (Langauge == "ChineseTraditional" || Langauge == "ChineseSimplified")
        {
            Langauge = "Chinese";
        }
    }
    private void Start()
    {
        outputMessage = "Start";
        // Must run before RequestBanner, which checks AdsWorkFlag. PlayerPrefs.GetInt gives 0 for
        // a key never saved, so ads run by default.
        ReadRecord();
        RequestBanner();
    }
    private void Start1()
    {
        Debug.Log("Start1  ");
        Application.LoadLevel("Menu");
    }

    private void Update()
    {
        // Counts down once: the frame that crosses zero loads the menu. After that StartTime stays
        // at or below zero, so the load never fires again.
        if (StartTime > 0)
        {
            StartTime -= Time.deltaTime;
            if (StartTime <= 0)
            {
                Start1();
            }
        }

        // A flag starts a step only when no wait is running, and at most one flag per frame, in
        // the order show, interstitial reload, banner reload; the other flags stay raised.
        if (StepTime > 0)
        {
            // A step waiting out its 0.1 s keeps the flags for later frames.
        }
        else if (InterstitialShowFlag == true)
        {
            StepCount = 2000;
            InterstitialShowFlag = false;
        }
        else if (InterstitialReloadFlag == true)
        {
            StepCount = 2100;
            InterstitialReloadFlag = false;
        }
        else if (BannerViewReloadFlag == true)
        {
            StepCount = 3100;
            BannerViewReloadFlag = false;
        }

        // Counts down only while StepTime is not negative, so after a wait ends it rests at a
        // small negative value and reads as idle above.
        if (StepTime >= 0)
        {
            StepTime -= Time.deltaTime;
        }

        // Trace for 2100 at 0.05 s per frame: frame 1 sets StepTime to 0.1 and destroys the ad;
        // frame 2 leaves 0.05 and waits; frame 3 reaches 0, so 2101 moves to 2102 and requests
        // again. 2102 has no case and falls to default.
        switch (StepCount)
        {
            case 1000:  // 播放
                StepTime = 0.1f;
                StepCount++;
                break;
            case 1001:  // 播放
                if (StepTime <= 0)
                {
                    StepCount++;
                }
                break;
            // Moves to 2001, which has no case, so each flag shows the ad once.
            case 2000:  // Show Interstitial
                StepCount++;
                ShowInterstitial1();
                break;
            // Destroys first, then waits 0.1 s in 2101 before a new interstitial is built.
            case 2100:  // Destroy Interstitial
                StepTime = 0.1f;
                StepCount++;
                if (interstitial != null)
                {
                    outputMessage = "interstitial.Destroy";
                    interstitial.Destroy();
                }
                break;
            case 2101:
                if (StepTime <= 0)
                {
                    StepCount++;
                    RequestInterstitial();
                }
                break;
            // The same destroy, wait and request-again pattern as 2100, applied to the banner.
            case 3100:  // BannerView Destroy
                StepTime = 0.1f;
                StepCount++;
                if (bannerView != null)
                {
                    bannerView.Destroy();
                }
                break;
            case 3101:
                if (StepTime <= 0)
                {
                    StepCount++;
                    RequestBanner();
                }
                break;
            default:
                break;
        }
    }

    private void OnGUI()
    {
    }

    private void ReadRecord()
    {
        string key = "AdsWorkFlag";
        // PlayerPrefs
        AdsWorkFlag = PlayerPrefs.GetInt(key);
    }
    //
    // AdMob
    //
    private void RequestBanner()
    {
        // AdsWorkFlag = 99 : Ads do not work
        if (AdsWorkFlag == 99)
        {
            return;
        }

        // Get the bottom center.
        bannerView = new BannerView(APP_ID , AdSize.SmartBanner, AdPosition.Bottom);

        // Register for ad events.
        bannerView.AdLoaded += HandleAdLoaded;
        // Each call builds a new BannerView, so the handlers are attached again to every new
        // instance.
        bannerView.AdFailedToLoad += HandleAdFailedToLoad;
        bannerView.AdOpened += HandleAdOpened;
        bannerView.AdClosing += HandleAdClosing;
        bannerView.AdClosed += HandleAdClosed;
        bannerView.AdLeftApplication += HandleAdLeftApplication;

        // Load a banner ad.
        bannerView.LoadAd(createAdRequest());

    }
    private void RequestInterstitial()
    {
        // AdsWorkFlag = 99 : Ads do not work
        if (AdsWorkFlag == 99)
        {
            return;
        }

        // Initialize an InterstitialAd.
        interstitial = new InterstitialAd(APP_INTER_ID);
        // Register for ad events.
        interstitial.AdLoaded += HandleInterstitialLoaded;
        // Each request makes a new InterstitialAd and subscribes again; the field then points at
        // the newest ad, which step 2100 destroys.
        interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
        interstitial.AdOpened += HandleInterstitialOpened;
        interstitial.AdClosing += HandleInterstitialClosing;
        interstitial.AdClosed += HandleInterstitialClosed;
        interstitial.AdLeftApplication += HandleInterstitialLeftApplication;
        // Load an interstitial ad.
        interstitial.LoadAd(createAdRequest());
    }
    /// <summary>
    /// Builds the request used by both ad types, with the simulator and TEST_ID added as test
    /// devices, and sets the status text to "Create.".
    /// </summary>
    private AdRequest createAdRequest()
    {
        outputMessage = "Create.";
        return new AdRequest.Builder()
                .AddTestDevice("SIMULATOR")
                .AddTestDevice(TEST_ID)
                .Build();
    }

    private void ShowInterstitial1()
    {
        // AdsWorkFlag = 99 : Ads do not work
        if (AdsWorkFlag == 99)
        {
            return;
        }

        // Shows only after loading has finished; otherwise it logs and records that the ad is not
        // ready, and nothing here tries the show again.
        if (interstitial.IsLoaded())
        {
            outputMessage = "Interstitial is ready.";
            interstitial.Show();
        }
        else
        {
            MonoBehaviour.print("Interstitial is not ready yet.");
            outputMessage = "Interstitial is not ready yet.";
        }
    }
    // Handle events //////////////////////////////////////////
    #region AdMob_API
    public void HandleAdLoaded(object sender, System.EventArgs args)
    {
        // Banner handlers only write to the log and change no state.
        MonoBehaviour.print("HandleAdLoaded event received.");
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleAdOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");
    }

    void HandleAdClosing(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosing event received");
    }

    public void HandleAdClosed(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeftApplication event received");
    }
    // Interstitial Ad events.
    public void HandleInterstitialLoaded(object sender, System.EventArgs args)
    {
        // Interstitial handlers log, and all but the failure and left-application handlers also
        // set the status text.
        MonoBehaviour.print("HLoaded event received.");
        outputMessage = "ILoaded event received.";
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "HandleInterstitialFailedToLoad event received with message: " + args.Message);
    }

    public  void HandleInterstitialOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialOpened event received");
        outputMessage = "HandleInterstitialOpened event received.";
    }

    void HandleInterstitialClosing(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialClosing event received");
        outputMessage = "HIClosing event received";
    }

    public void HandleInterstitialClosed(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialClosed event received");
        outputMessage = "andleInterstitialClosed event received.";
    }

    public void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLeftApplication event received");
    }
    #endregion AdMob_API
}
#endregion UNITY_CODES
