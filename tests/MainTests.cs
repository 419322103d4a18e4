/*
 * Drives the gacha screens through touch input and checks what they save and show. The tests cover
 * coin stock and refill, the handle turn that draws a prize, the reward ad, navigation from the
 * title screen, the debug panel, the weighted prize draw and the Japanese texts. The helpers build
 * gestures from fixed screen positions and waits: ToGacha opens the machine, InsertCoin spends a
 * coin, and TurnHandle sweeps the finger around the handle. Each test reads the results back
 * through ObscuredPrefs, the Prizes queries, found objects and the Log.
 */
using System;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Main: the gacha, coins, the reward ad, title navigation, the debug panel, fades, Japanese.</summary>
public class MainTests : GameTest
{
    const string CoinKey = "dXght1b8sx", DateKey = "m0S8kX3tZLh";
    /// <summary>
    /// Whole seconds from the local clock, the same unit the date key and the ad time are written
    /// and compared in.
    /// </summary>
    static long Now => DateTime.Now.Ticks / TimeSpan.TicksPerSecond;

    static void ToGacha()
    {
        Player.Start();
        Player.Tap("GachaButton");
        // The wait lets the move to the gacha view finish before the first gesture.
        Player.Wait(1.2f);
    }

    /// <summary>Drags the first coin from the unit onto the machine's slot.</summary>
    static void InsertCoin()
    {
        // The drag starts on the first coin of the unit and ends over the slot; the midpoint makes
        // the path pass the insert area.
        Player.Down(442, 200);
        Player.Move(540, 700);
        Player.Move(540, 939);
        Player.Up();
        Player.Wait(1);
    }

    /// <summary>Takes the handle and moves the finger around its centre 45 degrees a step: back (counter-clockwise), then forward.</summary>
    static void TurnHandle(int back, int forward)
    {
        Vector2 c = new Vector2(666, 855); // the centre taken when the coin went in, from the gacha view
        Player.Down(698, 807);
        // Angles step in 45-degree increments from -56. The finger first goes back the given
        // number of steps and then forward through back+forward steps. TurnHandle(3, 0) therefore
        // returns to where it started, and TurnHandle(0, 9) sweeps 405 degrees forward.
        int angle = -56;
        foreach (int step in Enumerable.Repeat(45, back).Concat(Enumerable.Repeat(-45, back + forward)))
        {
            angle += step;
            Player.Move(c.x + 200 * Mathf.Cos(angle * Mathf.Deg2Rad), c.y + 200 * Mathf.Sin(angle * Mathf.Deg2Rad));
        }
        Player.Up();
    }

    /// <summary>
    /// Sums the owned counts of ids 0 to 95, the six sections of sixteen ids that the draw test
    /// indexes with id / 16.
    /// </summary>
    static int Owned() => Enumerable.Range(0, 96).Sum(id => Prizes.NumberOfPrizeWithID(id));

    [Fact]
    public void ACoinAndOneClockwiseTurnDrawAPrize()
    {
        ToGacha();
        InsertCoin();
        // The unit starts with five coins, so one insert leaves four. Back stays disabled while a
        // coin is in the machine.
        Assert.Equal(4, ObscuredPrefs.GetInt(CoinKey));
        Assert.False(Get<Button>("BackButton").interactable);

        TurnHandle(0, 9);
        Player.Wait(2.5f);
        Assert.Equal(1, Owned());
        Assert.StartsWith("You get a ", Get<TMPro.TextMeshProUGUI>("PrizeText").text);
        Assert.NotNull(Find("NewMark"));
        Assert.Contains("sound: Dish", Log);

        GameObject prize = Host.Roots().Last();
        Quaternion before = prize.transform.rotation;
        Player.Press("FigureArea");
        Player.Move(700, 1000);
        Player.Release("FigureArea");
        // Dragging across FigureArea must turn the shown prize by more than 10 degrees.
        Assert.True(Quaternion.Angle(before, prize.transform.rotation) > 10);

        Player.Tap("OKButton");
        Assert.True(prize == null);
        Assert.True(Get<Button>("BackButton").interactable);

        // A prize drawn before shows no NEW mark.
        Prizes.Debug_CompleteAll();
        InsertCoin();
        TurnHandle(0, 9);
        Player.Wait(2.5f);
        Assert.NotNull(Find("PrizeText"));
        Assert.Null(Find("NewMark"));
    }

