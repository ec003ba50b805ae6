// Stand-in for the Google Mobile Ads plugin for Unity, an ad service that is not rebuilt: only the
// members the project calls. Every callback comes later, on this stand-in's own thread, one at a
// time in the order caused, after a simulated network delay. Any ad unit id but an empty one loads.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddKeyword(string keyword)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public abstract class Ad
    {
        static readonly BlockingCollection<Action> callbacks = new BlockingCollection<Action>();

        static Ad()
        {
            new Thread(() =>
            {
                foreach (Action callback in callbacks.GetConsumingEnumerable())
                {
                    Thread.Sleep(100);
                    callback();
                }
            }) { IsBackground = true }.Start();
        }

        protected string adUnitId;
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        // It would follow a click, and this stand-in has no player to click.
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        protected static void Later(Action callback)
        {
            callbacks.Add(callback);
        }

        public void LoadAd(AdRequest request)
        {
            string id = adUnitId;
            Later(() =>
            {
                if (string.IsNullOrEmpty(id))
                {
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Invalid ad unit id: it is empty" });
                    return;
                }
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
                loaded = true;
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        // Writes the ad on the screen; while it is open, the player watches it and then closes it.
        protected void ShowFullScreen(Action whileOpen)
        {
            loaded = false;
            Console.WriteLine(GetType().Name + " " + adUnitId + " shown");
            Later(() => OnAdOpening?.Invoke(this, EventArgs.Empty));
            whileOpen?.Invoke();
            Later(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
    }

    public class BannerView : Ad
    {
        readonly AdPosition position;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            this.position = position;
        }

        public void Show()
        {
            Console.WriteLine("BannerView " + adUnitId + " shown at " + position);
        }

        public void Hide()
        {
            Console.WriteLine("BannerView " + adUnitId + " hidden");
        }
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void Show()
        {
            ShowFullScreen(null);
        }

        // Releases the ad; the stand-in has nothing native to free, so it only writes a line.
        public void Destroy()
        {
            Console.WriteLine("InterstitialAd " + adUnitId + " destroyed");
        }
    }

    public class RewardBasedVideoAd : Ad
    {
        public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            LoadAd(request);
        }

        public void Show()
        {
            ShowFullScreen(() =>
            {
                Later(() => OnAdStarted?.Invoke(this, EventArgs.Empty));
                Later(() => OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 10 }));
            });
        }
    }
}
