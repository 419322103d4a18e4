/*
 * Plays the cattle catcher scene through the simulated player and checks a round from fence
 * placement to catch. A tap at the world origin places the fence, which spawns the UFO, the cow
 * and the control panel, so most tests begin with PlaceFence before reading Ufo or Home. Held
 * buttons and OK taps steer the UFO through its X, Z and rotation steps, after which it drops on
 * its own. Trace samples the UFO and arm angles frame by frame so timing and order can be
 * asserted.
 */
using System.Collections.Generic;
using System.Linq;
using CattleCatcher;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class CattleCatcherTests : GameTest
{
    /// <summary>
    /// Looks the clone up on every read, so it only works after the fence tap has spawned the UFO;
    /// Home is the fence position raised by 7, which the first test confirms as the UFO's starting
    /// point.
    /// </summary>
    static Vector3 Ufo => Find("UFO(Clone)").transform.position;
    static Vector3 Home => Find("Fence(Clone)").transform.position + new Vector3(0, 7, 0);

    static void PlaceFence()
    {
        Player.Start("CattleCatcherScene");
        TapGround();
    }

    /// <summary>A tap on the ground at the world origin.</summary>
    static void TapGround()
    {
        // Converts the world origin to screen coordinates so the tap lands where the fence should
        // go; the first test then expects the fence within 0.01 of the origin.
        Vector3 p = Camera.main.WorldToScreenPoint(Vector3.zero);
        Player.Down(p.x, p.y);
        Player.Up();
    }

    static void Hold(string button, float seconds)
    {
        // Press returning false fails the test right away, so a button that is hidden or not
        // interactable is caught before the wait.
        Assert.True(Player.Press(button));
        Player.Wait(seconds);
        Player.Release(button);
    }

    /// <summary>The cow walks into the fence, as the physics engine would carry it there.</summary>
    static void CowIntoFence()
    {
        // Moving the cow straight onto the fence skips real walking; the 0.1 second wait gives the
        // scene frames to notice the catch.
        Find("Cattle(Clone)").transform.position = Find("Fence(Clone)").transform.position;
        Player.Wait(0.1f);
    }

    /// <summary>
    /// DeltaAngle turns the 0 to 360 local z angle into -180 to 180, so an arm closed to 351
    /// degrees reads as -9.
    /// </summary>
    static float Angle(Transform t) => Mathf.DeltaAngle(0, t.localEulerAngles.z);

    /// <summary>Each frame's UFO position and the right arm's angles A and B.</summary>
    static List<(Vector3 pos, float a, float b)> Trace(float seconds)
    {
        Transform arm = Find("RightArm").transform, second = arm.Find("SecondArm");
        var frames = new List<(Vector3, float, float)>();
        // Each step waits 1/60 s, so Trace(20) yields 1200 samples and index gaps count frames:
        // 180 is about 3 s, 90 about 1.5 s, 60 about 1 s.
        for (int i = 0; i < seconds * 60; i++)
        {
            Player.Wait(1 / 60f);
            frames.Add((Ufo, Angle(arm), Angle(second)));
        }
        return frames;
    }

    [Fact]
    public void TapOnTheGroundPlacesTheFenceAndStartsARound()
    {
        Player.Start("CattleCatcherScene");
        Assert.NotNull(Find("DescriptionPanel"));
        Assert.Null(Find("ControlPanel"));
        TapGround();
        Vector3 fence = Find("Fence(Clone)").transform.position;
        Assert.True(fence.magnitude < 0.01f);
        Assert.Equal(fence + new Vector3(0, 7, 0), Ufo);
        float cow = Vector3.Distance(fence, Find("Cattle(Clone)").transform.position);
        Assert.InRange(cow, 2.5f, 4f);
        Assert.NotNull(Find("ControlPanel"));
        Assert.NotNull(Find("GroundMarker(Clone)"));
        Assert.Null(Find("DescriptionPanel"));
        // The read defaults to 1, so reading 0 proves the tap stored the flag.
        Assert.Equal(0, PlayerPrefs.GetInt("ShowFirstARAlert", 1));
    }

    [Fact]
    public void HoldButtonsSteerAndOkDropsTheUfoForARoundThatStartsOver()
    {
        PlaceFence();
        Hold("RightButton", 1);
        Assert.True(Ufo.x > Home.x + 1);
        Assert.True(Player.Tap("OKButton"));
        // After the first OK the left button's sprite becomes near for the Z step; once the round
        // restarts it is left again.
        Assert.Equal("near", Get<UnityEngine.UI.Image>("LeftButton").sprite.name);
        Assert.NotNull(Find("MoveArrowZ"));
        Hold("LeftButton", 1);
        Assert.True(Ufo.z < Home.z - 1);
        Player.Tap("OKButton");
        Assert.NotNull(Find("RotateArrow"));
        Hold("RightButton", 1);
        Assert.NotEqual(Quaternion.identity, Find("Arms").transform.localRotation);
        Player.Tap("OKButton");
        Assert.Null(Find("ControlPanel"));

        // Twenty seconds covers the drop, grab, lift, pause and flight home, after which the round
        // starts over at the X step.
        Player.Wait(20);
        Assert.Equal(Home, Ufo);
        Assert.Equal("left", Get<UnityEngine.UI.Image>("LeftButton").sprite.name);
        Assert.NotNull(Find("MoveArrowX"));
        Assert.True(Player.Press("RightButton"));
    }

    [Fact]
    public void ACowInTheFenceCountsAStoredCatchAndShowsReplay()
    {
        PlaceFence();
        Assert.Null(Find("ReplayButton"));
        CowIntoFence();
        Assert.Equal("Caught Cattles: 1", Get<TMPro.TextMeshProUGUI>("ScoreLabel").text);
        Assert.Equal(1, ObscuredPrefs.GetInt("CCScore"));
        Assert.NotNull(Find("ReplayButton"));

        // Restarting the scene shows the stored score and skips the description panel, so both
        // survive a reload.
        Player.Start("CattleCatcherScene");
        Assert.Equal("Caught Cattles: 1", Get<TMPro.TextMeshProUGUI>("ScoreLabel").text);
        Assert.Null(Find("DescriptionPanel"));
    }

    [Fact]
    public void QuitLoadsTheCollection()
    {
        PlaceFence();
        QuitToTheCollection();
    }

    [Fact]
    public void UfoDropsClosesLiftsWaitsThenFliesStraightHome()
    {
        PlaceFence();
        Hold("RightButton", 1.5f);
        Player.Tap("OKButton");
        Hold("LeftButton", 1);
        Vector3 steered = Ufo;
        Player.Tap("OKButton");
        Player.Tap("OKButton");
        var f = Trace(20);

        // Exact float comparison: bottom is the first frame whose height equals 1.44, and every
        // earlier frame must keep the steered x and z with arm A still open.
        int bottom = f.FindIndex(x => x.pos.y == 1.44f);
        Assert.All(f.Take(bottom), x => Assert.True(x.pos.x == steered.x && x.pos.z == steered.z && Mathf.Abs(x.a) < 0.01f));
        int closed = f.FindIndex(x => x.a <= -8.99f);
        int lift = f.FindIndex(bottom, x => x.pos.y > 1.44f);
        int top = f.FindIndex(x => x.pos.y == Home.y);
        int leave = f.FindIndex(x => x.pos.x != steered.x);
        int home = f.FindIndex(x => x.pos == Home);
        int open = f.FindIndex(home, x => x.a > -8.99f);
        // The chain fixes the order: reach bottom, close arms, lift, reach the top, leave, arrive
        // home, then reopen.
        Assert.True(bottom < closed && closed < lift && lift < top && top < leave && leave < home && home < open);
        // These frame gaps mean about 3 s at the bottom before lifting, 1.5 s at the top before
        // leaving and 1 s at home before the arms open.
        Assert.InRange(lift - bottom, 179, 181);
        Assert.InRange(leave - top, 89, 91);
        Assert.InRange(open - home, 59, 61);

        // Both axes travel together along the straight line and arrive on the same frame.
        Vector3 from = steered - Home;
        for (int i = leave; i < home; i++)
        {
            Vector3 d = f[i].pos - Home;
            // Steering right made x larger than Home, and the left button in the Z step made z
            // smaller, so the offset keeps those signs until arrival.
            Assert.True(d.x > 0 && d.z < 0);
            Assert.Equal(from.z / from.x, d.z / d.x, 2);
        }

        // The arms close and open between their angle limits.
        Assert.Equal(-9, f.Min(x => x.a), 2);
        Assert.Equal(-10.24, f.Min(x => x.b), 2);
        Assert.True(f.Max(x => x.a) <= 0.01f && f.Max(x => x.b) <= 40.01f);
        // A back at 0 and B back at 40 mean the arms end fully open.
        Assert.Equal(0, f.Last().a, 2);
        Assert.Equal(40, f.Last().b, 2);
    }

    [Fact]
    public void ArmsReachingDownToTheCowReleaseItToPhysics()
    {
        PlaceFence();
        // Setting the cow under the UFO at ground level lets the three OK taps skip steering, so
        // the straight drop reaches it.
        Find("Cattle(Clone)").transform.position = new Vector3(Ufo.x, 0, Ufo.z);
        Assert.True(Get<Rigidbody>("Body").isKinematic);
        for (int i = 0; i < 3; i++) Player.Tap("OKButton");
        Player.Wait(3);
        Assert.False(Get<Rigidbody>("Body").isKinematic);
        Assert.False(Get<SphereCollider>("Head").isTrigger);
        Assert.False(Get<Animation>("Cattle(Clone)").enabled);
    }

    [Fact]
    public void ACatchCountsOncePerRound()
    {
        PlaceFence();
        CowIntoFence();
        // Taking the cow out and walking it in again in the same round must not add to the score;
        // only a replay opens a new count.
        Find("Cattle(Clone)").transform.position = new Vector3(5, 0, 5);
        Player.Wait(0.1f);
        CowIntoFence();
        Assert.Equal(1, ObscuredPrefs.GetInt("CCScore"));

        // Replay starts a new round and hides itself, so the next catch adds one to the stored
        // score and the label.
        Assert.True(Player.Tap("ReplayButton"));
        Assert.Null(Find("ReplayButton"));
        CowIntoFence();
        Assert.Equal(2, ObscuredPrefs.GetInt("CCScore"));
        Assert.Equal("Caught Cattles: 2", Get<TMPro.TextMeshProUGUI>("ScoreLabel").text);
    }
}
