// Plays the Unity host's part: creates the game's objects, sets the ad unit ids as the inspector
// would and wakes them as the engine does; then makes a game's calls.
// Usage: dotnet run --project example -- BANNER_ID INTERSTITIAL_ID VIDEO_ID
using System;
using System.Reflection;
using System.Threading;

Wake(new QuangCao());
var ads = new GoogleMobileAdsManager { _bannerId = args[0], _fullId = args[1], _videoID = args[2] };
Wake(ads);
QuangCao.OnRewardComplete = () => Console.WriteLine("The player is rewarded.");

ads.Init();
// The ad service answers in order, so the video's answer comes last.
WaitFor(() => !ads.isVideoRequesting);
Console.WriteLine("Interstitial " + (ads.interstitial.IsLoaded() ? "loaded" : "failed to load"));
ads.HideBanner();
ads.ShowBanner();

bool goesOn = false;
ads.ShowInterstitial(() => { Console.WriteLine("The game goes on."); goesOn = true; });
WaitFor(() => goesOn);

if (ads.HasVideo())
{
    ads.ShowRewardBasedVideo();
    WaitFor(ads.HasVideo);
}
else
    Console.WriteLine("No video is ready.");

static void Wake(object script)
{
    script.GetType().GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(script, null);
}

static void WaitFor(Func<bool> done)
{
    SpinWait.SpinUntil(done, 5000);
}
