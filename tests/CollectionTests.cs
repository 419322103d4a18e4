/*
 * Exercises the collection screens: per-section grids of owned prizes, the zoomed view of one
 * prize, sound figure playback, robot and T-Rex assemblies, and AR placement. Start runs Main
 * first so the prize store exists, grants prizes through Own, then loads the scene under test.
 * Open taps a control, fails if the tap is refused, and waits out its animation, 0.7 s by default,
 * 0.4 s for a zoom and 0.1 s for a tab. Grid, Figure and Text read the resulting scene by object
 * name.
 */
using System.Linq;
using GoogleARCore;
using UnityEngine;
using Xunit;

public class CollectionTests : GameTest
{
    /// <summary>
    /// Lists the direct children of FigureSceneController in sibling order, so the result also
    /// checks which slot each prize sits in; unowned slots appear as placeholder clones.
    /// </summary>
    static string[] Grid() => Find("FigureSceneController").transform.Cast<Transform>().Select(t => t.gameObject.name).ToArray();
    static GameObject Figure(string prize) => Find(prize + "(Clone)");
    static string Text(string label) => Get<TMPro.TextMeshProUGUI>(label).text;
    /// <summary>
    /// Indexes the SoundManager's audio sources directly; source i belongs to sound figure i.
    /// </summary>
    static AudioSource Layer(int i) => SoundManager.Instance._soundFigureAudioSources[i];
    /// <summary>
    /// Allows 0.01 either way for values that pass through rotation or slider math.
    /// </summary>
    static void AssertNear(float expected, float actual) => Assert.InRange(actual, expected - 0.01f, expected + 0.01f);
    /// <summary>
    /// The failure message carries the actual position so a wrong slot shows where the prize went.
    /// </summary>
    static void At(Vector3 expected, string prize) => Assert.True(Figure(prize).transform.position == expected, prize + " at " + Figure(prize).transform.position);

    /// <summary>Owns the prizes (through the PrizeManager that Main starts), then starts at the scene.</summary>
    static void Start(string scene, PrizeSection section, params int[] indexes)
    {
        Player.Start();
        Own(section, indexes);
        Player.Start(scene);
    }

    static void Open(string control, float seconds = 0.7f)
    {
        Assert.True(Player.Tap(control));
        Player.Wait(seconds);
    }

