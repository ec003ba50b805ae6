using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;

// One class, so that xunit runs these one after another: the instances, the reward callback, the
// shared video object and the console are static.
public class GoogleMobileAdsManagerTests
{
    readonly StringWriter output = new StringWriter();

    public GoogleMobileAdsManagerTests()
    {
        Console.SetOut(TextWriter.Synchronized(output));
        Wake(new QuangCao());
    }

    static T Wake<T>(T script)
    {
        // GetMethod returns null when T declares no private Awake, and Invoke then throws.
        typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(script, null);
        return script;
    }

    static void WaitFor(Func<bool> done)
    {
        // Unlike a bare spin, a condition still false after five seconds fails the test.
        Assert.True(SpinWait.SpinUntil(done, 5000));
    }

    string Output()
    {
        lock (Console.Out)
            return output.ToString();
    }

    [Fact]
    public void InitLoadsTheAdsAndAShownVideoRewardsThePlayerOnce()
    {
        var ads = Wake(new GoogleMobileAdsManager { _bannerId = "ban", _fullId = "full", _videoID = "" });
        Assert.Same(ads, GoogleMobileAdsManager.Instance);
        int rewards = 0;
        QuangCao.OnRewardComplete = () => rewards++;

        ads.Init();
        // Answers arrive in request order, so once the video's has come, banner and interstitial
        // have answered.
        WaitFor(() => !ads.isVideoRequesting);
        Assert.Contains("Google Admob banner, HandleAdLoaded", Output());
        Assert.True(ads.interstitial.IsLoaded());
        Assert.Contains("Google Admob video, HandleRewardBasedVideoFailedToLoad", Output());
        Assert.False(ads.HasVideo());

        // With no video loaded, showing requests one again instead, and that failed answer gives
        // no reward.
        ads.ShowRewardBasedVideo();
        Assert.True(ads.isVideoRequesting);
        WaitFor(() => !ads.isVideoRequesting);
        Assert.Equal(0, rewards);

        ads._videoID = "vid";
        ads.RequestRewardBasedVideo();
        WaitFor(ads.HasVideo);
        ads.ShowRewardBasedVideo();
        // Showing consumes the loaded video; the later reload brings HasVideo back, with exactly
        // one reward counted.
        Assert.False(ads.HasVideo());
        WaitFor(ads.HasVideo);
        Assert.Equal(1, rewards);
        Assert.Contains("Google Admob video, HandleRewardBasedVideoRewarded", Output());
    }

    [Fact]
    public void BannerShowsAtTheBottomAndIsHiddenOnceLoadedOnlyWhenTheGameAsks()
    {
        var ads = Wake(new GoogleMobileAdsManager { _bannerId = "first" });
        ads.HideBanner();
        ads.ShowBanner();
        // Before any banner exists, hiding and showing write nothing.
        Assert.Equal("", Output());

        ads.RequestBanner();
        Assert.Contains("BannerView first shown at Bottom", Output());
        WaitFor(() => Output().Contains("HandleAdLoaded"));
        // With isShowBanner false, the loaded banner stays on screen.
        Assert.DoesNotContain("hidden", Output());

        // With isShowBanner true, the banner is expected to be hidden once it loads.
        QuangCao.Instance.isShowBanner = true;
        ads._bannerId = "second";
        ads.RequestBanner();
        WaitFor(() => Output().Contains("BannerView second hidden"));
        ads.ShowBanner();
        Assert.EndsWith("BannerView second shown at Bottom" + Environment.NewLine, Output());
        ads.HideBanner();
        Assert.EndsWith("BannerView second hidden" + Environment.NewLine, Output());
    }

    [Fact]
    public void InterstitialCallbackWaitsForTheCloseOrRunsAtOnceWhenNoneIsLoaded()
    {
        var ads = Wake(new GoogleMobileAdsManager { _fullId = "" });
        ads.RequestInterstitial();
        var failing = ads.interstitial;
        bool failed = false;
        failing.OnAdFailedToLoad += (sender, args) => failed = true;
        ads.RequestInterstitial();
        // A second request reuses the same ad object, so the handler added here sees its failure.
        Assert.Same(failing, ads.interstitial);
        WaitFor(() => failed);

        bool goesOn = false;
        ads.ShowInterstitial(() => goesOn = true);
        // Nothing loaded, so the callback runs at once and the failed ad is replaced.
        Assert.True(goesOn);
        Assert.NotSame(failing, ads.interstitial);
        ads.ShowInterstitial(null);

        ads = Wake(new GoogleMobileAdsManager { _fullId = "full" });
        ads.RequestInterstitial();
        var shown = ads.interstitial;
        WaitFor(shown.IsLoaded);
        goesOn = false;
        ads.ShowInterstitial(() => goesOn = true);
        Assert.False(goesOn);
        WaitFor(() => goesOn);
        // After closing, the shown ad is destroyed and a new one loaded.
        WaitFor(() => ads.interstitial != shown && ads.interstitial.IsLoaded());
        Assert.Contains("InterstitialAd full destroyed", Output());
    }
}
