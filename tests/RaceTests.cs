/*
 * Tests the racing levels through the Play and Host helpers. They cover the countdown, device- and
 * prefs-driven HUD layouts, the pause and finish menus, camera switching with saved choice and
 * tilt roll, and checkpoints that add time and stream scenery in. They also cover the chasing car,
 * time items, and level results that save scores and progress before loading the next level.
 * Remaining-time values are checked against Host.FrameTime, because each trigger entry in these
 * checks also lets one frame of time run off.
 */
using UnityEngine;
using Xunit;

public class RaceTests
{
    static GameObject Car { get { return Play.Find("Car"); } }
    static CheckpointMng Checkpoints() { return Play.Get<CheckpointMng>("Checkpoints"); }
    /// <summary>
    /// The car controller decides when input is accepted and which touch buttons exist.
    /// </summary>
    static MobileCarController Controller() { return Play.Get<MobileCarController>("Car"); }
    /// <summary>
    /// A button's parent object is the HUD layout root it belongs to, such as GyroAA or ComCtrl.
    /// </summary>
    static string Layout(Component button) { return button.transform.parent.gameObject.name; }

    // Scenes.Start clears the prefs, so they are set after it and Level1 is reloaded with them.
    static void Level1(bool mobile, int gyro, int aa)
    {
        Play.Start("Level1", mobile);
        PlayerPrefs.SetInt("OutRun777.isGyro", gyro);
        PlayerPrefs.SetInt("OutRun777.isAA", aa);
        // The reload is what makes the new prefs take effect, because they are written after the
        // level has already started.
        Host.Load("Level1");
    }

    // ---- the jobs ----

    [Fact]
    public void CountdownStartsTheRace()
    {
        Play.Start("Level1");
        ChaseScript chase = Play.Get<ChaseScript>("Chaser");
        // At 1.1 s the music and siren have started, the chaser waits in Before mode and the bonus
        // display is still hidden.
        Play.Seconds(1.1f);
        Assert.True(Play.Logged("sound: music") && Play.Logged("sound: siren") && !Play.Shown("Bonus"));
        Assert.Equal(ChaseScript.Mode.Before, chase.mode);
        Play.Seconds(2);
        // Each count number shows with its own shot camera. That camera is destroyed when the next
        // number appears.
        Assert.True(Play.Shown("Status3") && Play.Shown("ShotCamera3") && Play.Logged("sound: count3"));
        Play.Seconds(1);
        Assert.True(Play.Shown("Status2") && !Play.Shown("Status3") && Play.Shown("ShotCamera2") && Play.Find("ShotCamera3") == null);
        Assert.True(Play.Logged("sound: count2") && chase.mode == ChaseScript.Mode.WaitForBegin);
        Play.Seconds(1);
        Assert.True(Play.Shown("Status1") && Play.Find("ShotCamera2") == null && Play.Logged("sound: count1"));
        // Until GO, the car ignores input, checkpoints are not running and the driving HUD is
        // hidden.
        Assert.False(Controller().acceptInput || Checkpoints().started || Play.Shown("ComCtrl"));
        Play.Seconds(1);
        Assert.True(Play.Shown("StatusGO") && Play.Find("ShotCamera1") == null && Play.Logged("sound: go"));
        Assert.Equal(ChaseScript.Mode.WaitForChase, chase.mode);
        // GO, about 5.1 s in, hands control over: input on, checkpoints started, chaser in
        // WaitForChase, and the HUD with a credit of 29 s shown.
        Assert.True(Controller().acceptInput && Checkpoints().started);
        Assert.True(Play.Shown("ComCtrl") && Play.Shown("Dashboard") && Play.Shown("Credit") && Play.Shown("Bonus"));
        Assert.Equal("29", Play.Get<GUIText>("Credit").text);
    }

