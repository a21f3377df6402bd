/*
 * Tests drive the whole game through text commands given to Play.Run, and each test starts from a
 * fresh game. Before Play.Start, the constructor sends Host output to a StringWriter and saved
 * preferences to a new temporary file. Helpers aim at named scene objects and press Fire1, and
 * they chain those hits into the steps of repairing a piece: hammering, seating bolts and
 * polishing. Results are read from components found by object name, or by counting text such as
 * "sound: name" in the captured output. Host's fields are static and shared by every test, so the
 * assembly attribute below keeps the tests from running in parallel.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test for each thing the game does, through the example's scenes, play script and the
/// stand-in's frame loop.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// Every line the game writes during one test builds up here, from Play.Start on; Show and
    /// Count both read it.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit makes a new instance for each test, so this runs once per test. The new Guid gives
    /// each test its own prefs file, so a best score saved in one test never reaches another.
    /// </summary>
    public GameTests()
    {
        Host.output = output;
        Host.prefsPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        Play.Start();
    }

    /// <summary>
    /// File.Delete does not throw when the file was never written, so tests that save nothing still
    /// clean up.
    /// </summary>
    public void Dispose() => File.Delete(Host.prefsPath);

    void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Play.Run(line);
        }
    }

    /// <summary>
    /// Only the text written by this one "show" command is returned: if the output already held 120
    /// characters, Substring(120) keeps what came after them.
    /// </summary>
    string Show(string name)
    {
        int start = output.GetStringBuilder().Length;
        Run("show " + name);
        return output.ToString().Substring(start);
    }

    /// <summary>
    /// This counts matches in the whole output since the test began, not just in new lines.
    /// Regex.Escape makes characters such as "(" or "." in the text match literally.
    /// </summary>
    int Count(string line) => Regex.Matches(output.ToString(), Regex.Escape(line)).Count;

    /// <summary>
    /// These are looked up again on every use, so Game and Armour follow whatever scene and piece
    /// are current at that moment.
    /// </summary>
    static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    static GameManager Game => Find<GameManager>("Player");
    static GenerateBrokenArmour Armour => Find<GenerateBrokenArmour>("BrokenArmourCollider");

    /// <summary>
    /// All the presses go to the object aimed at, and the 0.1-second wait lets frames run after the
    /// last press before the next step.
    /// </summary>
    void Hit(string name, int times)
    {
        Run("aim " + name);
        for (int i = 0; i < times; i++)
        {
            Run("press Fire1");
        }
        Run("wait 0.1");
    }

    /// <summary>
    /// HammeringTakesOutTheDentsThenShowsTheBoltPlaces shows that ten hits take the piece from 100
    /// bashes to 0.
    /// </summary>
    void HammerOutDents()
    {
        Hit("hammerItem", 1);
        Hit("BrokenArmourCollider", 10);
    }

    /// <summary>
    /// The bolt count is read first because seating bolts lowers currentBoltsRemaining. Every place
    /// gets a bolt, then every place gets four hammer hits; the fourth hit is the one that counts.
    /// With 3 bolts this is 1 + 3 + 1 + 12 = 17 presses.
    /// </summary>
    void SeatBolts()
    {
        int bolts = Game.currentBoltsRemaining;
        Hit("boltItem", 1);
        for (int i = 1; i <= bolts; i++)
        {
            Hit("BoltPlace" + i, 1);
        }
        Hit("hammerItem", 1);
        for (int i = 1; i <= bolts; i++)
        {
            Hit("BoltPlace" + i, 4);
        }
    }

    /// <summary>
    /// Fire1 is held for 2.2 seconds while aimed at the armour, and the wait of the same length
    /// lets that hold run out.
    /// </summary>
    void Polish()
    {
        Hit("clothItem", 1);
        Run("aim BrokenArmourCollider", "hold Fire1 2.2", "wait 2.2");
    }

    [Fact]
    public void MenuShowsTheSavedBestScore()
    {
        // With an empty prefs file the menu shows 0. A second Play.Start rebuilds the menu, so it
        // reads the 7 saved just before.
        Run("wait 0.1");
        Assert.Equal("0", Find<Text>("highScore").text);
        PlayerPrefs.SetInt("HighScore", 7);
        Play.Start();
        Run("wait 0.1");
        Assert.Equal("7", Find<Text>("highScore").text);
    }

    [Fact]
    public void StartButtonOpensTheGame()
    {
        Run("click Start");
        Assert.Equal(1, Count("scene: 1"));
        Assert.NotNull(GameObject.Find("Player"));
    }

    [Fact]
    public void EscapeReturnsFromTheGameAndQuitsFromTheMenu()
    {
        // The first Escape, pressed in the game, goes back to the menu without quitting; the
        // second, pressed from the menu, quits.
        Run("click Start", "wait 0.5", "press Escape");
        Assert.NotNull(GameObject.Find("Menu"));
        Assert.False(Host.quit);
        Run("press Escape");
        Assert.True(Host.quit);
    }

    [Fact]
    public void RoundStartFadesInAndStartsTheTimer()
    {
        PlayerPrefs.SetInt("HighScore", 3);
        // Timeline: at 0.5 s the screen is fully black with no timer label. By 2.1 s the screen is
        // about half faded and the timer reads 60. By 3.3 s the screen is clear and the timer has
        // dropped to 59. The best score saved before the game shows in the game as well.
        Run("click Start", "wait 0.5");
        var blackScreen = Find<CanvasGroup>("blackScreen");
        Assert.Equal(1, blackScreen.alpha);
        Assert.Equal("", Find<Text>("timerText").text);
        Assert.Equal("3", Find<Text>("highScore").text);
        Run("wait 1.6");
        Assert.InRange(blackScreen.alpha, 0.4f, 0.6f);
        Assert.Equal("Timer", Find<Text>("timerText").text);
        Assert.Equal("60", Find<Text>("timer").text);
        Run("wait 1.2");
        Assert.Equal(0, blackScreen.alpha);
        Assert.Equal("59", Find<Text>("timer").text);
    }

    [Fact]
    public void FirstPieceSitsUnderTheHolderWithItsBoltsCounted()
    {
        Run("click Start", "wait 0.5");
        GameObject piece = Game.currentArmour;
        Assert.Equal(Game.brokenArmourPrefabs[Game.currentChoice].name + "(Clone)", piece.name);
        Assert.Same(Game.brokenArmourHolder, piece.transform.parent);
        // A local x of 270 degrees is the positive Euler form of -90.
        Assert.Equal(270f, piece.transform.localEulerAngles.x, 0.01f);
        Assert.Same(piece.transform.GetChild(0), Armour.boltListTr);
        // The piece's first child holds its bolt places, and their number is the starting bolts
        // remaining.
        Assert.Equal(Armour.boltListTr.childCount, Game.currentBoltsRemaining);
    }

    [Fact]
    public void PickingAToolShowsItsCursorWhichFollowsTheArmour()
    {
        Run("click Start", "wait 0.5");
        var player = Find<Player>("Player");
        Hit("hammerItem", 1);
        Assert.True(player.hasPickedHammer && player.hammerCursor.activeSelf && player.boltItem.activeSelf && player.clothItem.activeSelf);
        Assert.False(player.hammerItem.activeSelf);
        Assert.Equal(1, Count("sound: pickup_src"));
        // Aiming away from the armour, at the cloth item, puts the cursor back at its default
        // depth.
        Run("aim BrokenArmourCollider", "wait 1");
        // The armour's face is at z 0.9; the cursor floats 0.05 off it.
        Assert.Equal(0.85f, player.cursorTransform.position.z, 0.01f);
        Run("aim clothItem", "wait 1");
        Assert.Equal(player.defaultCursorPosition.position.z, player.cursorTransform.position.z, 0.01f);
        // Each tool picked hides its own item and brings back the others, and the previous tool's
        // cursor goes.
        Hit("boltItem", 1);
        Assert.True(player.hasPickedBolt && player.boltCursor.activeSelf && player.hammerItem.activeSelf);
        Assert.False(player.hasPickedHammer || player.hammerCursor.activeSelf || player.boltItem.activeSelf);
        Hit("clothItem", 1);
        Assert.True(player.hasPickedCloth && player.clothCursorCloth.activeSelf && player.boltItem.activeSelf);
        Assert.False(player.clothCursor.activeSelf || player.boltCursor.activeSelf || player.clothItem.activeSelf);
    }

    [Fact]
    public void HammeringTakesOutTheDentsThenShowsTheBoltPlaces()
    {
        Run("click Start", "wait 0.5");
        Hit("hammerItem", 1);
        // The bash count still reads 100 right after the press and 90 after 0.05 s, so one hit
        // takes off 10 a short time after Fire1.
        Run("aim BrokenArmourCollider", "press Fire1");
        Assert.Equal(100, Armour.bashes);
        Run("wait 0.05");
        Assert.Equal(90, Armour.bashes);
        // Nine hits in all leave the piece broken with its bolt places hidden; the tenth brings
        // bashes to 0.
        Hit("BrokenArmourCollider", 8);
        Assert.False(Game.currentArmourUnbroken || Armour.boltListTr.gameObject.activeSelf);
        Hit("BrokenArmourCollider", 1);
        Assert.Equal(0, Armour.bashes);
        Assert.True(Game.currentArmourUnbroken && Armour.boltListTr.gameObject.activeSelf);
        Assert.Equal(Armour.boltListTr.childCount, Game.currentBoltsRemaining);
        Assert.Equal(10, Count("sound: hammer_src"));
    }

    [Fact]
    public void BoltsArePouredIntoEmptyPlacesOnly()
    {
        Run("click Start", "wait 0.5");
        HammerOutDents();
        Hit("boltItem", 1);
        // A second hit on a filled place pours no second bolt: there is still one child, and the
        // bolt sound plays once.
        Hit("BoltPlace1", 2);
        Transform place = GameObject.Find("BoltPlace1").transform;
        Assert.Equal(1, place.childCount);
        Assert.False(place.GetComponent<Renderer>().enabled);
        Assert.Equal(1, Count("sound: bolt_src"));
    }

    [Fact]
    public void ABoltSinksThreeTimesAndCountsOnceOnTheFourthHit()
    {
        Run("click Start", "wait 0.5");
        HammerOutDents();
        int bolts = Game.currentBoltsRemaining;
        Hit("boltItem", 1);
        Hit("BoltPlace1", 1);
        Hit("hammerItem", 1);
        Transform place = GameObject.Find("BoltPlace1").transform;
        // Three hammer hits only sink the bolt, to local y -0.18. The fourth counts it and removes
        // the place's collider. That is why the two extra hits afterwards count nothing.
        Hit("BoltPlace1", 3);
        Assert.Equal(-0.18f, place.GetChild(0).localPosition.y, 0.001f);
        Assert.Equal(bolts, Game.currentBoltsRemaining);
        Hit("BoltPlace1", 1);
        Assert.Equal(bolts - 1, Game.currentBoltsRemaining);
        Assert.Null(place.GetComponent<Collider>());
        Assert.Equal(1, Count("sound: boltIsIn_src"));
        Assert.Equal(1.3f, Game.boltIsIn_src.pitch);
        Hit("BoltPlace1", 2);
        Assert.Equal(bolts - 1, Game.currentBoltsRemaining);
    }

    [Fact]
    public void PolishingDoesNothingWhileDentsRemain()
    {
        Run("click Start", "wait 0.5");
        Polish();
        Assert.False(Game.currentArmourPolished);
        // The trailing space in the expected text stops a longer value such as 0.3234 from
        // matching.
        Assert.Contains("materialShine=0.323 ", Show("BrokenArmourCollider"));
    }

    [Fact]
    public void PolishingShinesThePieceAndItsEffectsStopOffTheArmourOrOnRelease()
    {
        Run("click Start", "wait 0.5");
        HammerOutDents();
        Hit("clothItem", 1);
        var brush = Find<ParticleSystem>("brushParticles");
        var sound = Find<AudioSource>("cloth_src");
        // Aiming off the armour stops the brush at once. Aiming back while the same hold goes on
        // does not restart it, and once the hold ends the cloth sound is silent. A later 1-second
        // hold then finishes the polish begun by the 1.5-second one.
        Run("aim BrokenArmourCollider", "hold Fire1 1.5", "wait 0.5");
        Assert.True(brush.emission.enabled);
        Assert.Equal(1, sound.volume);
        Run("aim boltItem", "wait 0.1");
        Assert.False(brush.emission.enabled);
        Run("aim BrokenArmourCollider", "wait 1");
        Assert.False(brush.emission.enabled);
        Assert.Equal(0, sound.volume);
        Assert.False(Game.currentArmourPolished);
        Run("hold Fire1 1", "wait 1");
        Assert.True(Game.currentArmourPolished);
    }

    [Fact]
    public void FinishingAPieceCountsOnceAndBringsADifferentUnturnedPiece()
    {
        // The holder is turned first, so the final check shows it set back to y 0 for the new
        // piece.
        Run("click Start", "wait 0.5", "axis Horizontal 1 0.2", "wait 0.2");
        GameObject old = Game.currentArmour;
        int oldChoice = Game.currentChoice;
        var shimmer = Find<ParticleSystem>("shimmerParticles");
        HammerOutDents();
        SeatBolts();
        Assert.False(shimmer.emission.enabled);
        float time = Game.GameTimeRemaining;
        Polish();
        Assert.Equal(1, Game.armoursFixed);
        Assert.Equal(1, Count("win, make new armour"));
        // The range allows for the clock running while the polish is held: the finish adds between
        // 9.5 and 10 seconds.
        Assert.InRange(Game.GameTimeRemaining, time + 9.5f, time + 10);
        Assert.True(shimmer.emission.enabled);
        Assert.Contains("playing=\"armourholder_win\"", Show("armourHolder"));
        Run("wait 2.7");
        Assert.Equal(1, Count("sound: throwawayarmour_src"));
        Assert.Equal(1, Count("sound: newarmour_src"));
        // The thrown copy's name takes the choice index plus one, so choice 0 gives
        // ThrownArmour1(Clone).
        Assert.NotNull(GameObject.Find("ThrownArmour" + (oldChoice + 1) + "(Clone)"));
        Assert.NotEqual(oldChoice, Game.currentChoice);
        Assert.Equal(2, Game.brokenArmourHolder.childCount);
        Assert.Same(Game.currentArmour.transform, Game.brokenArmourHolder.GetChild(1));
        Assert.False(Game.currentArmourUnbroken || Game.currentArmourPolished || Game.canProgress || shimmer.emission.enabled);
        Assert.Equal(100, Armour.bashes);
        Assert.Equal(0f, Game.brokenArmourHolder.localEulerAngles.y, 0.01f);
    }

    [Theory]
    [InlineData(1, 2)]
    [InlineData(5, 5)]
    public void RoundEndShowsTheScoreSavesOnlyABetterBestStopsToolsAndRestartsOnR(int savedBest, int newBest)
    {
        PlayerPrefs.SetInt("HighScore", savedBest);
        Run("click Start", "wait 2.5");
        Game.armoursFixed = 2;
        Game.GameTimeRemaining = 0.5f;
        Run("wait 1");
        Assert.Equal("2", Find<Text>("score").text);
        Assert.Equal(1, Find<CanvasGroup>("scoreScreen").alpha);
        Assert.Equal(newBest, PlayerPrefs.GetInt("HighScore"));
        Assert.Equal(newBest.ToString(), Find<Text>("highScore").text);
        // After the round ends, picking the hammer has no effect. R loads scene 1 a second time.
        Hit("hammerItem", 1);
        Assert.False(Find<Player>("Player").hasPickedHammer);
        Run("press R");
        Assert.Equal(2, Count("scene: 1"));
    }

    [Fact]
    public void PClearsTheSavedBest()
    {
        PlayerPrefs.SetInt("HighScore", 4);
        Run("click Start", "press P");
        // GetInt falls back to its default of 0 once the prefs file has been deleted.
        Assert.Equal(0, PlayerPrefs.GetInt("HighScore"));
    }

    [Fact]
    public void MouseLooksAroundWithinLimitsAndFire2FreezesIt()
    {
        Run("click Start", "wait 0.5");
        Transform camera = GameObject.Find("Camera").transform;
        // One second at full Mouse X gives a yaw of 25. A local x of 280 is the Euler form of -80.
        // While Fire2 is held, a full reverse axis leaves the yaw at 25.
        Run("axis Mouse X 1 1", "wait 1");
        Assert.Equal(25f, camera.localEulerAngles.y, 0.1f);
        Run("axis Mouse Y 1 1", "wait 1");
        Assert.Equal(280f, camera.localEulerAngles.x, 0.1f);
        Run("hold Fire2 1", "axis Mouse X -1 1", "wait 1");
        Assert.Equal(25f, camera.localEulerAngles.y, 0.1f);
    }

    [Fact]
    public void HoldingJumpShowsTheInventory()
    {
        // After 0.2 s of the 0.5-second hold the camera plays the inventory clip; 0.5 s later it
        // is back to idle.
        Run("click Start", "hold Jump 0.5", "wait 0.2");
        Assert.Contains("playing=\"camera_inventory\"", Show("Camera"));
        Run("wait 0.5");
        Assert.Contains("playing=\"camera_idle\"", Show("Camera"));
    }

    [Fact]
    public void TheAxesTurnThePieceAndSetRotationsToZeroUndoesIt()
    {
        // Half a second at full Horizontal and Vertical turns the holder to x 45 and y 315, that
        // is, -45 around y.
        Run("click Start", "axis Horizontal 1 0.5", "axis Vertical 1 0.5", "wait 0.5");
        Transform holder = Game.brokenArmourHolder;
        Assert.Equal(45f, holder.localEulerAngles.x, 0.5f);
        Assert.Equal(315f, holder.localEulerAngles.y, 0.5f);
        Game.objectRotator.SetRotationsToZero();
        // Comparing the ToString forms checks for an exact zero vector without a tolerance.
        Assert.Equal(new Vector3(0, 0, 0).ToString(), holder.localEulerAngles.ToString());
    }

    [Fact]
    public void ANewPieceIsDirtyAndTheClothScrubsABlobAway()
    {
        Run("click Start", "wait 0.5");
        Transform dirt = Game.currentArmour.transform.GetChild(1);
        int blobs = dirt.childCount;
        Assert.True(blobs > 0);
        // The blob aimed at is the parent of an object named Dirt.
        Transform blob = GameObject.Find("Dirt").transform.parent;
        Hit("clothItem", 1);
        // Blobs can overlap and share the scrubbing, so the cloth stays long enough for the one aimed at.
        Run("aim Dirt", "hold Fire1 1", "wait 1");
        // A scrubbed blob is taken off the piece, leaving it with no parent. Each blob removed
        // plays one ding, so the number of dings equals the number of blobs lost.
        Assert.Null(blob.parent);
        Assert.True(dirt.childCount < blobs);
        Assert.Equal(blobs - dirt.childCount, Count("sound: CleanDingAudio"));
    }
}
