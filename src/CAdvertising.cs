using System;
using UnityEngine;

public class CAdvertising : CInteractionBase
{
    public string           _IOSApplicationKey;
    public string           _AndroidApplicationKey;

    public string           _IOSUnityAdsApplicationId;
    public string           _AndroidUnityAdsApplicationId;

    private string          applicationKey = "APP Key";
    private int             _GamesForFirstAd;
    private int             _GamesForAd;
    private int             _SecondsBetweenAds;
    private bool            _ShowInterstitials; // false for Rewarded Video use
    private string          unityAdsApplicationId;

    public int              SecondsBetweenAds                   { get { return _SecondsBetweenAds; } }

    #region Init / Cleanup
    public void Init( int gamesForFirstAd, int gamesForAd, int secondsBetweenAds, bool interstitialNotVideo )
    {
        _GamesForFirstAd = gamesForFirstAd;
        _GamesForAd = gamesForAd;
        _SecondsBetweenAds = secondsBetweenAds;
        _ShowInterstitials = interstitialNotVideo;

#if UNITY_IOS
        applicationKey = _IOSApplicationKey;
        unityAdsApplicationId = _IOSUnityAdsApplicationId;
#else
        applicationKey = _AndroidApplicationKey;
        unityAdsApplicationId = _AndroidUnityAdsApplicationId;
#endif

        Supersonic.Agent.start();
        // Unity Ads is initialised in both modes because ShowAd falls back to it when Supersonic
        // has nothing ready.
        UnityEngine.Advertisements.Advertisement.Initialize (unityAdsApplicationId, false);

        // Only one Supersonic ad kind is initialised, so only that kind's availability flag can
        // become true.
        if(_ShowInterstitials)
            Supersonic.Agent.initInterstitial( applicationKey, SystemInfo.deviceUniqueIdentifier );
        else
            Supersonic.Agent.initRewardedVideo( applicationKey, SystemInfo.deviceUniqueIdentifier );
    }

    /// <summary>
    /// Changes thresholds and cooldown only; switching between interstitial and video needs Init.
    /// </summary>
    public void        UpdateConfig( int gamesForFirstAd, int gamesForAd, int secondsBetweenAds )
    {
        _GamesForFirstAd = gamesForFirstAd;
        _GamesForAd = gamesForAd;
        _SecondsBetweenAds = secondsBetweenAds;
    }

    /// <summary>
    /// The Supersonic events are static, so handlers are removed in OnDisable to stop callbacks
    /// reaching a disabled component.
    /// </summary>
    private void OnEnable()
    {
        //Interstitial
        SupersonicEvents.onInterstitialInitSuccessEvent += onISInitSuccessEvent;
        SupersonicEvents.onInterstitialInitFailEvent += onISInitFailEvent;
        SupersonicEvents.onInterstitialAvailabilityEvent += onISAvailabilityEvent;
        SupersonicEvents.onInterstitialShowSuccessEvent += onISShowSuccessEvent;
        SupersonicEvents.onInterstitialShowFailEvent += onISShowFailEvent;
        SupersonicEvents.onInterstitialAdClickedEvent += onISAdClickedEvent;

        //Rewarded Video
        SupersonicEvents.onRewardedVideoInitSuccessEvent += onRVInitSuccessEvent;
        SupersonicEvents.onRewardedVideoInitFailEvent += onRVInitFailEvent;
        SupersonicEvents.onRewardedVideoAdOpenedEvent += onRVAdOpenedEvent;
        SupersonicEvents.onRewardedVideoAdClosedEvent += onRVAdClosedEvent;
        SupersonicEvents.onVideoAvailabilityChangedEvent += onRVAvailabilityChangedEvent;
    }

    private void OnDisable()
    {
        //Interstitial
        SupersonicEvents.onInterstitialInitSuccessEvent -= onISInitSuccessEvent;
        SupersonicEvents.onInterstitialInitFailEvent -= onISInitFailEvent;
        SupersonicEvents.onInterstitialAvailabilityEvent -= onISAvailabilityEvent;
        SupersonicEvents.onInterstitialShowSuccessEvent -= onISShowSuccessEvent;
        SupersonicEvents.onInterstitialShowFailEvent -= onISShowFailEvent;
        SupersonicEvents.onInterstitialAdClickedEvent -= onISAdClickedEvent;
    
        //Rewarded Video
        SupersonicEvents.onRewardedVideoInitSuccessEvent -= onRVInitSuccessEvent;
        SupersonicEvents.onRewardedVideoInitFailEvent -= onRVInitFailEvent;
        SupersonicEvents.onRewardedVideoAdOpenedEvent -= onRVAdOpenedEvent;
        SupersonicEvents.onRewardedVideoAdClosedEvent -= onRVAdClosedEvent;
        SupersonicEvents.onVideoAvailabilityChangedEvent -= onRVAvailabilityChangedEvent;
    }

    //Interstitial callback handlers
    void onISInitSuccessEvent ()
    {
        Debug.Log ("onISInitSuccessEvent");
    }
    
    void onISInitFailEvent (SupersonicError error) 
    {
        Debug.LogWarning ("onISInitFailEvent : " + error);
    }
    
    /// <summary>
    /// Set by the SDK callback; ShowAd reads it to choose Supersonic or the Unity Ads fallback.
    /// </summary>
    bool              _InterstitialAvailable = false;
    void onISAvailabilityEvent (bool available)
    {
        Debug.Log ("onISAvailabilityEvent: " + available);
        _InterstitialAvailable = available;
    }
    
