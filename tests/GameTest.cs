using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using GoogleARCore;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from a fresh program, in English, with empty prefs and a fixed random seed;
/// a script's exception fails the test, and the host's output lines are kept in Log.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Log = new List<string>();
    readonly string _lang = Environment.GetEnvironmentVariable("LANG");
    readonly string _lcAll = Environment.GetEnvironmentVariable("LC_ALL");

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        Environment.SetEnvironmentVariable("LC_ALL", null);
        // The ad service outlives a program's start: an ad left loaded is used up before the test.
        if (RewardBasedVideoAd.Instance.IsLoaded()) RewardBasedVideoAd.Instance.Show();
        PlayerPrefs.DeleteAll();
        Host.Output = Log.Add;
        Host.Error = e => ExceptionDispatchInfo.Capture(e).Throw();
        UnityEngine.Random.InitState(1);
        DialogManager.Instance.IsOpen = false;
        RewardBasedVideoAd.Instance.FailNextLoad = false;
        Session.Status = ApkAvailabilityStatus.SupportedNotInstalled;
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("LANG", _lang);
        Environment.SetEnvironmentVariable("LC_ALL", _lcAll);
    }

    protected static void Japanese() => Environment.SetEnvironmentVariable("LANG", "ja_JP.UTF-8");

    protected static GameObject Find(string name) => Player.Find(name);
    protected static T Get<T>(string name) => Player.Find(name).GetComponent<T>();
    protected static PrizeManager Prizes => PrizeManager.Instance;

    /// <summary>A toy's Quit: the fade, then the Collection.</summary>
    protected void QuitToTheCollection()
    {
        Assert.True(Player.Tap("QuitButton"));
        Player.Wait(0.6f);
        Assert.Contains("scene: Collection", Log);
    }

    protected static void Own(PrizeSection section, params int[] indexes)
    {
        foreach (int i in indexes) Prizes.SetNumberOfPrize(1, section, i);
    }
}