    [Fact]
    public void BackingUpDoesNotTurnTheHandleUntilTheFingerReturns()
    {
        ToGacha();
        InsertCoin();
        // Three steps back and three returning make no forward progress, so neither the sound nor
        // the rotation may change.
        TurnHandle(3, 0);
        Assert.DoesNotContain("sound: HandleSound1", Log);
        Assert.Equal(Quaternion.identity, Find("Handle").transform.rotation);
        TurnHandle(0, 7);
        Player.Wait(2.5f);
        // Seven forward steps, 315 degrees, draw nothing; two more steps complete the turn.
        Assert.Equal(0, Owned());
        TurnHandle(0, 2);
        Player.Wait(2.5f);
        Assert.Equal(1, Owned());
    }

    [Fact]
    public void DraggingACoinOutClosesTheGapAndAReleaseReturnsItToTheLastSlot()
    {
        ToGacha();
        // Coin 2 sits 50 px right of coin 1 at 442. Picking it up removes its name at once.
        Player.Down(492, 200);              // coin 2 (index 1)
        Assert.Null(Find("Coin2"));
        Player.Move(540, 700);
        Assert.NotNull(Find("CoinInsertCollider"));
        Player.Wait(0.5f);
        Assert.Null(Find("Coin5"));
        // After the gap closes, the coins are renamed and shifted so that Coin2 is at -48 and
        // Coin4 at 52. The dropped coin comes back as Coin5 at 102, the end of the row. Nothing
        // was inserted, so five coins stay stored.
        Assert.Equal(-48, Find("Coin2").transform.localPosition.x, 1);
        Assert.Equal(52, Find("Coin4").transform.localPosition.x, 1);
        Player.Up();
        Player.Wait(0.5f);
        Assert.Equal(102, Find("Coin5").transform.localPosition.x, 1);
        Assert.Equal(CoinUnitStatus.IDLE, Get<CoinUnit>("CoinUnit")._status);
        Assert.Equal(5, ObscuredPrefs.GetInt(CoinKey));
    }

    /// <summary>
    /// One coin per 900 s. In the first row 1000 s gives one coin, leaves 100 s and shows 900 - 100
    /// = 800. In the second, 9000 s gives ten, which is capped at five, and the timer is hidden. In
    /// the third, a stored time 500 s ahead gives nothing and shows 1400.
    /// </summary>
    [Theory]
    [InlineData(0, 1000, 1, 800)]      // one coin, the 100 s left over kept for the next
    [InlineData(2, 9000, 5, -1)]       // capped at five, the leftover dropped
    [InlineData(3, -500, 3, 1400)]     // a clock set back adds nothing
    public void CoinsRefillFromTheStoredTimeAcrossARestart(int coins, long secondsAgo, int expected, int timerLabel)
    {
        ObscuredPrefs.SetInt(CoinKey, coins);
        ObscuredPrefs.SetLong(DateKey, Now - secondsAgo);
        ToGacha();
        Assert.Equal(expected, Get<CoinUnit>("CoinUnit")._numOfCoin);
        Assert.Equal(expected, ObscuredPrefs.GetInt(CoinKey));
        if (timerLabel < 0) Assert.Null(Find("CoinTimer"));
        else Assert.InRange(int.Parse(Get<TMPro.TextMeshProUGUI>("TimerLabel").text), timerLabel - 5, timerLabel);
        // The stored time moves forward so that only the 100 s leftover remains counted.
        if (expected == 1) Assert.InRange(Now - ObscuredPrefs.GetLong(DateKey), 100, 102);
    }