    [Fact]
    public void HudLayoutFollowsTheDevice()
    {
        Play.Race();
        // On a computer only the ComCtrl layout is shown, and the shared pause button is parented
        // to it.
        Assert.True(Play.Shown("ComCtrl") && !Play.Shown("GyroAA") && !Play.Shown("IconMA"));
        Assert.Equal("ComCtrl", Layout(Play.Get<GUIMng>("GUI").pauseButtonInfo.texture));
        Play.Race(true);
        // A mobile race with default prefs uses the GyroAA layout for the brake and camera buttons
        // too.
        Assert.True(Play.Shown("GyroAA") && !Play.Shown("ComCtrl"));
        Assert.Equal("GyroAA", Layout(Controller().brakeButton.texture));
        Assert.Equal("GyroAA", Layout(Play.Get<GUIMng>("GUI").cameraButtonInfo.texture));
    }

    [Fact]
    public void PauseMenuPausesResumesAndQuits()
    {
        Play.Race();
        AudioSource music = Play.Get<AudioSource>("Music");
        Play.Tap("Pause");
        Assert.True(Play.Shown("PauseMenu") && Play.Shown("Resume") && !Play.Shown("ComCtrl") && !Play.Shown("Dashboard"));
        // Pausing stops time and mutes the music.
        Assert.True(Time.timeScale == 0 && music.mute);
        Play.Tap("Resume");
        Assert.True(!Play.Shown("PauseMenu") && Play.Shown("ComCtrl") && Play.Shown("Dashboard"));
        Assert.True(Time.timeScale == 1 && !music.mute);
        // Escape opens and closes the same menu; a third press reopens it so Quit can be tapped.
        Play.Key("Escape");
        Assert.True(Play.Shown("PauseMenu"));
        Play.Key("Escape");
        Assert.False(Play.Shown("PauseMenu"));
        Play.Key("Escape");
        Play.Tap("Quit");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void CameraButtonCyclesIsSavedAndRollsWithTilt()
    {
        Play.Race(true);
        Transform carCamera = Play.Find("CarCamera").transform;
        // A device tilted this way rolls the car camera by roughly 50 to 61 degrees after 2 s.
        Host.acceleration = new Vector3(0, -1, 0);
        Play.Seconds(2);
        Assert.InRange(carCamera.localEulerAngles.z, 50f, 61f);
        Play.Tap("Camera");
        Assert.True(Play.Shown("InteriorCamera") && !Play.Shown("CarCamera"));
        // The camera choice is saved as an index, and the interior camera is 1.
        Assert.Equal(1, PlayerPrefs.GetInt("OutRun777.camera"));
        Play.Seconds(2);
        // LerpAngle with t = 1 maps the angle into -180..180, so a roll of 359.5 reads as -0.5.
        // This checks the car camera has leveled out once it is no longer active.
        Assert.InRange(Mathf.Abs(Mathf.LerpAngle(0, carCamera.localEulerAngles.z, 1)), 0f, 1f);
        Host.Load("Level1");
        // After the reload and the countdown, the saved interior camera is still the active one.
        Play.Frames(400);
        Assert.True(Play.Shown("InteriorCamera") && !Play.Shown("CarCamera"));
    }

    [Fact]
    public void CheckpointsAddCreditStreamContentAndFinish()
    {
        Play.Race();
        CheckpointMng mng = Checkpoints();
        float before = mng.curTimeRemain;
        Play.Enter("Checkpoint1", "Car");
        // A checkpoint scores ten points per whole second left. For example, 29.6 s gives 290.
        Assert.Equal((int)before * 10, PlayerData.score);
        // Twenty seconds are added, less the frame that passes during the entry.
        Assert.InRange(mng.curTimeRemain, before + 19.9f, before + 20f);
        Assert.True(Play.Logged("sound: checkpoint") && Play.Shown("StatusCheckpoint"));
        Assert.True(Play.Shown("Content2Tree0") && !Play.Shown("BeginTree"));
        // The credit readout goes from 29 to 49 after the 20 s bonus.
        Assert.Equal("49", Play.Get<GUIText>("Credit").text);
        Play.Seconds(1.1f);
        Assert.False(Play.Shown("StatusCheckpoint"));
        Play.Enter("Checkpoint2", "Car");
        // five objects a frame: Content3's three trees, then two of Content0's
        Assert.True(Play.Shown("Content3Tree2") && !Play.Shown("Content0Tree1") && Play.Shown("Content0Tree2"));
        Play.Frames(1);
        Assert.False(Play.Shown("Content0Tree2"));
        float left = mng.curTimeRemain;
        // At the last checkpoint, the remaining time is saved as the level's credit and progress
        // is set to 1.
        Assert.True(left > 60); // Checkpoint2 added the last leg's 20 s
        Play.Enter("Checkpoint3", "Car");
        // Finishing hides the driving HUD and stops input.
        Assert.True(Play.Shown("StatusFinish") && !Play.Shown("ComCtrl") && !Play.Shown("Dashboard"));
        Assert.False(Controller().acceptInput);
        Assert.Equal(1, PlayerPrefs.GetInt("OutRun777.Progress"));
        Assert.Equal(left, PlayerPrefs.GetFloat("OutRun777.Level1.Credit"), 2);
    }

    [Fact]
    public void RunningOutOfTimeShowsGameOverThenTheFinishMenu()
    {
        Play.Race();
        // Waiting past the remaining time triggers game over and stops input.
        Play.Seconds(Checkpoints().curTimeRemain + 1);
        Assert.True(Play.Shown("StatusGameOver") && Play.Logged("sound: gameover") && !Play.Shown("FinishMenu"));
        Assert.False(Controller().acceptInput);
        // About a second later the finish menu replaces the game-over status and the HUD.
        Play.Seconds(1.1f);
        Assert.True(Play.Shown("FinishMenu") && Play.Shown("FinishQuit") && !Play.Shown("ComCtrl") && !Play.Shown("Credit"));
        Play.Tap("FinishQuit");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void LevelResultShowsTheScoreAndLoadsTheNextLevel()
    {
        Play.Race(true);
        Play.Enter("Checkpoint3", "Car");
        int score = PlayerData.score;
        Assert.True(score > 0 && Play.Logged("sound: win") && Play.Shown("ResultPanel"));
        // The result score is both shown and saved under the level's score key, and the current
        // level advances to 2.
        Assert.Equal("SCORE / " + score + "PTS", Play.Get<GUIText>("Score").text);
        Assert.Equal(score, PlayerPrefs.GetInt("OutRun777.level1score"));
        Assert.Equal(2, PlayerPrefs.GetInt("OutRun777.currentLevel"));
        Play.Seconds(5);
        Assert.True(Play.Shown("StageTexture"));
        // After 5 s the loading texture for the next level shows, and 2 s later that level loads.
        Assert.Equal("loading Level2", Play.Get<GUITexture>("StageTexture").texture.name);
        Play.Seconds(2);
        Assert.Equal("Level2", Application.loadedLevelName);
    }

    [Fact]
    public void ChaserChasesAndEndsTheRaceOnContact()
    {
        Play.Race();
        ChaseScript chase = Play.Get<ChaseScript>("Chaser");
        Transform wheel = Play.Find("ChaserWheelF").transform;
        Play.Seconds(2);
        // Two seconds into the race the chaser is in Chase mode.
        Assert.Equal(ChaseScript.Mode.Chase, chase.mode);
        Play.Frames(20);
        Assert.Equal(chase.maxSpeed, Play.Get<CarAnimator>("Chaser").speed);
        // Twenty frames later it runs at its maximum speed, has moved forward, and its front wheel
        // has turned.
        Assert.True(Play.Find("Chaser").transform.position.z > -140);
        Assert.True(wheel.localRotation * Vector3.forward != Vector3.forward);
        Play.Enter("Chaser", "Car");
        Assert.Equal(ChaseScript.Mode.Hit, chase.mode);
        // Contact with the car ends the race and launches the car forward at a z velocity above
        // 1000.
        Assert.True(Play.Shown("StatusGameOver") && Car.rigidbody.velocity.z > 1000);
    }

    [Fact]
    public void CarTakesKeysAfterGoAndPicksTimeItems()
    {
        // Desktop prefs with gyro on and auto-acceleration off, so the car moves only on key
        // input.
        Level1(false, 1, 0);
        Host.Hold("UpArrow");
        Host.Hold("LeftArrow");
        Play.Seconds(5);
        // At 5 s the countdown is still running, so held keys neither move nor turn the car.
        Assert.True(Car.rigidbody.velocity == Vector3.zero && Car.transform.forward == Vector3.forward);
        Play.Seconds(2);
        // Past GO, about 6.1 s, the same keys drive the car forward and turn it left (negative x).
        Assert.True(Car.rigidbody.velocity.magnitude > 5 && Car.transform.forward.x < 0);
        Host.Release("UpArrow");
        Host.Hold("DownArrow");
        Play.Seconds(1);
        Assert.Equal(0f, Car.rigidbody.velocity.magnitude);
        CheckpointMng mng = Checkpoints();
        float before = mng.curTimeRemain;
        Play.Enter("Car", "TimePlus");
        // A time-plus item adds 5 s, less the frame spent on the entry. It is destroyed and its
        // sound is logged.
        Assert.Equal(before + 5 - Host.FrameTime, mng.curTimeRemain, 3);
        Assert.True(Play.Logged("sound: timeplus") && Play.Find("TimePlus") == null);
        Play.Enter("Car", "TimeMinus");
        // A time-minus item takes 5 s away, so the total after both is the starting time less two
        // frames.
        Assert.Equal(before - 2 * Host.FrameTime, mng.curTimeRemain, 3);
    }

    [Fact]
    public void CarCameraWidensWithSpeed()
    {
        Play.Start("Level1");
        Play.Frames(1);
        Camera camera = Play.Get<Camera>("CarCamera");
        // The field of view grows from 76 at rest to 115 at top speed.
        Assert.Equal(76f, camera.fieldOfView, 2);
        Play.Seconds(13); // auto-acceleration reaches top speed 70 about 6 s after GO
        Assert.Equal(115f, camera.fieldOfView, 2);
    }

    [Fact]
    public void InteriorAndInvisibleCamerasHideTheCarParts()
    {
        Play.Race();
        Play.Tap("Camera");
        // The interior camera hides the interior mesh and dashboard.
        Assert.True(Play.Shown("InteriorCamera") && !Play.Shown("Interior") && !Play.Shown("Dashboard"));
        Play.Tap("Camera");
        // The invisible camera shows the interior and dashboard but hides the body and wheels.
        Assert.True(Play.Shown("InvisibleCamera") && Play.Shown("Interior") && Play.Shown("Dashboard"));
        Assert.False(Play.Shown("Body") || Play.Shown("WheelFL") || Play.Shown("WheelRR"));
        Play.Tap("Camera");
        // A third tap returns to the car camera with the body and wheels shown again.
        Assert.True(Play.Shown("CarCamera") && Play.Shown("Body") && Play.Shown("WheelRR"));
    }

    // a tie goes right
    [Theory, InlineData("LeftSparks", "LeftSparks", "RightSparks"), InlineData("Body", "RightSparks", "LeftSparks")]
    public void ContactSparksOnTheNearerSide(string at, string emits, string quiet)
    {
        Play.Start("Level1");
        // Sparks are emitted on the side nearer the contact point; a contact on the body is
        // treated as a tie.
        Host.Contact(Car, Play.Find(at));
        Assert.True(Play.Logged("emit: " + emits) && !Play.Logged("emit: " + quiet));
    }

    [Fact]
    public void ImageEffectsKeptOnlyOnADesktopAtQuality()
    {
        Play.Start("Level1");
        // With the default platform, both image effects on the car camera are turned off at load.
        Assert.False(Play.Get<ImageEffectBase>("CarCamera").enabled || Play.Get<PostEffectsBase>("CarCamera").enabled);
        Host.platform = RuntimePlatform.WindowsPlayer;
        Host.qualityLevel = 1;
        Host.Load("Level1");
        // A desktop player at quality 1 keeps both effects after reload.
        Assert.True(Play.Get<ImageEffectBase>("CarCamera").enabled && Play.Get<PostEffectsBase>("CarCamera").enabled);
    }

    // ---- the rules they rest on ----

    [Fact]
    public void RepeatedCheckpointIgnoredAndUnknownTriggerLogged()
    {
        Play.Race();
        Play.Enter("Checkpoint1", "Car");
        int score = PlayerData.score;
        float left = Checkpoints().curTimeRemain;
        // A second pass through the same checkpoint plays no sound, adds no score and lets only
        // one frame of time run off.
        Play.Enter("Checkpoint1", "Car");
        Assert.Equal(1, Play.Count("sound: checkpoint"));
        Assert.Equal(score, PlayerData.score);
        Assert.Equal(left - Host.FrameTime, Checkpoints().curTimeRemain, 3);
        GameObject stray = new GameObject("Stray");
        stray.AddComponent<CheckpointTrigger>();
        Play.Enter("Stray", "Car");
        // An entry into a checkpoint trigger the manager does not know is logged as an error by
        // name.
        Assert.True(Play.Logged("Error: Can not find checkpoint trigger Stray in the CheckpointMng"));
    }

    [Theory]
    [InlineData(5f, true)]
    [InlineData(500f, false)]
    public void BestTimeCreditSavedOnlyWhenBeaten(float stored, bool saved)
    {
        Play.Race();
        // The stored best credit is written after setup, so it is compared at finish.
        PlayerPrefs.SetFloat("OutRun777.Level1.Credit", stored);
        float left = Checkpoints().curTimeRemain;
        Play.Enter("Checkpoint3", "Car");
        // The remaining time replaces a stored 5 s it beats, while a stored 500 s is kept.
        Assert.Equal(saved ? left : stored, PlayerPrefs.GetFloat("OutRun777.Level1.Credit"), 2);
    }

    [Theory]
    [InlineData("Level1", "Level3")]
    [InlineData("Level3", "End")]
    public void ResultOnAComputerSkipsMobileLevelsAndEndsAfterTheLast(string level, string next)
    {
        Play.Start(level);
        // 400 frames, about 6.7 s, gets past GO so the car can finish.
        Play.Frames(400);
        Play.Enter("Checkpoint3", "Car");
        Play.Seconds(5);
        // On a computer, Level1 leads to Level3, skipping Level2. After Level3 the End level loads
        // without a stage texture.
        Assert.Equal(next != "End", Play.Shown("StageTexture"));
        if (next != "End") Assert.Equal("loading " + next, Play.Get<GUITexture>("StageTexture").texture.name);
        Play.Seconds(2);
        Assert.Equal(next, Application.loadedLevelName);
    }

    [Fact]
    public void ResultTriggeredAsSkipGoesStraightOn()
    {
        Play.Race(true);
        Play.Get<LevelResultGUI>("Result").TriggerAsSkip();
        Play.Frames(1);
        // The skip path shows the loading texture at once, with no win sound or score text, and
        // loads Level2 after 2 s.
        Assert.True(Play.Shown("StageTexture") && !Play.Logged("sound: win") && !Play.Shown("Score"));
        Play.Seconds(2);
        Assert.Equal("Level2", Application.loadedLevelName);
    }

    [Theory]
    [InlineData(false, 0.010f)]
    [InlineData(true, 0.004f)]
    public void ChaserSpeedCappedFarAndFlooredNear(bool carStops, float speed)
    {
        Play.Race();
        if (carStops) Host.Hold("DownArrow");
        Play.Seconds(5);
        // The chaser runs at 0.010 when far from a moving car, and at 0.004 when the car has
        // braked to a stop.
        Assert.Equal(speed, Play.Get<CarAnimator>("Chaser").speed, 5);
    }

    [Theory]
    [InlineData(0, "Car")]
    [InlineData(3, "TimePlus")]
    public void ChaserHitsOnlyTheCarAndOnlyInChase(float wait, string other)
    {
        Play.Race();
        Play.Seconds(wait);
        // Contact right at the start, before Chase mode, and contact with anything other than the
        // car both leave the race running.
        Play.Enter("Chaser", other);
        Assert.False(Play.Shown("StatusGameOver"));
        Assert.NotEqual(ChaseScript.Mode.Hit, Play.Get<ChaseScript>("Chaser").mode);
    }

    [Theory]
    [InlineData(0, 1, "IconAA")]
    [InlineData(1, 0, "GyroMA")]
    [InlineData(0, 0, "IconMA")]
    public void HudLayoutForEachPrefPair(int gyro, int aa, string layout)
    {
        Level1(true, gyro, aa);
        Play.Frames(400);
        // Exactly one of the five layout roots is shown for each pair of prefs.
        foreach (string root in new[] { "GyroAA", "IconAA", "GyroMA", "IconMA", "ComCtrl" })
            Assert.Equal(root == layout, Play.Shown(root));
        Assert.Equal(layout, Layout(Play.Get<GUIMng>("GUI").pauseButtonInfo.texture));
        // Auto-acceleration follows the aa pref.
        Assert.Equal(aa == 1, Controller().autoAccelerate);
    }

    [Theory]
    [InlineData("IconsOFF", 0, 1, "IconAA")]
    [InlineData("AutoAccelerationOFF", 1, 0, "GyroMA")]
    public void PauseMenuTogglesAreSavedAndReLayTheHud(string toggle, int gyro, int aa, string layout)
    {
        Play.Race(true);
        Play.Tap("Pause");
        // Each pause-menu toggle saves its pref at once, but the new layout stays hidden while the
        // menu is open.
        Play.Tap(toggle);
        Assert.Equal(gyro, PlayerPrefs.GetInt("OutRun777.isGyro"));
        Assert.Equal(aa, PlayerPrefs.GetInt("OutRun777.isAA"));
        Assert.False(Play.Shown(layout));
        Play.Key("Escape");
        // Closing the menu shows the new layout in place of GyroAA.
        Assert.True(Play.Shown(layout) && !Play.Shown("GyroAA"));
    }

    [Theory]
    [InlineData("Pause", "Restart")]
    [InlineData("Finish", "FinishRestart")]
    public void RestartReloadsTheLevel(string menu, string button)
    {
        Play.Race();
        if (menu == "Pause") Play.Key("Escape");
        else Play.Seconds(Checkpoints().curTimeRemain + 3);
        Play.Tap(button);
        Assert.Equal("Level1", Application.loadedLevelName);
        // Restart reloads Level1 into a fresh countdown with no menu shown and normal time.
        Assert.False(Play.Shown(menu + "Menu") || Checkpoints().started);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TimeReadoutRebuiltOnlyWhenTheWholeSecondChanges()
    {
        Play.Race();
        GUIMng gui = Play.Get<GUIMng>("GUI");
        GUIText credit = Play.Get<GUIText>("Credit");
        gui.SetTimeCredit(7.9f);
        // The readout shows whole seconds as two digits, so 7.9 gives "07".
        Assert.Equal("07", credit.text);
        credit.text = "x";
        gui.SetTimeCredit(7.1f);
        // 7.1 s is still in the same whole second, so the text is left as the marker "x".
        Assert.Equal("x", credit.text);
    }

    [Fact]
    public void ImageEffectsOffOnADesktopBelowQualityOne()
    {
        Play.Start("Level1");
        Host.platform = RuntimePlatform.WindowsEditor;
        Host.qualityLevel = 0;
        Host.Load("Level1");
        // A desktop editor below quality 1 turns the image effect off.
        Assert.False(Play.Get<ImageEffectBase>("CarCamera").enabled);
    }

    [Fact]
    public void TouchButtonsShowPressedAlphaAndTiltSteers()
    {
        Play.Race(true);
        GUITexture brake = Controller().brakeButton.texture;
        Host.Press(brake.screenCenter);
        Play.Seconds(1);
        // A pressed touch button shows alpha 0.5, and holding brake keeps the car stopped.
        Assert.Equal(0.5f, brake.color.a);
        Assert.Equal(0f, Car.rigidbody.velocity.magnitude);
        Host.Lift();
        Host.acceleration = new Vector3(0, -1, 0);
        Play.Seconds(1);
        Assert.Equal(0.25f, brake.color.a);
        // Once released, the button returns to 0.25 alpha, and this tilt steers the car toward
        // positive x.
        Assert.True(Car.rigidbody.velocity.magnitude > 0 && Car.transform.forward.x > 0);
    }
}