    void onISShowSuccessEvent ()
    {
        Debug.Log ("onISShowSuccessEvent");
    }
    
    void onISShowFailEvent (SupersonicError error)
    {
        Debug.LogWarning ("onISShowFailEvent: " + error);
    }
    
    void onISAdClickedEvent ()
    {
        Debug.Log ("onISAdClickedEvent");
    }
    
    // Rewarded Video callback handlers
    void onRVAdOpenedEvent ()
    {
        Debug.Log ("onRVWillOpenEvent");
        // Muted while the video plays; closing restores full volume (1), not the earlier level.
        AudioController.SetGlobalVolume(0f);
    }
    
    void onRVAdClosedEvent ()
    {
        Debug.Log ("onRVDidCloseEvent");
        AudioController.SetGlobalVolume(1f);
    }

    bool            _VideoAvailable = false;
    void onRVAvailabilityChangedEvent (bool available) 
    {
        Debug.Log ("onRVAvailabilityChangedEvent " + available);
        _VideoAvailable = available;
    }
    
    void onRVInitFailEvent (SupersonicError error) 
    {
        Debug.LogWarning ("onRVInitFailEvent : " + error);
    }
    
    void onRVInitSuccessEvent () 
    {
        Debug.Log ("onRVInitSuccessEvent");
    }
    #endregion

    #region Presage

    /// <summary>
    /// When Presage has no ad, OnAdNotFound runs the normal ShowAd path on _Advertising.
    /// </summary>
    public class WHandlerImpl : CAdvertising, WPresage.IADHandler
    {
        public CAdvertising _Advertising = new CAdvertising();
        
        // from IADHandler
        public void OnAdNotFound()
        {
            Debug.Log( "onAdNotFound" );

            _Advertising.ShowAd();
        }
        
        public void OnAdFound()
        {
            Debug.Log( "onAdFound" );
        }

        public void OnAdClosed()
        {
            Debug.Log( "onAdClosed" );
        }
        
    };

    public void ShowOguryAd()
    {
        Debug.Log( string.Format( "ShowInterstitial Presage Ads" ) );
       
        var handlerImpl = new WHandlerImpl();
        handlerImpl._Advertising = this;
        WPresage.AdToServe( "interstitial", handlerImpl );
    }

    #endregion

    #region Ad Show
    public void         ShowAd()
    {
        // The counter is raised before the checks, so this call counts toward the threshold. With
        // _GamesForFirstAd = 3, the third call is the first that can show an ad.
        _GameLogic._PersistentData._AdAttempts ++;

        // The cooldown is compared against the local device clock.
        bool ShowNowAllowed = ( DateTime.Now >= _GameLogic._PersistentData._TimeForAdd );
        // _GamesForFirstAd applies until any ad has shown; _GamesForAd applies after that.
        bool GamesRequirementMet = ( _GameLogic._PersistentData._AdAttempts >= ( _GameLogic._PersistentData._FirstAdShown ? _GamesForAd : _GamesForFirstAd ) );

        bool AdShown = false;

        // Interstitial Ad
        if ( _ShowInterstitials )
        {
            // GamesNeeded goes to zero or below once the count is met and only the cooldown or
            // availability holds the ad back.
            Debug.Log( string.Format( "ShowInterstitial Available: {0} GamesNeeded: {1}", _InterstitialAvailable, ( ( _GameLogic._PersistentData._FirstAdShown ? _GamesForAd : _GamesForFirstAd ) - _GameLogic._PersistentData._AdAttempts ) ) );

            if (ShowNowAllowed && GamesRequirementMet)
            {
                if ( _InterstitialAvailable )
                {
                    // Supersonic is preferred. Unity Ads with the default placement is the
                    // fallback when it is ready.
                    Supersonic.Agent.showInterstitial();
                    AdShown = true;
                }
                else if (UnityEngine.Advertisements.Advertisement.IsReady (null))
                {
                    UnityEngine.Advertisements.Advertisement.Show (null, null);
                    AdShown = true;
                }
            }
        }
        // Rewarded-Video
        else
        {
            Debug.Log( string.Format( "ShowVideo Available: {0} GamesNeeded: {1}", _VideoAvailable, ( ( _GameLogic._PersistentData._FirstAdShown ? _GamesForAd : _GamesForFirstAd ) - _GameLogic._PersistentData._AdAttempts ) ) );

            if( ShowNowAllowed && GamesRequirementMet )
            {
                if(_VideoAvailable)
                {
                    Supersonic.Agent.showRewardedVideo();
                    AdShown = true;
                }
                else if (UnityEngine.Advertisements.Advertisement.IsReady (null))
                {
                    UnityEngine.Advertisements.Advertisement.Show (null, null);
                    AdShown = true;
                }
            }
        }

        // Counters reset only when an ad was actually requested. Otherwise _AdAttempts keeps
        // growing, so the next call tries again.
        if( AdShown )
        {
            _GameLogic._PersistentData._FirstAdShown = true;
            _GameLogic._PersistentData._AdAttempts = 0;
            // With _SecondsBetweenAds = 120, the next ad can show no earlier than two minutes from
            // now.
            _GameLogic._PersistentData._TimeForAdd = DateTime.Now + TimeSpan.FromSeconds(_SecondsBetweenAds);
        }

        // Saved on every call so the attempt count and cooldown survive restarts.
        _GameLogic._PersistentData.Save();
    }
    #endregion
}
