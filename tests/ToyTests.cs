/*
 * Plays four toy scenes and checks their state: BerryRacer, WhoopeeTimer, PocketBellScene and
 * TestScene. In BerryRacer, objects are placed on the car to trigger collisions directly, and
 * lanes, HP drain, blur, score and best score are checked. In the timer, its three digits are read
 * from sprite names, and the tests check wrapping, countdown and the finish. In the bell, the
 * handle angle is checked while it is held, and the robot scene checks the shooters.
 */
using System.Linq;
using BerryRacer;
using TMPro;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class ToyTests : GameTest
{
    static string Text(string name) => Get<TextMeshProUGUI>(name).text;
    static float CarX => Find("Car").transform.position.x;
    static Meter Meter => Get<Meter>("Meter");
    static Blur Blur => Get<Blur>("Main Camera");
    /// <summary>
    /// Counts how often a named sound was logged, so a repeated sound shows up as a larger count.
    /// </summary>
    int Sounds(string name) => Log.Count(l => l == "sound: " + name);

    /// <summary>Puts a berry or a bomb from the generator's prefabs onto the car, as if it had scrolled there.</summary>
    static GameObject Hit(bool bomb)
    {
        var generator = Get<ObjectGenerator>("ObjectGenerator");
        GameObject hit = Object.Instantiate(bomb ? generator._bombPrefab : generator._blueBerryPrefab, Find("Car").transform.position, Quaternion.identity);
        // A short wait lets the collision be handled before the caller checks the result.
        Player.Wait(0.05f);
        return hit;
    }

    [Fact]
    public void BerryRacerRunsUntilABombAndStartsAgain()
    {
        Player.Start("BerryRacer");
        Assert.Null(Find("Car"));
        Assert.True(Player.Tap("StartButton"));
        Assert.True(Player.Tap("RightButton"));
        Player.Wait(1);
        // One second to the right lane gives x = 2.2, and the road has sped up past 21.05.
        Assert.Equal(2.2f, CarX, 3);
        Assert.True(Get<RoadController>("Road")._speed > 21.05f);
        Assert.Equal("22m", Text("ScoreLabel"));
        Assert.True(Find("EngineSound").GetComponent<AudioSource>().isPlaying);

        Hit(bomb: true);
        Assert.NotNull(Find("GameOver"));
        Assert.Null(Find("LeftButton"));
        // On game over the score is saved, so the label and the stored best must agree.
        Assert.Equal(Text("ScoreLabel"), PlayerPrefs.GetInt("BRScore") + "m");
        float z = Find("RoadPiece1").transform.position.z;
        Player.Wait(0.5f);
        // The road no longer scrolls after game over.
        Assert.Equal(z, Find("RoadPiece1").transform.position.z);

        Assert.True(Player.Tap("TryAgainButton"));
        Assert.Null(Find("GameOver"));
        Assert.Equal(0f, CarX);
        Assert.Equal("0m", Text("ScoreLabel"));
        Hit(bomb: true);
        QuitToTheCollection();
    }

    [Fact]
    public void TheCarKeepsToThreeLanesAndTakesOneChangeAtATime()
    {
        Player.Start("BerryRacer");
        Player.Tap("StartButton");
        Player.Tap("LeftButton");
        Player.Tap("LeftButton");
        Player.Wait(0.5f);
        Assert.Equal(-2.2f, CarX, 3);
        Player.Tap("LeftButton");
        Player.Wait(0.5f);
        // A third left at the left edge stays at -2.2; the lanes are -2.2, 0 and 2.2.
        Assert.Equal(-2.2f, CarX, 3);

        Player.Tap("RightButton");
        Player.Wait(0.5f);
        Player.Tap("RightButton");
        Player.Wait(0.5f);
        Player.Tap("RightButton");
        Player.Wait(0.5f);
        Assert.Equal(2.2f, CarX, 3);

        // While changing lanes the car passes through objects.
        Player.Tap("LeftButton");
        // The bomb lands mid-change and causes no game over.
        Hit(bomb: true);
        Assert.Null(Find("GameOver"));
    }

    [Fact]
    public void HpDrainsBlursTheScreenAndBerriesRestoreIt()
    {
        Player.Start("BerryRacer");
        Player.Tap("StartButton");
        // The berry is destroyed on contact, and HP stays capped at 100.
        Assert.True(Hit(bomb: false) == null);
        Assert.Equal(100f, Meter._hp, 0);
        Assert.Equal(1, Sounds("BerrySound"));
        Assert.False(Blur.enabled);

        Player.Wait(3.5f);
        // The drain is about 10 per second: 100 - 3.5 × 10 = 65.
        Assert.InRange(Meter._hp, 64f, 66f);
        Assert.True(Blur.enabled);
        Assert.Equal(3, Blur.iterations);
        float hp = Meter._hp;
        Hit(bomb: false);
        // The berry adds 2.5, and the 0.05 s wait in Hit drains 0.5.
        Assert.Equal(hp + 2.5f - 0.5f, Meter._hp, 1);

        Meter._degSpeed = 100;
        Player.Wait(0.7f);
        // At the raised drain HP stops at zero, with the blur at 9 iterations.
        Assert.Equal(0f, Meter._hp);
        Assert.Equal(9, Blur.iterations);

        Hit(bomb: true);
        Player.Tap("TryAgainButton");
        Assert.False(Blur.enabled);
    }

    [Fact]
    public void TheBestScoreIsShownFollowedAndSavedOnlyWhenBeaten()
    {
        PlayerPrefs.SetInt("BRScore", 30);
        Player.Start("BerryRacer");
        Assert.Equal("30m", Text("BestLabel"));
        Player.Tap("StartButton");
        Player.Wait(1);
        Hit(bomb: true);
        // A 1 s run scores under 30, so the best label and the stored best stay unchanged.
        Assert.Equal("30m", Text("BestLabel"));
        Assert.Equal(30, PlayerPrefs.GetInt("BRScore"));

        Player.Tap("TryAgainButton");
        Player.Wait(2);
        // Once the run passes 30, the best label follows the live score.
        Assert.Equal(Text("ScoreLabel"), Text("BestLabel"));
        Hit(bomb: true);
        Assert.Equal(Text("ScoreLabel"), PlayerPrefs.GetInt("BRScore") + "m");
        Assert.True(PlayerPrefs.GetInt("BRScore") > 30);
    }

    /// <summary>
    /// Reads the three digits left to right by dropping the first five characters of each sprite
    /// name.
    /// </summary>
    static string Digits() => string.Concat(Enumerable.Range(0, 3).Select(i => Get<SpriteRenderer>("Digit" + i).sprite.name.Substring(5)));

    [Fact]
    public void WhoopeeTimerCountsDownSoundsAndReturnsToTheSetValue()
    {
        Player.Start("WhoopeeTimer");
        Assert.Equal("060", Digits());
        Assert.True(Player.Tap("UpButton2"));
        Assert.True(Player.Tap("StartButton"));
        Player.Wait(0.5f);
        Assert.Equal("061", Digits());
        // Quit is refused while the timer runs.
        Assert.False(Player.Tap("QuitButton"));

        Assert.True(Player.Tap("StopButton"));
        Player.Wait(0.3f);
        Assert.Equal("061", Digits());
        Player.Tap("StartButton");
        // 61 s of countdown plus a margin reaches 000 with one sound. After the finish, the
        // display returns to the set value, 061.
        Player.Wait(61.2f);
        Assert.Equal(1, Sounds("PooSound"));
        Assert.Equal("000", Digits());
        Player.Wait(1.6f);
        Assert.Equal("061", Digits());
        QuitToTheCollection();
    }

    [Fact]
    public void TimerDigitsWrapAndTheCountRoundsUp()
    {
        Player.Start("WhoopeeTimer");
        // 060 becomes 960 because digit 0 wraps down to 9. Digit 1 then goes 6→7→8→9→0, giving
        // 900.
        Player.Tap("DownButton0");
        Player.Tap("UpButton1");
        Player.Tap("UpButton1");
        Player.Tap("UpButton1");
        Player.Tap("UpButton1");
        Assert.Equal("900", Digits());
        Player.Tap("DownButton1");
        Player.Tap("DownButton1");
        Player.Tap("DownButton2");
        // Digit 1 goes 0→9→8 and digit 2 goes 0→9, giving 989.
        Assert.Equal("989", Digits());

        Player.Tap("UpButton0");
        for (int i = 0; i < 8; i++) Player.Tap("DownButton1");
        Player.Tap("DownButton2");
        // Digit 0 goes 9→0, digit 1 steps down eight times from 8 to 0, and digit 2 goes 9→8,
        // giving 008.
        Assert.Equal("008", Digits());
        Player.Tap("StartButton");
        Player.Wait(7.2f);
        // After 7.2 s of 8, 0.8 s remains and is shown rounded up as 1.
        Assert.Equal("001", Digits());

        // Quit stays ignored until the finish pause is over.
        Player.Wait(1.9f);
        Assert.True(Player.Tap("QuitButton"));
        Player.Wait(0.6f);
        Assert.DoesNotContain("scene: Collection", Log);
    }

    /// <summary>
    /// DeltaAngle turns the stored 310 into -50, so the limits read as -50 and 0.
    /// </summary>
    static float HandleAngle => Mathf.DeltaAngle(0, Find("Handle").transform.localEulerAngles.y);

    [Fact]
    public void PocketBellTurnsTheHandleWhileHeld()
    {
        Player.Start("PocketBellScene");
        Assert.True(Player.Press("BellButton"));
        Player.Wait(0.2f);
        Assert.Equal(1, Sounds("PushSound"));
        Assert.Equal(-50f, HandleAngle, 2);
        Assert.True(Player.Release("BellButton"));
        Player.Wait(0.2f);
        Assert.Equal(1, Sounds("ReleaseSound"));
        Assert.Equal(0f, HandleAngle, 2);
        QuitToTheCollection();
    }

    [Fact]
    public void TheBellHandleStopsAtItsLimitsAndEachPressSoundsOnce()
    {
        Player.Start("PocketBellScene");
        Player.Press("BellButton");
        Player.Wait(0.05f);
        // After 0.05 s the handle is only part way toward -50.
        Assert.InRange(HandleAngle, -49f, -1f);
        Player.Press("BellButton");
        Player.Wait(1);
        Assert.Equal(-50f, HandleAngle, 2);
        // A second press while held neither restarts nor repeats the sound.
        Assert.Equal(1, Sounds("PushSound"));

        Player.Release("BellButton");
        Player.Release("BellButton");
        Player.Wait(1);
        Assert.Equal(0f, HandleAngle, 2);
        Assert.Equal(1, Sounds("ReleaseSound"));
    }

    [Fact]
    public void TestSceneShrinksTheRobotAndFiresBothShooters()
    {
        Player.Start("TestScene");
        Assert.Equal(new Vector3(0.1f, 0.1f, 0.1f), Find("Robo").transform.localScale);
        Assert.True(Player.Tap("FireButton"));
        // The two shots leave symmetrically at x -0.5 and 0.5, and both have moved past z = -2.
        Assert.Equal(new[] { -0.5f, 0.5f }, new[] { Find("BB(Clone)#1"), Find("BB(Clone)#2") }.Select(b => b.transform.position.x));
        Assert.All(new[] { Find("BB(Clone)#1"), Find("BB(Clone)#2") }, b => Assert.True(b.transform.position.z > -2));
    }
}