    [Fact]
    public void NoCoinsOfferTheAdWhichGivesFiveCoinsAndStartsTheTwoHourWait()
    {
        ObscuredPrefs.SetInt(CoinKey, 0);
        ObscuredPrefs.SetLong(DateKey, Now);
        ToGacha();
        Assert.NotNull(Find("TapHere"));
        Assert.Equal("900", Get<TMPro.TextMeshProUGUI>("TimerLabel").text);

        // Tapping the middle of an empty unit opens the no-coins dialog.
        Player.Down(540, 200);
        Player.Up();
        Assert.Equal("You have no coins.", DialogManager.Instance.Title);
        Player.Answer("Watch Ad");
        Player.Wait(0.1f);
        Assert.Contains("ad: shown", Log);
        Assert.Equal(5, ObscuredPrefs.GetInt(CoinKey));
        Assert.Equal("About Reward Ad.", DialogManager.Instance.Title);
        Player.Answer("OK");

        // During the wait a tap on an empty unit explains it; the first-close alert is not repeated.
        ObscuredPrefs.SetInt(CoinKey, 0);
        ToGacha();
        Player.Down(540, 200);
        Player.Up();
        Assert.Equal("About Reward Ad.", DialogManager.Instance.Title);
        // Only the first ad was shown; the tap during the wait only explains.
        Assert.Single(Log, l => l == "ad: shown");
    }

    [Fact]
    public void TheAdIsAllowedOnlyAfterMoreThanTwoHours()
    {
        ToGacha();
        CoinUnit unit = Get<CoinUnit>("CoinUnit");
        Assert.True(unit.IsEnableRewardAd());
        // The limit lies between 7190 and 7210 seconds after the last ad, around two hours.
        ObscuredPrefs.SetLong("RewardAdTime", Now - 7190);
        Assert.False(unit.IsEnableRewardAd());
        ObscuredPrefs.SetLong("RewardAdTime", Now - 7210);
        Assert.True(unit.IsEnableRewardAd());
    }

    [Fact]
    public void AnAdThatFailsToLoadCancelsTheRequest()
    {
        ObscuredPrefs.SetInt(CoinKey, 0);
        ObscuredPrefs.SetLong(DateKey, Now);
        RewardBasedVideoAd.Instance.FailNextLoad = true;
        ToGacha();
        Player.Down(540, 200);
        Player.Up();
        Player.Answer("Watch Ad");
        Player.Wait(0.5f);
        Assert.DoesNotContain("ad: shown", Log);
        // A failed load returns the manager to idle and grants no coins.
        Assert.Equal(AdManagerStatus.idle, AdManager.Instance._status);
        Assert.Equal(0, ObscuredPrefs.GetInt(CoinKey));
        Assert.Contains(Log, l => l.StartsWith("Failed to load video reward"));
    }