    [Fact]
    public void CollectionShowsTheSectionsOwnedPrizesWithTabsAndBack()
    {
        Start("Main", PrizeSection.Figure1, 0, 2);
        Open("CollectionButton");
        // Owning Figure1 prizes 0 and 2 fills those two of the six slots and leaves placeholders
        // in the rest.
        Assert.Equal(new[] { "Prize A0(Clone)", "NotExistFigure(Clone)", "Prize A2(Clone)", "NotExistFigure(Clone)", "NotExistFigure(Clone)", "NotExistFigure(Clone)" }, Grid());
        At(new Vector3(0.28f, 4.65f, 0), "Prize A2");
        // Tapping the tab already shown is refused, as with the Robo, TRex and Figure1 tabs below.
        Assert.False(Player.Tap("Figure1Tab"));

        Open("Figure2Tab", 0.1f);
        Assert.Equal("Collection", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(6, Grid().Count(n => n == "NotExistFigure(Clone)"));
        Open("RoboTab", 0.1f);
        Assert.NotNull(Find("RoboSceneController"));
        // Back leaves the collection for Main, where the CollectionButton lives.
        Open("BackButton");
        Assert.NotNull(Find("CollectionButton"));
    }

    [Fact]
    public void RoboAndTRexScenesHaveTheSectionTabs()
    {
        Start("Collection", PrizeSection.Figure1, 0);
        Open("RoboTab", 0.1f);
        Assert.False(Player.Tap("RoboTab"));
        Open("TRexTab", 0.1f);
        Assert.NotNull(Find("TRexSceneController"));
        Assert.False(Player.Tap("TRexTab"));
        Open("Figure1Tab", 0.1f);
        Assert.Equal("Prize A0(Clone)", Grid()[0]);
        Assert.False(Player.Tap("Figure1Tab"));
    }

    [Fact]
    public void SoundFiguresAndToysHaveTheirOwnPlaceholders()
    {
        Player.Start("Collection");
        // The toggle between list and grid exists only on the sound figure tab, which, like the
        // toy tab, has four slots.
        Assert.Null(Find("SoundFigureToggle"));
        Open("SoundFigureTab", 0.1f);
        Assert.Equal(Enumerable.Repeat("NotExistSoundFigure(Clone)", 4), Grid());
        Assert.NotNull(Find("SoundFigureToggle"));
        Open("ToyTab", 0.1f);
        Assert.Equal(Enumerable.Repeat("NotExistToy(Clone)", 4), Grid());
        Assert.Null(Find("SoundFigureToggle"));
    }

    [Fact]
    public void ZoomViewShowsThePrizeSpinsTurnsClosesAndOpensAR()
    {
        Start("Collection", PrizeSection.Figure1, 1);
        // Setting the stock to 2 after the start makes the zoom label read Stock  × 2.
        Prizes.SetNumberOfPrize(2, PrizeSection.Figure1, 1);
        Open("Cell1", 0.4f);
        Transform dog = Figure("Prize A1").transform;
        Assert.Equal(("【Dog】", "Stock  × 2"), (Text("NameLabel"), Text("StockLabel")));
        // A zoomed prize sits at (0, 4.5, -5) at scale 2, away from its grid slot.
        At(new Vector3(0, 4.5f, -5), "Prize A1");
        Assert.Equal(2f, dog.localScale.x);
        // Without input the zoomed figure keeps turning about y, so the angle changes within 0.1
        // s.
        float spun = dog.eulerAngles.y;
        Player.Wait(0.1f);
        Assert.NotEqual(spun, dog.eulerAngles.y);

        Assert.True(Player.Press("FigureArea"));
        float start = dog.eulerAngles.y;
        // Moving the pressed pointer to x = 540 + 270 should turn the figure back by 22.5 degrees;
        // Mathf.Repeat keeps the expected angle in 0 to 360.
        Player.Move(540 + 270, 1200);
        AssertNear(Mathf.Repeat(start - 22.5f, 360), dog.eulerAngles.y);
        Player.Release("FigureArea");

        Open("CloseButton", 0.4f);
        At(new Vector3(-0.28f, 4.65f, 0), "Prize A1");
        // Closing returns the prize to its slot at (-0.28, 4.65, 0) and removes the zoom canvas.
        Assert.Null(Find("Figure Canvas"));

        Open("Cell1", 0.4f);
        Open("ARButton");
        Assert.Equal(1, Prizes._targetPrizeID);
        Assert.NotNull(Find("ARSceneController"));
    }

    [Fact]
    public void TapsAreIgnoredWhileAZoomPlays()
    {
        Start("Collection", PrizeSection.Figure1, 0, 1);
        // All four taps come before any wait: only Cell0 starts a zoom, and the taps on Cell1,
        // Close and AR during its animation change nothing, leaving prize 0 zoomed as Cat.
        Player.Tap("Cell0");
        Player.Tap("Cell1");
        Player.Tap("CloseButton");
        Player.Tap("ARButton");
        Player.Wait(0.7f);
        Assert.Equal("【Cat】", Text("NameLabel"));
        At(new Vector3(-0.28f, 4.65f, 0), "Prize A1");
        At(new Vector3(0, 4.5f, -5), "Prize A0");
        Assert.NotNull(Find("FigureSceneController"));
    }

    [Fact]
    public void SoundFiguresPlayAndStopInSyncAndFadeOutOnBack()
    {
        // Only sound figure 0 is owned, so no play button exists for figure 1.
        Start("Collection", PrizeSection.SoundFigure, 0);
        Open("SoundFigureTab", 0.1f);
        Assert.Null(Find("PlayStopButton1"));
        Player.Tap("PlayStopButton0");
        Assert.True(Layer(0).isPlaying);
        Assert.Equal("stop", Get<UnityEngine.UI.Image>("PlayStopButton0").sprite.name);

        // The toggle switches to the grid, which hides the per-figure buttons; the zoomed view
        // then shows a toggle already on because figure 0 is playing.
        Open("SoundFigureToggle", 0.3f);
        Assert.Null(Find("PlayStopButton0"));
        Open("Cell0", 0.4f);
        Assert.True(Get<ImageChangeToggle>("PlayStopToggle")._isOn);
        Player.Tap("PlayStopToggle");
        Assert.False(Layer(0).isPlaying);
        Assert.Equal("play", Get<UnityEngine.UI.Image>("PlayStopToggle").sprite.name);
        Player.Tap("PlayStopToggle");
        Open("CloseButton", 0.4f);
        Open("SoundFigureToggle", 0.3f);
        Assert.Equal("stop", Get<UnityEngine.UI.Image>("PlayStopButton0").sprite.name);

        // Going back keeps the sound playing at first but with the mixer volume pulled down to
        // between -80 and -40 dB, and within 0.5 s it stops.
        Open("BackButton");
        Assert.True(Layer(0).isPlaying);
        SoundManager.Instance._soundFigureMixierGroup.audioMixer.GetFloat("SoundFigure Volume", out float db);
        Assert.InRange(db, -80, -40);
        Player.Wait(0.5f);
        Assert.False(Layer(0).isPlaying);
    }

    [Fact]
    public void LayersStartTogetherAtTheirStoredVolumes()
    {
        // A stored volume of 0.3 for layer 1 should be applied when that layer is switched on.
        PlayerPrefs.SetFloat("PrefkeySoundFigureVol1", 0.3f);
        Start("Collection", PrizeSection.SoundFigure, 0, 1, 2);
        Open("SoundFigureTab", 0.1f);
        Player.Tap("PlayStopButton0");
        Player.Wait(0.5f);
        Player.Tap("PlayStopButton1");
        // The log holds exactly one start of SoundFigure1: all owned layers started together with
        // the first button, so the second tap only raises its volume.
        Assert.Single(Log, "sound: SoundFigure1");
        // Layer 0 plays at its default 1, layer 1 at its stored 0.3, and layer 2 runs at 0 though
        // it is playing, keeping it in sync for later.
        Assert.Equal((1f, 0.3f, 0f), (Layer(0).volume, Layer(1).volume, Layer(2).volume));
        Assert.True(Layer(2).isPlaying);

        Open("SoundFigureToggle", 0.3f);
        Open("Cell1", 0.4f);
        AssertNear(0.3f, Get<UnityEngine.UI.Slider>("VolumeSlider").value);
        Player.Slide("VolumeSlider", 0.6f);
        Assert.Equal(0.6f, Layer(1).volume);
        Open("CloseButton", 0.4f);
        Open("Cell2", 0.4f);
        Player.Slide("VolumeSlider", 0.5f);
        // A slider on a layer that is switched off stores its volume but leaves the layer silent.
        Assert.Equal((0.5f, 0f), (PlayerPrefs.GetFloat("PrefkeySoundFigureVol2"), Layer(2).volume));

        SoundManager.Instance.StopSoundFigure(0);
        // A silent layer keeps running while any layer is on and stops with the last one.
        Assert.True(Layer(2).isPlaying);
        SoundManager.Instance.StopSoundFigure(1);
        Assert.False(Layer(2).isPlaying);
    }

    [Fact]
    public void RobotShowsWonPartsSpinsSwipesAndZoomsAPart()
    {
        Start("Collection", PrizeSection.Robo, 0, 2);
        Open("RoboTab", 0.1f);
        Assert.Equal((true, false, true), (Find("RoboPart0") != null, Find("RoboPart1") != null, Find("DummyRoboPart1") != null));
        Assert.Null(Find("DummyRoboPart0"));
        Transform robo = Find("Robo").transform;
        float spun = robo.eulerAngles.y;
        Player.Wait(0.1f);
        Assert.NotEqual(spun, robo.eulerAngles.y);

        Player.Down(300, 1500);
        // The start angle is read after this first 270 pixel move, so only the second move of 270
        // pixels counts, again 22.5 degrees.
        Player.Move(570, 1500);
        float start = robo.eulerAngles.y;
        Player.Move(840, 1500);
        AssertNear(Mathf.Repeat(start - 22.5f, 360), robo.eulerAngles.y);
        // The dummy robot turns with the real one and matches its rotation.
        Assert.True(Quaternion.Angle(robo.rotation, Find("DummyRobo").transform.rotation) < 0.01f);
        Player.Up();
        Player.Wait(0.1f);
        // After release the robot holds the angle the drag left it at.
        AssertNear(Mathf.Repeat(start - 22.5f, 360), robo.eulerAngles.y);

        // A part not won cannot be pressed, and a drag over a won part opens no zoom; only a plain
        // tap does.
        Assert.False(Player.Press("RoboPart1"));
        Player.Press("RoboPart2");
        Player.Move(400, 900);
        Player.Release("RoboPart2");
        Assert.Null(Figure("Prize D2"));
        Player.Tap("RoboPart0");
        Player.Wait(0.4f);
        Assert.Equal("【Head】", Text("NameLabel"));
        At(new Vector3(0, 4.5f, -5), "Prize D0");
        Open("CloseButton", 0.4f);
        Assert.Null(Figure("Prize D0"));
    }

    [Fact]
    public void CompleteTRexOpensItsARSceneAndBack()
    {
        Start("T-RexScene", PrizeSection.TRex, 0, 1, 2, 3, 4, 5);
        Player.Tap("TRexPart3");
        Player.Wait(0.4f);
        // The label wraps the name in brackets, so they are trimmed before comparing with the
        // stored name.
        Assert.Equal(Prizes.NameOfPrize(PrizeSection.TRex, 3), Text("NameLabel").Trim('【', '】'));
        Open("CloseButton", 0.4f);
        Open("ARButton");
        Player.Down(540, 600);
        Player.Up();
        // A tap in the AR scene places the figure on the ground at height 0.
        Assert.Equal(0f, Figure("AR TRex").transform.position.y);
        Open("BackButton");
        Assert.NotNull(Find("TRexSceneController"));
    }

    [Fact]
    public void ARButtonNeedsEveryPart()
    {
        Start("RoboScene", PrizeSection.Robo, 0, 1, 2, 3, 4);
        // Five of the six robot parts are not enough, so the AR button refuses the tap.
        Assert.False(Player.Tap("ARButton"));
        // This start grants part 5 as well, after which the AR button opens the AR scene.
        Start("RoboScene", PrizeSection.Robo, 5);
        Open("ARButton");
        Player.Down(540, 600);
        Assert.NotNull(Figure("AR Robo"));
    }

    [Fact]
    public void ARSceneAsksToInstallPlacesThePrizeOnATapAndGoesBack()
    {
        Start("Main", PrizeSection.Figure2, 3);
        // Choosing Figure2 before opening the collection makes it show that section, where Cell3
        // holds prize B3.
        CollectionManager.Instance._currentSection = PrizeSection.Figure2;
        Open("CollectionButton");
        Open("Cell3", 0.4f);
        Open("ARButton");
        // Entering AR asks to install the AR service; answering Install marks it installed and
        // shows the placement hint.
        Assert.Equal(new[] { "Install", "No Thanks" }, DialogManager.Instance.Buttons);
        Assert.True(Player.Answer("Install"));
        Assert.Equal(ApkAvailabilityStatus.SupportedInstalled, Session.Status);
        Assert.NotNull(Find("DescriptionPanel"));
        Player.Down(540, 600);
        Player.Up();
        Assert.Equal(0f, Figure("AR Prize B3").transform.position.y);
        Assert.Null(Find("DescriptionPanel"));
        Open("BackButton");
        Assert.Equal("Prize B3(Clone)", Grid()[3]);
    }

    [Fact]
    public void FirstRunHintShowsUntilTheFirstPlacementOnly()
    {
        Japanese();
        Player.Start("ARScene");
        // With Japanese chosen the same dialog shows translated buttons, and declining leaves the
        // service marked not installed.
        Assert.Equal(new[] { "インストールする", "また今度" }, DialogManager.Instance.Buttons);
        Assert.True(Player.Answer("また今度"));
        Assert.Equal(ApkAvailabilityStatus.SupportedNotInstalled, Session.Status);
        Assert.NotNull(Find("DescriptionPanel"));
        // The hint stays on every visit until a placement is made, which hides it at once.
        Player.Start("ARScene");
        Assert.NotNull(Find("DescriptionPanel"));
        // Only a press is needed here, without a release, for the hint to go.
        Player.Down(540, 600);
        Assert.Null(Find("DescriptionPanel"));
        Player.Start("ARScene");
        Assert.Null(Find("DescriptionPanel"));
    }
}
