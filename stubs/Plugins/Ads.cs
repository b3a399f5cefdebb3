// Stand-ins for the ad SDKs (Supersonic, UnityEngine.Advertisements, WPresage, Adligator): no ad
// service is reached. Supersonic reports itself available after init and shows at once
// (interstitial success; video opened then closed); Unity Ads is ready once initialised; Presage
// never has an ad; Adligator keeps the badge state. Each prints what it is asked.
using System;
using UnityEngine;

public class SupersonicError
{
    public int code;
    public string description;
    public override string ToString() => $"{code}: {description}";
}

public static class SupersonicEvents
{
    public static event Action onInterstitialInitSuccessEvent;
    public static event Action<SupersonicError> onInterstitialInitFailEvent;
    public static event Action<bool> onInterstitialAvailabilityEvent;
    public static event Action onInterstitialShowSuccessEvent;
    public static event Action<SupersonicError> onInterstitialShowFailEvent;
    public static event Action onInterstitialAdClickedEvent;
    public static event Action onRewardedVideoInitSuccessEvent;
    public static event Action<SupersonicError> onRewardedVideoInitFailEvent;
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onVideoAvailabilityChangedEvent;

    internal static void InterstitialReady() { onInterstitialInitSuccessEvent?.Invoke(); onInterstitialAvailabilityEvent?.Invoke(true); }
    internal static void InterstitialShown() => onInterstitialShowSuccessEvent?.Invoke();
    internal static void VideoReady() { onRewardedVideoInitSuccessEvent?.Invoke(); onVideoAvailabilityChangedEvent?.Invoke(true); }
    internal static void VideoPlayed() { onRewardedVideoAdOpenedEvent?.Invoke(); onRewardedVideoAdClosedEvent?.Invoke(); }
}

public class SupersonicAgent
{
    public void start() => Debug.Log("[Supersonic] start");
    /// <summary>
    /// The appKey and userId are ignored, and the init and availability events fire inside this
    /// call before it returns, where the real SDK reports them later, once it has loaded an ad.
    /// </summary>
    public void initInterstitial(string appKey, string userId) { Debug.Log("[Supersonic] init interstitial"); SupersonicEvents.InterstitialReady(); }
    public void initRewardedVideo(string appKey, string userId) { Debug.Log("[Supersonic] init rewarded video"); SupersonicEvents.VideoReady(); }
    public void showInterstitial() { Debug.Log("[Supersonic] show interstitial"); SupersonicEvents.InterstitialShown(); }
    public void showRewardedVideo() { Debug.Log("[Supersonic] show rewarded video"); SupersonicEvents.VideoPlayed(); }
}

public static class Supersonic
{
    public static readonly SupersonicAgent Agent = new SupersonicAgent();
}

namespace UnityEngine.Advertisements
{
    public class ShowOptions { }

    public static class Advertisement
    {
        static bool _Initialized;

        public static void Initialize(string appId, bool testMode) { _Initialized = true; Debug.Log("[UnityAds] initialize"); }
        public static bool IsReady(string placementId) => _Initialized;
        /// <summary>
        /// Unity Ads reports the outcome of a show through ShowOptions, which is empty here, so no
        /// result ever comes back to the caller.
        /// </summary>
        public static void Show(string placementId, ShowOptions options) => Debug.Log("[UnityAds] show " + (placementId ?? "default"));
    }
}

public static class WPresage
{
    public interface IADHandler
    {
        void OnAdNotFound();
        void OnAdFound();
        void OnAdClosed();
    }

    public static void Initialize() => Debug.Log("[Presage] initialize");

    public static void AdToServe(string type, IADHandler handler)
    {
        Debug.Log($"[Presage] ad to serve {type}: none");
        handler.OnAdNotFound();
    }
}

namespace AssemblyCSharp
{
    /// <summary>The badge as the Adligator stand-in keeps it.</summary>
    public class AdligatorBadge
    {
        public bool shown;
        public Adligator.DisplayCorner corner;
        public Adligator.BadgeSize size;
        public string appId;
    }
}

public static class Adligator
{
    public enum DisplayCorner { TopLeft, TopRight, BottomLeft, BottomRight }
    public enum BadgeSize { Small, Big }

    public static readonly AssemblyCSharp.AdligatorBadge Badge = new AssemblyCSharp.AdligatorBadge();

    public static void initSession(string appId) { Badge.appId = appId; Debug.Log("[Adligator] session " + appId); }

    public static void showBadge(DisplayCorner corner, BadgeSize size, float marginX, float marginY)
    {
        Badge.shown = true; Badge.corner = corner; Badge.size = size;
        Debug.Log($"[Adligator] badge shown {size} {corner}");
    }

    public static void hideBadge() { Badge.shown = false; Debug.Log("[Adligator] badge hidden"); }
}
