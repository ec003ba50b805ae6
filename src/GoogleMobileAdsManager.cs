/*
 * Wraps the Google Mobile Ads Unity plugin to load and show a bottom smart banner, an interstitial
 * and a rewarded video, and exposes itself through a static Instance set in Awake. Init must run
 * after Awake and after the three id fields are filled, because it creates the banner, starts the
 * interstitial load, and subscribes to the plugin's shared RewardBasedVideoAd before requesting a
 * video. Two flags, isFullRequesting and isVideoRequesting, block overlapping loads, and the
 * loaded and failed handlers clear them. Banner and video events are printed and logged to
 * GoogleAnalyticsV4, while closing an interstitial runs a stored callback and preloads the next
 * one.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class GoogleMobileAdsManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake with no check for an existing value, so the component that wakes last is
    /// the one callers reach.
    /// </summary>
    public static GoogleMobileAdsManager Instance;
    public BannerView bannerView;
    public InterstitialAd interstitial;
    public RewardBasedVideoAd rewardBasedVideo;
    public string _bannerId;
    public string _fullId;
    public string _videoID;
    /// <summary>
    /// True from the start of RequestInterstitial until HandleInterstitialLoaded or
    /// HandleInterstitialFailedToLoad runs; while true, further interstitial requests return at
    /// once.
    /// </summary>
    bool isFullRequesting = false;
    /// <summary>
    /// Same role for the rewarded video: set in RequestRewardBasedVideo and cleared by the video
    /// loaded and failed handlers.
    /// </summary>
    public bool isVideoRequesting = false;

    void Awake()
    {
        Instance = this;
    }
    public void Init()
    {
        RequestBanner();
        RequestInterstitial();
        // Each call to Init adds every handler below again, since C# events keep one entry per +=
        // call.
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

        // Requested after the subscriptions so the loaded or failed event reaches the handlers
        // that clear isVideoRequesting.
        RequestRewardBasedVideo();
    }
    public void RequestBanner()
    {
        // Each call builds a new BannerView and overwrites the field, so HideBanner and ShowBanner
        // act only on the latest banner.
        bannerView = new BannerView(_bannerId, AdSize.SmartBanner, AdPosition.Bottom);
        bannerView.OnAdLoaded += HandleAdLoaded;
        bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
        bannerView.OnAdOpening += HandleAdOpened;
        bannerView.OnAdClosed += HandleAdClosed;
        bannerView.OnAdLeavingApplication += HandleAdLeftApplication;
        bannerView.LoadAd(createAdRequest());
        // Shown right after LoadAd; HandleAdLoaded may hide it again once the ad arrives.
        bannerView.Show();
    }
    public void HideBanner()
    {
        if (bannerView != null)
            bannerView.Hide();
    }
    public void ShowBanner()
    {
        if (bannerView != null)
            bannerView.Show();
    }
    public void RequestInterstitial()
    {
        // A load is already pending, so this call does nothing; the pending load's handlers will
        // clear the flag.
        if (isFullRequesting == true)
            return;

        isFullRequesting = true;
        Debug.Log("Admob Id: " + _fullId);
        // The previous ad object is destroyed before the field is replaced, including the one that
        // just closed when called from HandleInterstitialClosed.
        if (interstitial != null)
            interstitial.Destroy();
        interstitial = new InterstitialAd(_fullId);
        // Called when an ad request has successfully loaded.
        interstitial.OnAdLoaded += HandleInterstitialLoaded;
        // Called when an ad request failed to load.
        interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
        // Called when an ad is shown.
        interstitial.OnAdOpening += HandleInterstitialOpened;
        // Called when the ad is closed.
        interstitial.OnAdClosed += HandleInterstitialClosed;
        // Called when the ad click caused the user to leave the application.
        interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;

        interstitial.LoadAd(createAdRequest());
    }
    /// <summary>
    /// Every banner, interstitial and video request built here carries the single keyword "game".
    /// </summary>
    AdRequest createAdRequest()
    {
        return new AdRequest.Builder()
                .AddKeyword("game")
                .Build();
    }
    public void RequestRewardBasedVideo()
    {
        if (isVideoRequesting == true)
            return;
        isVideoRequesting = true;
        rewardBasedVideo.LoadAd(createAdRequest(), _videoID);
    }
    public void ShowInterstitial(Action callBack)
    {
        // With a loaded ad the callback is held until HandleInterstitialClosed; otherwise a load
        // is started (ignored if one is pending) and the callback runs at once, so the caller's
        // flow continues without an ad.
        if (interstitial != null && interstitial.IsLoaded())
        {
            _showFullCallBack = callBack;
            interstitial.Show();
        }
        else
        {
            this.RequestInterstitial();
            if (callBack != null)
                callBack();
        }
    }
    public bool HasVideo()
    {
        // Needs Init to have run first, since rewardBasedVideo is only assigned there.
        return rewardBasedVideo.IsLoaded();
    }
    public void ShowRewardBasedVideo()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
            // The next video is requested straight after Show; this gets through only if a loaded
            // or failed event has already cleared isVideoRequesting.
            RequestRewardBasedVideo();
        }
        else
        {
            RequestRewardBasedVideo();
        }
    }
    #region Banner callback handlers

    public void HandleAdLoaded(object sender, EventArgs args)
    {
        // When QuangCao.Instance.isShowBanner is true, the banner is hidden as soon as it finishes
        // loading.
        if (QuangCao.Instance.isShowBanner)
        {
            bannerView.Hide();
        }
        MonoBehaviour.print("HandleAdLoaded event received.");
        GoogleAnalyticsV4.instance.LogEvent("Google Admob banner", "HandleAdLoaded", string.Empty, 0L);
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleFailedToReceiveAd event received with message: " + args.Message);
        GoogleAnalyticsV4.instance.LogEvent("Google Admob banner", "HandleAdFailedToLoad", string.Empty, 0L);
    }

    public void HandleAdOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");
        GoogleAnalyticsV4.instance.LogEvent("Google Admob banner", "HandleAdOpened", string.Empty, 0L);
    }

    void HandleAdClosing(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosing event received");
        GoogleAnalyticsV4.instance.LogEvent("Google Admob banner", "HandleAdClosing", string.Empty, 0L);
    }

    public void HandleAdClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
        GoogleAnalyticsV4.instance.LogEvent("Google Admob banner", "HandleAdClosed", string.Empty, 0L);
    }

    public void HandleAdLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeftApplication event received");
        GoogleAnalyticsV4.instance.LogEvent("Google Admob banner", "HandleAdLeftApplication", string.Empty, 0L);
    }

    #endregion

    #region Interstitial callback handlers

    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        // Clearing the flag lets the next RequestInterstitial call go ahead.
        isFullRequesting = false;
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // Also cleared on failure, so a later ShowInterstitial or close event can try again.
        isFullRequesting = false;
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {

    }

    void HandleInterstitialClosing(object sender, EventArgs args)
    {

    }
    /// <summary>
    /// Set by ShowInterstitial and run by HandleInterstitialClosed.
    /// </summary>
    Action _showFullCallBack;
    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        if (_showFullCallBack != null)
        {
            _showFullCallBack();
        }
        // Preloads the next interstitial once the shown one closes.
        RequestInterstitial();
    }
    void DelayCall()
    {

    }
    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLeftApplication event received");
        // Only this interstitial event is logged to analytics; the loaded and failed handlers just
        // clear the flag.
        GoogleAnalyticsV4.instance.LogEvent("Google Admob full", "HandleInterstitialLeftApplication", string.Empty, 0L);
    }

    #endregion

    #region RewardBasedVideo callback handlers

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received.");
        GoogleAnalyticsV4.instance.LogEvent("Google Admob video", "HandleRewardBasedVideoLoaded", string.Empty, 0L);
        // Clearing the flag lets RequestRewardBasedVideo start the next load.
        isVideoRequesting = false;
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "HandleRewardBasedVideoFailedToLoad event received with message: "
                             + args.Message);
        GoogleAnalyticsV4.instance.LogEvent("Google Admob video", "HandleRewardBasedVideoFailedToLoad", string.Empty, 0L);
        // Failure clears the flag too, so ShowRewardBasedVideo can retry.
        isVideoRequesting = false;
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
        GoogleAnalyticsV4.instance.LogEvent("Google Admob video", "HandleRewardBasedVideoOpened", string.Empty, 0L);
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
        GoogleAnalyticsV4.instance.LogEvent("Google Admob video", "HandleRewardBasedVideoStarted", string.Empty, 0L);
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
        GoogleAnalyticsV4.instance.LogEvent("Google Admob video", "HandleRewardBasedVideoClosed", string.Empty, 0L);
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // The game's reward delegate runs only on this rewarded event, so closing a video before
        // it grants a reward does not invoke it.
        if (QuangCao.OnRewardComplete != null)
        {
            QuangCao.OnRewardComplete();
        }
        string type = args.Type;
        double amount = args.Amount;
        // The plugin's reward type and amount are only printed; the analytics event below always
        // sends a value of 0.
        MonoBehaviour.print(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);
        GoogleAnalyticsV4.instance.LogEvent("Google Admob video", "HandleRewardBasedVideoRewarded", string.Empty, 0L);
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
        GoogleAnalyticsV4.instance.LogEvent("Google Admob video", "HandleRewardBasedVideoLeftApplication", string.Empty, 0L);
    }

    #endregion
}
