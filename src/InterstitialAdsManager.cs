/*
 * A singleton that persists across scenes and loads and shows a Unity Ads interstitial every
 * showEveryXRuns ended runs. Loading starts here if Ads is already initialized; otherwise
 * AdsInitializer starts it. After an ad closes, the next one is loaded.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class InterstitialAdsManager : MonoBehaviour, IUnityAdsLoadListener, IUnityAdsShowListener
{
    public static InterstitialAdsManager Instance;

    private string adUnitId = "Interstitial1";

    public int runCount = 0;
    public int showEveryXRuns = 3;

    void Awake()
    {
        // The first instance survives scene loads, and any copy from a reloaded scene destroys
        // itself.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // Before initialization a load fails, so AdsInitializer loads once it completes.
        if (Advertisement.isInitialized)
            LoadAd();
    }

    public void OnRunEnded()
    {
        runCount++;

        // With showEveryXRuns at 3, runs 1 and 2 only count, and run 3 calls ShowAd and sets the
        // count back to 0, even when ShowAd only logs.
        if (runCount >= showEveryXRuns)
        {
            ShowAd();
            runCount = 0;
        }
    }

    public void LoadAd()
    {
        Advertisement.Load(adUnitId, this);
    }

    public void ShowAd()
    {
        // This checks initialization and platform support, not whether a load has finished.
        if (Advertisement.isInitialized && Advertisement.isSupported)
        {
            Advertisement.Show(adUnitId, this);
        }
        else
        {
            Debug.Log("Ad not ready");
        }
    }

    public void OnUnityAdsAdLoaded(string adUnitId)
    {
        Debug.Log("Interstitial Loaded");
    }

    public void OnUnityAdsFailedToLoad(string adUnitId, UnityAdsLoadError error, string message)
    {
        Debug.Log("Load Failed: " + message);
    }

    public void OnUnityAdsShowComplete(string adUnitId, UnityAdsShowCompletionState state)
    {
        Debug.Log("Interstitial Closed");
        // Preloads the next interstitial so a later ShowAd has one ready.
        LoadAd();
    }

    public void OnUnityAdsShowFailure(string adUnitId, UnityAdsShowError error, string message)
    {
        Debug.Log("Show Failed: " + message);
    }

    public void OnUnityAdsShowStart(string adUnitId) { }
    public void OnUnityAdsShowClick(string adUnitId) { }
}
