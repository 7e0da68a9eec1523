// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): no ad service and no network.
// Initializing succeeds, every load succeeds, and every show completes at once.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        public static bool isSupported => true;

        public static void Initialize(string gameId, bool testMode, IUnityAdsInitializationListener listener)
        {
            isInitialized = true;
            listener.OnInitializationComplete();
        }

        public static void Load(string placementId, IUnityAdsLoadListener listener) => listener.OnUnityAdsAdLoaded(placementId);

        public static void Show(string placementId, IUnityAdsShowListener listener)
        {
            listener.OnUnityAdsShowStart(placementId);
            listener.OnUnityAdsShowComplete(placementId, UnityAdsShowCompletionState.COMPLETED);
        }

        internal static void Reset() => isInitialized = false;
    }

    public interface IUnityAdsInitializationListener
    {
        void OnInitializationComplete();
        void OnInitializationFailed(UnityAdsInitializationError error, string message);
    }

    public interface IUnityAdsLoadListener
    {
        void OnUnityAdsAdLoaded(string placementId);
        void OnUnityAdsFailedToLoad(string placementId, UnityAdsLoadError error, string message);
    }

    public interface IUnityAdsShowListener
    {
        void OnUnityAdsShowFailure(string placementId, UnityAdsShowError error, string message);
        void OnUnityAdsShowStart(string placementId);
        void OnUnityAdsShowClick(string placementId);
        void OnUnityAdsShowComplete(string placementId, UnityAdsShowCompletionState showCompletionState);
    }

    public enum UnityAdsInitializationError { UNKNOWN }
    public enum UnityAdsLoadError { UNKNOWN }
    public enum UnityAdsShowError { UNKNOWN }
    public enum UnityAdsShowCompletionState { SKIPPED, COMPLETED, UNKNOWN }
}
