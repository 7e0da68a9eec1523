// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): no ad service and no network.
// Initializing succeeds at the end of the frame, as a real one finishes later than it starts. A load
// fails before that and succeeds after; a show fails unless a load came first, and completes at once.
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        public static bool isSupported => true;
        static IUnityAdsInitializationListener initializing;
        static readonly HashSet<string> loaded = new HashSet<string>();

        public static void Initialize(string gameId, bool testMode, IUnityAdsInitializationListener listener) => initializing = listener;

        public static void Load(string placementId, IUnityAdsLoadListener listener)
        {
            if (!isInitialized)
            {
                listener.OnUnityAdsFailedToLoad(placementId, UnityAdsLoadError.UNKNOWN, "not initialized");
                return;
            }
            loaded.Add(placementId);
            listener.OnUnityAdsAdLoaded(placementId);
        }

        public static void Show(string placementId, IUnityAdsShowListener listener)
        {
            if (!loaded.Remove(placementId))
            {
                listener.OnUnityAdsShowFailure(placementId, UnityAdsShowError.UNKNOWN, "not loaded");
                return;
            }
            listener.OnUnityAdsShowStart(placementId);
            listener.OnUnityAdsShowComplete(placementId, UnityAdsShowCompletionState.COMPLETED);
        }

        // Called by Engine at the end of each frame.
        internal static void Step()
        {
            if (initializing == null) return;
            var listener = initializing;
            initializing = null;
            isInitialized = true;
            listener.OnInitializationComplete();
        }

        internal static void Reset()
        {
            isInitialized = false;
            initializing = null;
            loaded.Clear();
        }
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
