using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Initializes Unity Ads in Awake, so it starts before any Start method in the scene. Success loads
/// the interstitial; failure is only logged.
/// </summary>
public class AdsInitializer : MonoBehaviour, IUnityAdsInitializationListener
{
    [SerializeField] private string androidGameId = "YOUR_ANDROID_GAME_ID";
    [SerializeField] private string iosGameId = "YOUR_IOS_GAME_ID";
    [SerializeField] private bool testMode = true;

    void Awake()
    {
        Advertisement.Initialize(androidGameId, testMode, this);
    }

    public void OnInitializationComplete()
    {
        Debug.Log("Ads Initialized");
        if (InterstitialAdsManager.Instance != null)
            InterstitialAdsManager.Instance.LoadAd();
    }

    public void OnInitializationFailed(UnityAdsInitializationError error, string message)
    {
        Debug.Log("Ads Init Failed: " + message);
    }
}