    [Fact]
    public void TitleButtonsMoveTheCameraFadeTheCanvasesAndOpenScenes()
    {
        ToGacha();
        Assert.Equal(new Vector3(0, 1.3f, -9.43f), Camera.main.transform.position);
        Assert.Null(Find("Title Canvas"));
        Player.Tap("BackButton");
        Player.Wait(1.1f);
        Assert.Equal(Scenes.TitleView, Camera.main.transform.position);
        Assert.Equal(1f, Get<CanvasGroup>("Title Canvas").alpha);
        Assert.Null(Find("Gacha Canvas"));

        // A fade: dark at the load, then clear in the new scene.
        Player.Tap("InfoButton");
        Player.Wait(0.3f);
        // 0.3 s into the fade, the overlay alpha must lie between 0.4 and 0.9.
        Assert.InRange(Get<Image>("Image").color.a, 0.4f, 0.9f);
        Player.Wait(0.9f);
        Assert.Equal("InfoScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Null(Find("FadeCanvas"));

        Player.Start();
        Player.Tap("CollectionButton");
        Player.Wait(1.2f);
        Assert.Contains("scene: Collection", Log);
    }

    [Fact]
    public void DebugPanelListsEveryPrizeAndSetsOwnership()
    {
        Player.Start();
        Player.Tap("DebugButton");
        Text[] labels = Find("Content").GetComponentsInChildren<Text>();
        // There is one label per prize across all sections, so a ticked toggle maps to one
        // ownership entry.
        Assert.Equal(Scenes.PrizeCounts.Sum(), labels.Length);
        Assert.Equal("Figure - Cat", labels[0].text);
        Player.Tap("Toggle#2");
        // Tapping the second toggle marks Figure1 prize 1 as owned.
        Assert.Equal(1, Prizes.NumberOfPrize(PrizeSection.Figure1, 1));
        Player.Tap("CompleteButton");
        Assert.Equal(Scenes.PrizeCounts.Sum(), Prizes.NumOfCollectedPrize());
        Assert.True(Get<Toggle>("Toggle#32").isOn);
        Player.Tap("ResetButton");
        Assert.Equal(0, Prizes.NumOfCollectedPrize());
        Player.Tap("RandomButton");
        Assert.Equal(Prizes.NumOfCollectedPrize(), Find("Content").GetComponentsInChildren<Toggle>().Count(t => t.isOn));
        Player.Tap("CloseButton");
        Assert.Null(Find("Debug Canvas"));
    }

    [Fact]
    public void PrizeDrawWeighsTheFiguresDoubleAndDrawsOnlyPrizesWithModels()
    {
        Player.Start();
        int[] bySection = new int[6];
        for (int i = 0; i < 4400; i++)
        {
            int id = Prizes.GetRandomPrize();
            // The index within the section must be below that section's count, so only prizes with
            // models are drawn.
            Assert.True(id % 16 < Scenes.PrizeCounts[id / 16]);
            bySection[(int)Prizes.ConvertPrizeIDtoSection(id)]++;
        }
        // 44 slots: 12 for each figure section, one per other prize.
        Assert.InRange(bySection[0], 1050, 1350);
        // Expected counts are 4400 × 12 / 44 = 1200 for a figure section and 400 for section 2,
        // the sound figures. Each band is wide enough for random spread.
        Assert.InRange(bySection[2], 320, 480);
        // Each draw is also recorded as owned, so the owned total equals the number of draws.
        Assert.Equal(4400, Owned());
        // 37 / 16 = 2 gives the section and 37 % 16 = 5 gives the index; PrizeID reverses this.
        Assert.Equal(PrizeSection.SoundFigure, Prizes.ConvertPrizeIDtoSection(37));
        Assert.Equal(5, Prizes.ConvertPrizeIDtoIndex(37));
        Assert.Equal(37, Prizes.PrizeID(PrizeSection.SoundFigure, 5));
    }

    [Fact]
    public void JapaneseTextsPrizesAndDialogs()
    {
        Japanese();
        ObscuredPrefs.SetInt(CoinKey, 0);
        ObscuredPrefs.SetLong(DateKey, Now);
        ToGacha();
        Assert.Equal("ここをタップ", Get<TMPro.TextMeshProUGUI>("TapHere").text);
        // The same no-coins tap as in English, checked for localized title and buttons.
        Player.Down(540, 200);
        Player.Up();
        Assert.Equal("コインがありません。", DialogManager.Instance.Title);
        Assert.Equal(new[] { "広告を見る", "閉じる" }, DialogManager.Instance.Buttons);
        Player.Answer("閉じる");
        Player.Tap("BackButton");
        Player.Wait(1.1f);
        Assert.Equal("カプセルトイ コレクション", Get<TMPro.TextMeshProUGUI>("TitleText").text);
        Assert.Equal("ネコ", Prizes.NameOfPrize(PrizeSection.Figure1, 0));
        Assert.Equal("フィギュア", Prizes.LabelOfSection(PrizeSection.Figure1));
    }
}
