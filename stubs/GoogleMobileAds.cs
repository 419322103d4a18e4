// Stand-in for the Google Mobile Ads service: a rewarded video ad that loads at once and rewards when shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd _instance;

        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new RewardBasedVideoAd();
                }
                return _instance;
            }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
#pragma warning disable 0067 // the stand-in never leaves the application
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore 0067

        // Set by a test to make the next load fail; cleared by that load.
        public bool FailNextLoad;

        private bool _loaded;

        private RewardBasedVideoAd()
        {
        }

        // The service answers a load on a later frame, as the real one does, through its
        // dispatcher on the main thread.
        public void LoadAd(AdRequest request, string adUnitId)
        {
            bool fail = FailNextLoad;
            FailNextLoad = false;
            _loaded = false;
            EventExecutor.Post(() =>
            {
                if (fail)
                {
                    if (OnAdFailedToLoad != null)
                    {
                        OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                    }
                    return;
                }
                _loaded = true;
                if (OnAdLoaded != null)
                {
                    OnAdLoaded(this, EventArgs.Empty);
                }
            });
        }

        public bool IsLoaded()
        {
            return _loaded;
        }

        // Plays the loaded ad: rewards, then closes; the ad is used up.
        public void Show()
        {
            if (!_loaded)
            {
                return;
            }
            _loaded = false;
            Host.Report("ad: shown");
            if (OnAdRewarded != null)
            {
                OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
            }
            if (OnAdClosed != null)
            {
                OnAdClosed(this, EventArgs.Empty);
            }
        }
    }

    // Runs the service's answers in a later frame's Update.
    internal class EventExecutor : MonoBehaviour
    {
        private static EventExecutor _instance;
        private readonly Queue<Action> _queue = new Queue<Action>();

        internal static void Post(Action action)
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("MobileAdsEventExecutor");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<EventExecutor>();
            }
            _instance._queue.Enqueue(action);
        }

        private void Update()
        {
            while (_queue.Count > 0)
            {
                _queue.Dequeue()();
            }
        }
    }
}
