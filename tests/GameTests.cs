/*
 * Drives the game through Scene.Load, Scene.Tap, touches set in Input.touches and Engine.Frame
 * calls, then checks the scripts' statics, the UI texts, the captured console log and the saved
 * info.dat. Before the first launch the constructor points the data folder at a new temporary
 * directory and sends Console output, which carries every Debug.Log line such as "Sound: play
 * Click", into a StringWriter; Dispose puts the console back and deletes the folder. Launch resets
 * the statics before each reload, so a second launch in one test sees only what the first one
 * saved. Touch helpers hold one finger and advance frames, and door helpers steer the player by
 * joystick until the door counter rises.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scripts keep their state in statics, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test launches the start's scene with its own data folder and plays it through taps, touches
/// and frames, as the start does.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// Kept so Dispose can restore the real writer; otherwise later output would keep going into
    /// this test's log.
    /// </summary>
    readonly TextWriter console = Console.Out;
    readonly StringWriter log = new StringWriter();
    /// <summary>
    /// A fresh folder per test keeps one test's info.dat from being loaded by another.
    /// </summary>
    readonly string folder = Directory.CreateTempSubdirectory().FullName;
    Scene scene;

    static UIScript UI => GameScript.MainGame.UIManager;
    static FloorsManagerScript Floors => GameScript.MainGame.FloorManager;
    static PlayerScript Player => GameScript.MainGame.Player;
    /// <summary>
    /// Floor N is child N - 1 of the floors object; these read through MainGame each time, so they
    /// follow the latest Launch.
    /// </summary>
    static Transform CurrentFloor => Floors.transform.GetChild(Floors.CurrentFloorNum - 1);

    public GameTests()
    {
        // Set before Launch so the scene's load and saves use this folder, where the tests read
        // info.dat.
        Application.persistentDataPath = folder;
        Console.SetOut(log);
        Launch();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// A new launch, with the scripts' statics as a new process has them.
    /// </summary>
    void Launch()
    {
        // Engine.Clear inside Scene.Load resets only the engine's lists, so without these the
        // previous launch's values would survive and hide what the load reads from the file.
        SaveLoadScript.Terms = false;
        SaveLoadScript.SoundOption = true;
        SaveLoadScript.MusicOption = true;
        GameScript.GameStarted = false;
        scene = Scene.Load();
    }

    void Play()
    {
        // The terms prompt is the top layer, so play is only on screen once accept has hidden it.
        Assert.True(scene.Tap("accept"));
        Assert.True(scene.Tap("play"));
    }

    static void Finger(float x, float y, int frames = 1)
    {
        // The touch is left set after the frames, so the finger stays down until something clears
        // Input.touches.
        Input.touches = new[] { new Touch { position = new Vector2(x, y) } };

        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// Holds the stick fully toward the target until done, then lifts the finger.
    /// </summary>
    static void WalkTo(Vector3 target, Func<bool> done)
    {
        // Each later touch sits 100 units from (500, 500) toward the target.
        Finger(500, 500);

        // The 1000-frame cap ends a walk that never gets done; callers assert afterwards. done is
        // checked before every step.
        for (int frame = 0; frame < 1000 && !done(); frame++)
        {
            // normalized gives zero within 1e-5 of the target, so the finger then rests on (500,
            // 500); a target 3 right and 4 up gives an offset of (60, 80).
            Vector3 way = (target - Player.transform.position).normalized * 100;
            Finger(500 + way.x, 500 + way.y);
        }

        // Lifting the finger with one more frame leaves the stick released for the next step.
        Input.touches = new Touch[0];
        Engine.Frame();
    }

    static Transform Door(string way)
    {
        // A door's first child is the inner zone tagged with its way. Single throws when the floor
        // has no such door: floor 10 gets Math.Min(6, 11 - 10) = 1 door, only "GoDown".
        return CurrentFloor.GetComponent<FloorScript>().Doors.Single(door => door.GetChild(0).gameObject.tag == way);
    }

    static void TakeDoor(string way)
    {
        int floor = Floors.CurrentFloorNum;
        int doors = GameScript.DoorsEntered;
        // Ends on the counter rising rather than on a position.
        WalkTo(Door(way).position, () => GameScript.DoorsEntered > doors);
        Assert.True(GameScript.DoorsEntered > doors, "no door taken from floor " + floor);
    }

    [Fact]
    public void FirstLaunchAsksForTheTermsAndKeepsThemOnceAccepted()
    {
        Assert.True(UI.TermsPrompt.activeSelf);
        // Play lies under the terms prompt, so the tap fails and no run starts.
        Assert.False(scene.Tap("play"));
        Assert.False(UI.FloorNumText.gameObject.activeInHierarchy);
        Assert.DoesNotContain("DefaultMusic", log.ToString());

        Assert.True(scene.Tap("accept"));

        Assert.False(UI.TermsPrompt.activeSelf);
        Assert.Contains("Sound: play DefaultMusic", log.ToString());
        // The first saved flag holds the terms, as the load test's [true,false] shows.
        Assert.Contains("\"GeneralBoolData\":[true,", File.ReadAllText(Path.Combine(folder, "info.dat")));
    }

    [Fact]
    public void StartingARunShufflesTheDoorsAndShowsTheTopFloor()
    {
        Play();
        // Tap runs no frame; this one lets the run's time start counting.
        Engine.Frame();

        Assert.Equal("FLOOR 10", UI.FloorNumText.text);
        Assert.Equal("0", UI.DoorsEnteredText.text);
        Assert.True(GameScript.GameTime > 0);
        Assert.True(Player.gameObject.activeSelf);
        Vector3[] markers = Floors.DoorMarkers.Cast<Transform>().Select(marker => marker.position).ToArray();

        foreach (Transform floor in Floors.transform)
        {
            // Checks that only the current floor is active and that each floor's doors sit on
            // distinct markers.
            Assert.Equal(floor == CurrentFloor, floor.gameObject.activeSelf);
            Vector3[] doors = floor.GetComponent<FloorScript>().Doors.Select(door => door.position).ToArray();
            Assert.Equal(doors.Length, doors.Distinct().Count());
            Assert.All(doors, door => Assert.Contains(door, markers));
        }
    }

    [Fact]
    public void TheJoystickWalksThePlayerPastItsDeadZone()
    {
        Play();
        Finger(500, 500);
        // Ten frames held 100 units right of the first touch put the player at x 0.5.
        Finger(600, 500, 10);

        Assert.Equal(0.5f, Player.transform.position.x, 3);
        Assert.Equal("Player_MoveSide", Player.PlayerAnim.state);
        Assert.Equal(0, Player.transform.rotation.eulerAngles.y);
        Finger(400, 500);
        Assert.Equal(180, Player.transform.rotation.eulerAngles.y);
        Assert.False(Player.EyeL.activeSelf);

        Vector3 before = Player.transform.position;
        // An offset of 5 does not move the player: position unchanged and the idle state.
        Finger(505, 500, 5);

        Assert.Equal(before, Player.transform.position);
        Assert.Equal("Player_Idle", Player.PlayerAnim.state);
    }

    [Fact]
    public void ADoorZoneLetsThePlayerThroughTheWallsUntilLeft()
    {
        Play();
        // Child 0 is the top wall at y 5.25; passable means the player and that wall ignore each
        // other.
        BoxCollider2D wall = GameScript.MainGame.Walls.GetChild(0).GetComponent<BoxCollider2D>();
        Func<bool> passable = () => Physics2D.GetIgnoreCollision(Player.PlayerCollider, wall);

        // Stops as soon as the pair is ignored; the floor check below shows the inner zone was
        // never reached.
        WalkTo(Door("GoDown").position, passable);
        Assert.True(passable());

        // Walking back to the middle ends the ignoring.
        WalkTo(Vector3.zero, () => !passable());
        Assert.False(passable());
        Assert.Equal(10, Floors.CurrentFloorNum);
    }

    [Fact]
    public void TheDoorThatLeadsDownTakesThePlayerDownAFloor()
    {
        Play();
        TakeDoor("GoDown");

        Assert.Equal("FLOOR 9", UI.FloorNumText.text);
        Assert.Equal("1", UI.DoorsEnteredText.text);
        Assert.Contains("Sound: play once GoDown", log.ToString());
        Assert.Equal(Player.StartingPosition, Player.transform.position);
        // Sibling index + 1 is the floor number; floor 9 must be the only active one.
        Assert.Equal(new[] { 9 }, Floors.transform.Cast<Transform>().Where(f => f.gameObject.activeSelf).Select(f => f.GetSiblingIndex() + 1));
        // The cheat marker sits on the current floor's first door, the one leading down.
        Assert.Equal(CurrentFloor.GetComponent<FloorScript>().Doors[0].position, Floors.CheatMarker.position);
    }

    [Fact]
    public void ADoorThatLeadsUpTakesThePlayerUp()
    {
        Play();
        TakeDoor("GoDown");
        // Floor 9 has 11 - 9 = 2 doors, "GoDown" and "GoUp1".
        TakeDoor("GoUp1");

        Assert.Equal("FLOOR 10", UI.FloorNumText.text);
        Assert.Equal("2", UI.DoorsEnteredText.text);
        Assert.Contains("Sound: play once GoUp", log.ToString());
        Assert.True(CurrentFloor.gameObject.activeSelf);
    }

    [Fact]
    public void LeavingFloorOneEndsTheRunWithResultsAndRecords()
    {
        Play();

        // Ten down doors: from floor 10 through floor 1 and out.
        for (int floor = 10; floor >= 1; floor--)
        {
            TakeDoor("GoDown");
        }

        Assert.False(GameScript.GameStarted);
        Assert.False(Player.gameObject.activeSelf);
        Assert.True(UI.FinalTime.gameObject.activeInHierarchy);
        Assert.Equal("10", UI.FinalDoorsEntered.text);
        // TimeToHMS gives the expected format of the final time.
        Assert.Equal(UI.TimeToHMS(GameScript.GameTime), UI.FinalTime.text);
        Assert.Equal(UI.FinalTime.text, UI.LowestTime_Time.text);
        Assert.Equal("10", UI.LowestDoorsEntered_DoorsEntered.text);
        // The first finished run sets every record.
        Assert.True(UI.NewRecord.activeSelf && UI.NewLowestTime.activeSelf && UI.NewLowestDoorsEntered.activeSelf);
        Assert.Contains("Sound: play CompletedMusic", log.ToString());
        Assert.Contains("\"LowestDoorsEntered\":{\"DoorsEntered\":10,", File.ReadAllText(Path.Combine(folder, "info.dat")));
    }

    [Fact]
    public void PlayingAgainStartsANewRunFromTheResults()
    {
        Play();
        TakeDoor("GoDown");
        Finger(500, 500);
        Finger(600, 500, 10);
        // Ends the run directly while the finger is still held.
        UI.GameOver();
        // A quick tap, while the music still fades to the completed track.
        Finger(500, 500, 10);
        // The results screen's play button starts the next run.
        Assert.True(scene.Tap("play"));

        Assert.False(UI.FinalTime.gameObject.activeInHierarchy);
        Assert.Equal("FLOOR 10", UI.FloorNumText.text);
        Assert.Equal("0", UI.DoorsEnteredText.text);
        Assert.Equal(0, GameScript.GameTime);
        Assert.Equal(Player.StartingPosition, Player.transform.position);
        Assert.True(Player.EyeL.activeSelf && Player.gameObject.activeSelf);
        // 120 frames are two seconds at the fixed 1/60 step, time for the default track to come
        // back to full volume.
        Finger(500, 500, 120);
        Assert.True(UI.Music.DefaultMusic.isPlaying && UI.Music.DefaultMusic.volume >= 1);
        Assert.False(UI.Music.CompletedMusic.isPlaying);
    }

    [Fact]
    public void TheOptionsToggleSoundAndMusicAndShowTheCredits()
    {
        scene.Tap("accept");
        Assert.True(scene.Tap("options"));
        // The options panel lies above the menu layer, hiding play.
        Assert.False(scene.Tap("play"));
        Assert.False(scene.Options.SoundNotIcon.activeSelf || scene.Options.MusicNotIcon.activeSelf);

        scene.Tap("sound");
        scene.Tap("music");

        Assert.False(SaveLoadScript.SoundOption || SaveLoadScript.MusicOption);
        Assert.True(scene.Options.SoundNotIcon.activeSelf && scene.Options.MusicNotIcon.activeSelf);
        Assert.False(UI.Music.DefaultMusic.isPlaying);
        scene.Tap("music");
        Assert.True(UI.Music.DefaultMusic.isPlaying);

        Assert.True(scene.Tap("credits"));
        // The credits page lies above the options panel, hiding its buttons.
        Assert.False(scene.Tap("sound"));
        Assert.True(scene.Tap("store"));
        Assert.Contains("Link opened: ", log.ToString());
        Assert.True(scene.Tap("close-credits") && scene.Tap("close-options") && scene.Tap("play"));
    }

    [Fact]
    public void ATapClicksOnlyWhileSoundIsOn()
    {
        scene.Tap("accept");
        Assert.Contains("Sound: play Click", log.ToString());
        scene.Tap("options");
        scene.Tap("sound");
        // Cleared so only the close tap's output is checked.
        log.GetStringBuilder().Clear();

        scene.Tap("close-options");

        Assert.DoesNotContain("Click", log.ToString());
    }

    [Fact]
    public void ANewLaunchKeepsTheSettingsAndRecords()
    {
        Play();
        TakeDoor("GoDown");
        UI.GameOver();
        string time = UI.LowestTime_Time.text;
        // After the last save of the run, so only the toggle's own save keeps it.
        scene.Tap("options");
        scene.Tap("sound");

        // A relaunch reads the settings and records back from info.dat.
        Launch();

        Assert.False(UI.TermsPrompt.activeSelf);
        Assert.True(scene.Options.SoundNotIcon.activeSelf);
        Assert.False(scene.Options.MusicNotIcon.activeSelf);
        Assert.Equal(time, UI.LowestTime_Time.text);
        Assert.Equal("1", UI.LowestDoorsEntered_DoorsEntered.text);
    }

    [Fact]
    public void TimeToHMSDropsFractionsAndPadsBelowTheLeadingUnit()
    {
        // Fractions are dropped: 7.9 gives "7"; 125 is 2 min 5 s, "2:05"; 3725.9 is 1 h 2 min 5 s,
        // "1:02:05".
        Assert.Equal("7", UI.TimeToHMS(7.9f));
        Assert.Equal("2:05", UI.TimeToHMS(125));
        Assert.Equal("10:00", UI.TimeToHMS(600));
        Assert.Equal("1:02:05", UI.TimeToHMS(3725.9f));
    }

    [Fact]
    public void ARecordFallsOnlyToAStrictlyBetterRunAndEachRecordStandsApart()
    {
        Play();
        Finish(100, 20);
        Assert.True(UI.NewLowestTime.activeSelf && UI.NewLowestDoorsEntered.activeSelf);

        // An equal run is no record: no flag shows.
        Finish(100, 20);
        Assert.False(UI.NewRecord.activeSelf || UI.NewLowestTime.activeSelf || UI.NewLowestDoorsEntered.activeSelf);

        // Faster but with more doors: only the lowest time falls, keeping its own door count
        // beside it.
        Finish(90, 25);
        Assert.True(UI.NewRecord.activeSelf && UI.NewLowestTime.activeSelf);
        Assert.False(UI.NewLowestDoorsEntered.activeSelf);
        Assert.Equal((90f, 25), (SaveLoadScript.LowestTime.Time, SaveLoadScript.LowestTime.DoorsEntered));
        Assert.Equal((100f, 20), (SaveLoadScript.LowestDoorsEntered.Time, SaveLoadScript.LowestDoorsEntered.DoorsEntered));

        // Fewer doors but slower: the time record stays at 90.
        Finish(95, 15);
        Assert.Equal(90f, SaveLoadScript.LowestTime.Time);
        Assert.Equal((95f, 15), (SaveLoadScript.LowestDoorsEntered.Time, SaveLoadScript.LowestDoorsEntered.DoorsEntered));
    }

    void Finish(float time, int doors)
    {
        // Tap's result is not checked, so the first call, made while Play's run is on, passes
        // whichever way it goes.
        scene.Tap("play");
        // Overwrites the run's totals just before GameOver reads them.
        GameScript.GameTime = time;
        GameScript.DoorsEntered = doors;
        UI.GameOver();
    }

    [Fact]
    public void LoadKeepsTheDefaultsThatTheSaveDoesNotHold()
    {
        // A cut-off file leaves the defaults, so the terms prompt shows again.
        File.WriteAllText(Path.Combine(folder, "info.dat"), "{\"GeneralBoolData\":[tr");
        Launch();
        Assert.True(UI.TermsPrompt.activeSelf);

        File.WriteAllText(Path.Combine(folder, "info.dat"), "{\"GeneralBoolData\":[true,false],\"LowestDoorsEntered\":{\"DoorsEntered\":3,\"Time\":9},\"LowestTime\":{\"DoorsEntered\":4,\"Time\":8}}");
        Launch();
        Assert.True(SaveLoadScript.Terms);
        Assert.False(SaveLoadScript.SoundOption);
        Assert.True(SaveLoadScript.MusicOption);
        Assert.Equal(3, SaveLoadScript.LowestDoorsEntered.DoorsEntered);
    }

    [Fact]
    public void TheStickStaysWithinTheJoystickAndItsThresholdStopsAtOne()
    {
        Play();
        Finger(500, 500);
        // 150 units down from the first touch: the stick is held at 100 and the threshold reads 1.
        Finger(500, 350);

        Assert.Equal(new Vector3(0, -100, 0), GameScript.MainGame.JoyStickInput.Stick.transform.localPosition);
        Assert.Equal(1, GameScript.MainGame.JoyStickInput.JoyStickThreshHold());
    }

    [Fact]
    public void AJumpPastFloorTenLeavesThePlayerOnTheCurrentFloor()
    {
        Play();
        // Two floors down reaches floor 8; up 3 from there would be 11, past the top.
        Floors.GoDown();
        Floors.GoDown();

        Floors.GoUp(3);

        // The floor stays 8 while the door count still rises to 3.
        Assert.Equal("FLOOR 8", UI.FloorNumText.text);
        Assert.Equal("3", UI.DoorsEnteredText.text);
        Assert.True(CurrentFloor.gameObject.activeSelf);
        Floors.GoUp(2);
        Assert.Equal("FLOOR 10", UI.FloorNumText.text);
    }
}
