/*
 * Tests a fighting scene and its AR target-scanning level through the Play and Host helpers. Each
 * test sets up the scene, then drives it with keys, taps, trigger overlaps, sent messages and
 * steps of frames or seconds. It then checks which objects are shown, which sounds were logged,
 * animation state times, HP, power, score and time scale. Shared helpers build common situations,
 * such as an enemy attack, a punch landing on the obstacle, a full-power combo start or one
 * complete scan cycle. The assertions expect Play.Fight to start with score 0, power 0, three
 * lives and 100 HP.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FightTests
{
    /// <summary>
    /// Animation state names that the first punch and the first kick play, as the attack tests
    /// assert.
    /// </summary>
    const string Punch1 = "CH_A=punch_CB_event", Kick1 = "CH_A=kick_DA_event";

    /// <summary>
    /// The character is read through the static instance, so it always refers to whatever scene was
    /// loaded last.
    /// </summary>
    static MainCharacter Hero { get { return MainCharacter.instance; } }
    /// <summary>
    /// Tests treat a state time above zero as proof that the state has started playing.
    /// </summary>
    static AnimationState State(string name) { return Play.Get<Animation>("Model")[name]; }
    static float X(string name) { return Play.Find(name).transform.position.x; }

    // An enemy's limb overlapping the target opens an attack of the given team.
    static void Attack(string target, int team, float damage)
    {
        // A new enemy root with a collider-carrying child limb is built on every call, so repeated
        // attacks never share objects.
        GameObject enemy = new GameObject("Enemy"), limb = new GameObject("Limb");
        limb.transform.parent = enemy.transform;
        limb.AddComponent<Collider>();
        // The limb is reported as overlapping the target before the attack data is created on it.
        Host.Enter(limb, Play.Find(target));
        AttackData.create(limb, enemy, team, damage, true, 0.1f);
        // Two frames pass so the hit is applied before callers read HP, score, meshes or animation
        // times.
        Play.Frames(2);
    }

    static void PunchObstacle()
    {
        // The obstacle must be inside the punch trigger before the animation event fires; without
        // the overlap the same event counts as a miss, as the miss-sound test checks.
        Play.Enter("RPunch_trigger", "Obstacle");
        // The "Right Punch" animation event, not the key press, resolves whether the punch
        // connects.
        Play.Find("Model").SendMessage("AnimationEventReceive", "Right Punch");
        Play.Frames(1);
    }

    static void StartCombo(float power)
    {
        // Power is set after Play.Fight, which would otherwise leave it at 0.
        Play.Fight();
        Hero.setPower(power);
        // Punch and kick are sent with no frame between them, which keeps the gap well inside the
        // combo tap delay.
        Host.Key("P");
        Host.Key("O");
        Play.Frames(2);
    }

    static string[] Targets()
    {
        // The template trackable named "Target" is left out, and names are sorted so that results
        // compare in order against expected arrays.
        return Object.FindObjectsOfType(typeof(ImageTargetBehaviour)).Cast<ImageTargetBehaviour>()
            .Select(t => t.TrackableName).Where(n => n != "Target").OrderBy(n => n).ToArray();
    }

    static ImageTargetBehaviour Target(string name)
    {
        // First throws when no trackable has that name, so a missing target fails the test at this
        // call.
        return Object.FindObjectsOfType(typeof(ImageTargetBehaviour)).Cast<ImageTargetBehaviour>().First(t => t.TrackableName == name);
    }

    static void Quality(ImageTargetBuilder.FrameQuality q)
    {
        // One frame is stepped so the builder sees the new quality before the next tap.
        Play.Get<UserDefinedTargetBuildingBehaviour>("TargetBuilder").frameQuality = q;
        Play.Frames(1);
    }

    // From the instruction page: scan at high quality, then the new target is tracked and lost.
    static void BuildTarget(int n)
    {
        // Ending on NOT_FOUND brings the instruction page back, as the AR scan test shows, so each
        // call can start again with OK.
        Play.Tap("OK");
        Quality(ImageTargetBuilder.FrameQuality.FRAME_QUALITY_HIGH);
        Play.Tap("Scan");
        Play.Frames(1);
        Target("Target-" + n).OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
        Play.Frames(1);
        Target("Target-" + n).OnTrackerUpdate(TrackableBehaviour.Status.NOT_FOUND);
        Play.Frames(1);
    }

    // ---- one test per job ----

    [Fact]
    public void IntroMoviePlaysThenHandsOverToThePlayer()
    {
        Play.Start("Fight");
        Play.Frames(1);
        // Right after the first frame, only the intro movie is playing and the player and music
        // stay hidden.
        Assert.True(Play.Logged("movie: INTRO.mp4"));
        Assert.False(Play.Shown("Player") || Play.Shown("Music"));
        Play.Seconds(2);
        Assert.True(Play.Shown("Player") && Play.Shown("Music"));
        // All three movie objects must be destroyed once the intro hands over; the null-coalescing
        // chain passes only if every Find returns null.
        Assert.Null(Play.Find("MovieGUI") ?? Play.Find("MovieBG") ?? Play.Find("Intro"));
    }

    [Fact]
    public void PlayerEnteringTheArcadeTriggerTurnsOnTheOrthoRtCamera()
    {
        Play.Fight();
        Play.Enter("ArcadeTrigger", "Player");
        // The arcade view pairs ArcadeCamera with CameraTwo and hides the other cameras.
        Assert.True(Play.Shown("ArcadeCamera") && Play.Shown("CameraTwo"));
        Assert.False(Play.Shown("CameraThree") || Play.Shown("CameraOne") || Play.Shown("CameraTwoTwo"));
    }

    [Fact]
    public void TimerCountsDownAfterTheIntroThenTheGameIsOver()
    {
        Play.Start("Fight");
        // At the 15-frames-per-quarter-second rate used in these tests, 110 frames is about 1.8 s.
        // This is past the 2 s intro's start but before the first whole second of the countdown
        // has elapsed.
        Play.Frames(110);
        Assert.Equal("60", Play.Get<GUIText>("TimeText").text);
        Play.Frames(20);
        // Twenty more frames, about a third of a second, tick the readout from 60 to 59.
        Assert.Equal("59", Play.Get<GUIText>("TimeText").text);
        Play.Seconds(60);
        Assert.True(Play.Shown("StatusGameOver") && Play.Logged("sound: gameover"));
        // At game over the in-play HUD goes away, and the restart button is not yet shown.
        Assert.False(Play.Shown("Timer") || Play.Shown("Pause") || Play.Shown("Punch") || Play.Shown("JoystickBG") || Play.Shown("GameOverRestart"));
        Play.Seconds(2);
        // Two seconds later the status text gives way to the restart and quit buttons.
        Assert.True(Play.Shown("GameOverRestart") && Play.Shown("GameOverQuit"));
        Assert.False(Play.Shown("StatusGameOver"));
    }

    [Theory, InlineData(false), InlineData(true)]
    public void ArrowKeysOrJoystickMoveTheCharacter(bool mobile)
    {
        Play.Fight(mobile);
        // The joystick is pressed 100 pixels right of its centre. The half-distance test uses 50
        // pixels and gets a walk instead of this run.
        if (mobile) Host.Press(Play.Get<GUITexture>("JoystickBG").screenCenter + new Vector2(100, 0));
        else Host.Hold("RightArrow");
        Play.Frames(30);
        // Thirty frames of movement must carry the player between 1 and 2 units along x.
        Assert.InRange(X("Player"), 1f, 2f);
        Assert.True(State("CH_A=runSlow_A").time > 0);
    }

    [Fact]
    public void PunchHitBreaksTheObstacleForPointsAndPower()
    {
        Play.Fight();
        Play.Key("P");
        // A punch is expected to start the first punch state on the same call.
        Assert.True(State(Punch1).time > 0);
        PunchObstacle();
        Assert.False(Play.Shown("RPunch_trigger"));
        // One broken obstacle is worth 100 points and 1 power.
        Assert.Equal(100, PlayerData.score);
        Assert.Equal(1f, Hero.getPower());
        Assert.True(Play.Logged("sound: crash"));
        // Breaking the crate swaps both its mesh and its material to the broken versions.
        Assert.Equal("broken crate", Play.Get<MeshFilter>("Obstacle").mesh.name);
        Assert.Equal("broken crate", Play.Get<Renderer>("Obstacle").sharedMaterial.name);
        Play.Seconds(1);
        // A second after the hit, the broken obstacle has been thrown above y = 2.
        Assert.True(Play.Find("Obstacle").transform.position.y > 2);
        // The power bar scale tracks power over a full bar of 10. 1 power gives 0.1, with a small
        // margin for the tween.
        Assert.InRange(Play.Find("PowerBar").transform.localScale.x, 0.09f, 0.11f);
        Play.Seconds(2.5f);
        // The debris is removed 3.5 s after the hit.
        Assert.Null(Play.Find("Obstacle"));
    }

    [Fact]
    public void PunchAndKickAtFullPowerStartTheCombo()
    {
        StartCombo(10);
        Assert.True(Play.Shown("ComboIntro") && Play.Logged("sound: combostart"));
        // While the combo intro shows, the game runs at a hundredth of normal speed.
        Assert.Equal(0.01f, Time.timeScale);
        Play.Frames(90);
        Assert.False(Play.Shown("ComboIntro"));
        // After 90 frames the intro closes, a focus effect clone is spawned and the combo
        // animation plays.
        Assert.NotNull(Play.Find("FocusEffect(Clone)"));
        Assert.True(State("CH_A=combo_A_event").time > 0);
    }

    [Fact]
    public void EnemyHitShakesTheCameraAndTakesHp()
    {
        Play.Fight();
        // Team 2 is the enemy side, so a 20-damage hit takes the player from 100 to 80 HP.
        Attack("Player", 2, 20);
        Assert.Equal(80f, Hero.getHP());
        // The camera rig is displaced from its rest height of 3 while the shake runs.
        Assert.NotEqual(3f, Play.Find("CameraRig").transform.position.y);
        // Either of the two hit reactions may be chosen, so their times are summed.
        Assert.True(State("CH_A=getHit_BA").time + State("CH_A=getHit_AB").time > 0);
        Play.Seconds(1);
        Assert.Equal(3f, Play.Find("CameraRig").transform.position.y, 3);
        // The HP bar scale is HP over 100, so 80 HP gives 0.8.
        Assert.InRange(Play.Find("HPBar").transform.localScale.x, 0.79f, 0.81f);
    }

    [Fact]
    public void PunchPicksAComboItemInReach()
    {
        Play.Fight();
        Play.Enter("ItemDetector", "ComboHalf");
        // Entering the detector's trigger adds the item to the detector's list. A punch then picks
        // up the item in reach instead of attacking.
        Assert.Contains(Play.Find("ComboHalf"), Play.Get<ItemDetector>("ItemDetector").list);
        Play.Key("P");
        // A half combo item gives 5 power, half of the 10 needed for a combo.
        Assert.Equal(5f, Hero.getPower());
        Assert.True(State("CH_A=pickUpItem_AA").time > 0 && Play.Logged("sound: pick"));
        Assert.Null(Play.Find("ComboHalf"));
    }

    [Fact]
    public void FocusEffectDrawsShrinkingQuadsUntilItsDurationEnds()
    {
        Play.Fight();
        GameObject focus = (GameObject)Object.Instantiate(Hero.effectFocus);
        Play.Frames(1);
        // On its first frame the effect draws a single quad.
        Assert.Equal(1, Host.drawnMeshes);
        Transform first = focus.transform.Cast<Transform>().First();
        float scale = first.localScale.x;
        Play.Seconds(0.5f);
        // After half a second the first quad has shrunk and more quads have been added as
        // children, each drawn.
        Assert.True(first.localScale.x < scale && focus.transform.childCount > 1 && Host.drawnMeshes > 1);
        // paused: no time passes for the effect, and it goes on after
        Time.timeScale = 0;
        // With time scale 0 the five frames must not advance the effect. The 3.5 s that follow,
        // added to the earlier 0.5 s, are enough for it to finish.
        Play.Frames(5);
        Time.timeScale = 1;
        Play.Seconds(3.5f);
        // Unity's overloaded == reports a destroyed object as null, which is what this checks.
        Assert.True(focus == null);
        Assert.Equal(0, Host.drawnMeshes);
    }

    [Fact]
    public void SpawnTriggerPlaysTheTargetsAnimation()
    {
        Play.Fight();
        // The trigger is fired by message rather than by an overlap, and one frame lets the
        // target's animation start.
        Play.Find("SpawnTrigger").SendMessage("trigger");
        Play.Frames(1);
        Assert.True(Play.Get<Animation>("Gate").isPlaying);
    }

    [Fact]
    public void CameraEasesToThePlayersX()
    {
        Play.Fight();
        Play.Find("Player").transform.position = new Vector3(6, 0, 0);
        Play.Frames(6);
        // After six frames the camera has moved toward x = 6 but has not reached it, so the follow
        // is eased rather than snapped.
        Assert.InRange(X("CameraRig"), 0.1f, 5.9f);
        Play.Seconds(3);
        // After 3 s the camera x rounds to 6 at one decimal, while its z stays fixed at -8.
        Assert.Equal(6f, X("CameraRig"), 1);
        Assert.Equal(-8f, Play.Find("CameraRig").transform.position.z);
    }

    [Fact]
    public void ArScanBuildsANamedTargetAndPagesHideWhileItIsTracked()
    {
        Play.Fight(level: "AR");
        // The AR level opens on the instruction page with only OK active.
        Assert.True(Play.Shown("Instruction") && Play.Shown("OK"));
        Assert.False(Play.Shown("Scan") || Play.Shown("Camera"));
        Play.Tap("OK");
        Assert.True(Play.Shown("Scan") && Play.Shown("CameraFrame") && Play.Shown("Skip"));
        Assert.False(Play.Shown("Instruction"));
        // Medium quality is enough to build a target, unlike low quality, which only shows a
        // warning.
        Quality(ImageTargetBuilder.FrameQuality.FRAME_QUALITY_MEDIUM);
        Play.Tap("Scan");
        Play.Frames(1);
        // The first built target is named with index 0.
        Assert.Equal(new[] { "Target-0" }, Targets());
        Assert.True(Play.Shown("Instruction"));
        Assert.False(Play.Shown("Scan"));
        Target("Target-0").OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
        Play.Frames(1);
        // While the new target is tracked, the scan UI, the instructions and the camera frame are
        // all hidden.
        Assert.False(Play.Shown("Scan") || Play.Shown("Instruction") || Play.Shown("CameraFrame"));
        Target("Target-0").OnTrackerUpdate(TrackableBehaviour.Status.NOT_FOUND);
        Play.Frames(1);
        Assert.True(Play.Shown("Instruction"));
    }

    // ---- the rules the jobs rest on ----

    [Fact]
    public void OnlyThePlayerTriggersTheArcadeCamera()
    {
        Play.Fight();
        // An obstacle entering the same trigger leaves the default CameraThree view in place.
        Play.Enter("ArcadeTrigger", "Obstacle");
        Assert.False(Play.Shown("ArcadeCamera"));
        Assert.True(Play.Shown("CameraThree"));
    }

    [Theory, InlineData(true), InlineData(false)]
    public void PauseAndResumeByEscapeOrButtons(bool byEscape)
    {
        Play.Fight();
        if (byEscape) Play.Key("Escape"); else Play.Tap("Pause");
        // Escape and the Pause button both freeze time and swap the play buttons for the menu.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Play.Shown("Resume") && Play.Shown("Restart") && Play.Shown("Quit"));
        Assert.False(Play.Shown("Pause") || Play.Shown("Punch"));
        string left = Play.Get<GUIText>("TimeText").text;
        Play.Seconds(2);
        // With time scale 0, two seconds leave the countdown text unchanged.
        Assert.Equal(left, Play.Get<GUIText>("TimeText").text);
        // The same input resumes the game, so Escape toggles the menu in both directions.
        if (byEscape) Play.Key("Escape"); else Play.Tap("Resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Play.Shown("Pause") && Play.Shown("Punch"));
        Assert.False(Play.Shown("Resume"));
    }

    [Theory]
    [InlineData(false, "Restart", "Fight", 0)]
    [InlineData(false, "Quit", "MainMenu", 500)]
    [InlineData(true, "GameOverRestart", "Fight", 0)]
    [InlineData(true, "GameOverQuit", "MainMenu", 500)]
    public void MenusRestartOrQuit(bool gameOver, string button, string level, int score)
    {
        Play.Fight();
        // The score is set after setup so that Restart can be seen to clear it while Quit keeps
        // it.
        PlayerData.score = 500;
        // Game-over buttons appear only 2 s after ShowGameOver, so the taps wait for them.
        if (gameOver) { Play.Find("FightMenu").SendMessage("ShowGameOver"); Play.Seconds(2); }
        else Play.Key("Escape");
        Play.Tap(button);
        Assert.Equal(level, Application.loadedLevelName);
        Assert.Equal(score, PlayerData.score);
        // Every route out of a menu restores normal time scale.
        Assert.Equal(1f, Time.timeScale);
        // Reloading Fight replays the intro movie, and the main menu has no movie.
        Assert.Equal(level == "Fight", Play.Shown("MovieGUI"));
    }

    [Fact]
    public void CameraButtonCyclesTheThreeCamerasAndLeavesTheArcadeCamera()
    {
        Play.Fight();
        // Each tap advances the view in the order CameraOne, CameraTwo with CameraTwoTwo,
        // CameraThree, starting from CameraThree.
        Play.Tap("Camera");
        Assert.True(Play.Shown("CameraOne"));
        Assert.False(Play.Shown("CameraThree"));
        Play.Tap("Camera");
        Assert.True(Play.Shown("CameraTwo") && Play.Shown("CameraTwoTwo"));
        Assert.False(Play.Shown("CameraOne"));
        Play.Tap("Camera");
        Assert.True(Play.Shown("CameraThree"));
        Assert.False(Play.Shown("CameraTwo") || Play.Shown("CameraTwoTwo"));
        Play.Enter("ArcadeTrigger", "Player");
        // From the arcade view, a tap leaves ArcadeCamera and shows the CameraTwo pair.
        Play.Tap("Camera");
        Assert.False(Play.Shown("ArcadeCamera"));
        Assert.True(Play.Shown("CameraTwo") && Play.Shown("CameraTwoTwo"));
    }

    [Fact]
    public void StageEndTriggersTheResultAndStopsTheCharacter()
    {
        Play.Fight();
        PlayerData.score = 300;
        Play.Find("FightMenu").SendMessage("showStageEnd");
        // Held input after the stage end must not move the player, so its x stays 0 after 30
        // frames.
        Host.Hold("RightArrow");
        Play.Frames(30);
        Assert.Equal(0f, X("Player"));
        Assert.True(Play.Shown("ResultPanel") && Play.Logged("sound: win"));
        // The result text embeds the score as "SCORE / " + score + "PTS", so 300 gives "SCORE /
        // 300PTS".
        Assert.Equal("SCORE / 300PTS", Play.Get<GUIText>("Score").text);
        Play.Seconds(5);
        // Five seconds after the result, the End level is loaded.
        Assert.Equal("End", Application.loadedLevelName);
    }

    [Fact]
    public void DefaultInputButtonsMoveAndPunch()
    {
        Play.Fight();
        // The flag makes the character read the "Right" and "Button1" input names instead of its
        // own keys.
        MainData.useDefaultInput = true;
        Host.Hold("Right");
        Play.Frames(30);
        // The button is released before the position is read so the player has stopped moving.
        Host.Release("Right");
        Play.Frames(1);
        Assert.True(X("Player") > 1);
        Play.Key("Button1");
        Assert.True(State(Punch1).time > 0);
    }

    [Fact]
    public void JoystickHalfwayWalks()
    {
        Play.Fight(mobile: true);
        Host.Press(Play.Get<GUITexture>("JoystickBG").screenCenter + new Vector2(50, 0));
        Play.Frames(30);
        // Half the joystick offset gives about a third of the run distance, a walk state at half
        // speed, and no run state.
        Assert.InRange(X("Player"), 0.3f, 0.5f);
        Assert.True(State("CH_A=walk_CC").time > 0);
        Assert.Equal(0f, State("CH_A=runSlow_A").time);
        Assert.Equal(0.5f, State("CH_A=walk_CC").speed, 2);
    }

    [Theory]
    [InlineData(false, "O", Kick1)]
    [InlineData(true, "Punch", Punch1)]
    [InlineData(true, "Kick", Kick1)]
    public void AttacksByKeyOrButton(bool mobile, string input, string state)
    {
        Play.Fight(mobile);
        // On a desktop, O kicks; on a mobile device, Punch and Kick are on-screen buttons.
        if (mobile) Play.Tap(input); else Play.Key(input);
        Assert.True(State(state).time > 0);
    }

    [Fact]
    public void ASecondPunchWithinATenthOfASecondChainsAlsoAfterAPause()
    {
        Play.Fight();
        Play.Key("P");
        Play.Frames(60);
        Play.Key("P");
        // The follow-up punch chains into the second punch state instead of repeating the first.
        Assert.True(State("CH_A=punch_DB_event").time > 0);
        Play.Frames(180);
        Play.Key("P"); // a lone punch
        Play.Frames(180);
        Play.Key("P");
        Play.Frames(60);
        Play.Key("P");
        // After a lone punch and a wait, a fresh pair must chain again. The upper bound shows the
        // second punch state was restarted by the last press, not left over from the first chain.
        Assert.InRange(State("CH_A=punch_DB_event").time, 0.001f, 0.5f);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void OnlyAnAttackThatHitsNothingPlaysTheMissSound(bool onObstacle)
    {
        Play.Fight();
        // Without the obstacle overlap, the right punch event hits nothing.
        if (onObstacle) PunchObstacle();
        else Play.Find("Model").SendMessage("AnimationEventReceive", "Right Punch");
        Play.Seconds(0.2f);
        // Two tenths of a second later, the miss sound is logged only when nothing was hit.
        Assert.Equal(!onObstacle, Play.Logged("sound: miss"));
    }

    [Fact]
    public void AttacksOnlyHurtTheOtherTeam()
    {
        // team 1 is the player's side, team 2 the enemies'
        Play.Fight();
        // A same-team attack on the player and a same-team attack on the obstacle both do nothing:
        // HP stays 100, the crate is unbroken and no points are scored.
        Attack("Player", 1, 50);
        Attack("Obstacle", 2, 50);
        Assert.Equal(100f, Hero.getHP());
        Assert.Equal("crate", Play.Get<MeshFilter>("Obstacle").mesh.name);
        Assert.Equal(0, PlayerData.score);
    }

    // gap: frames from the punch to the kick (comboTapDelay 0.25 s is 15 frames)
    [Theory]
    [InlineData(10, 20)]
    [InlineData(9, 0)]
    public void ComboNeedsFullPowerAndPunchAndKickWithinTheTapDelay(float power, int gap)
    {
        Play.Fight();
        Hero.setPower(power);
        Host.Key("P");
        Play.Frames(gap);
        Host.Key("O");
        Play.Frames(2);
        // With a 20-frame gap, past the 15 frames of tap delay, or with only 9 power, no combo
        // starts. The power and time scale are left unchanged.
        Assert.False(Play.Logged("sound: combostart"));
        Assert.Equal(power, Hero.getPower());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void WithoutAComboIntroTheComboAnimationPlaysAtOnce()
    {
        Play.Fight();
        // With the intro cleared, the combo must start at once without any exception reaching the
        // log.
        Hero.comboIntro = null;
        Hero.setPower(10);
        Host.Key("P");
        Host.Key("O");
        Play.Frames(2);
        Assert.True(State("CH_A=combo_A_event").time > 0);
        Assert.DoesNotContain(Host.log, line => line.StartsWith("Exception"));
    }

    [Fact]
    public void ComboHitsGiveNoPowerEnemiesCannotHitAndTheComboEnds()
    {
        StartCombo(10);
        // During a combo the character's first material is swapped to the combo material.
        Assert.Equal("combo body", Play.Get<SkinnedMeshRenderer>("Model").materials[0].name);
        Play.Frames(90); // past the intro: the combo animation plays
        PunchObstacle();
        Attack("Player", 2, 50);
        // The obstacle still scores 100, but power stays at 0 after the combo spent the 10, and a
        // 50-damage enemy hit leaves HP at 100.
        Assert.Equal(100, PlayerData.score);
        Assert.Equal(0f, Hero.getPower());
        Assert.Equal(100f, Hero.getHP());
        // Eight seconds is enough for the combo to end, restoring time scale, the normal material
        // and a stopped aura.
        Play.Seconds(8);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("body", Play.Get<SkinnedMeshRenderer>("Model").materials[0].name);
        Assert.False(Play.Get<ParticleEmitter>("Aura").emit);
    }

    [Theory, InlineData(3, 2, false), InlineData(1, 0, true)]
    public void DeathRespawnsWithALifeOrEndsTheGameAtTheLast(int lives, int left, bool over)
    {
        Play.Fight();
        PlayerData.life = lives;
        // away from the respawn point, which is at the origin
        Play.Find("Player").transform.position = new Vector3(5, 0, 0);
        State("CH_A=death_AB").length = 2; // ends before the dizzy time, 3 s
        // A 100-damage hit drops full HP to zero and plays the death state.
        Attack("Player", 2, 100);
        Assert.True(State("CH_A=death_AB").time > 0);
        // Game over shows at once only when the last life is lost.
        Assert.Equal(over, Play.Shown("StatusGameOver"));
        Play.Seconds(3.5f);
        Assert.Equal(left, PlayerData.life);
        Assert.Equal(over, Play.Shown("GameOverRestart"));
        Assert.Equal(over ? 0f : 100f, Hero.getHP());
        // With a life left, the player respawns at x = 0 with 100 HP and one life fewer. On the
        // last life, HP stays 0 and the body stays at x = 5.
        Assert.Equal(over ? 5f : 0f, X("Player"));
    }

    [Theory]
    [InlineData("LifeHalf", 30, 80, 3)]
    [InlineData("LifeHalf", 100, 100, 4)]
    [InlineData("LifeFull", 30, 100, 3)]
    [InlineData("LifeFull", 100, 100, 4)]
    public void LifeItemsHealOrGiveALifeAtFullHp(string item, float hp, float healed, int lives)
    {
        Play.Fight();
        Hero.setHP(hp);
        Play.Enter("ItemDetector", item);
        Play.Key("P");
        // A half life item adds 50 HP, so 30 becomes 80, and a full one restores 100. At full HP
        // either item gives a fourth life instead of healing.
        Assert.Equal(healed, Hero.getHP());
        Assert.Equal(lives, PlayerData.life);
    }

    [Theory, InlineData("LifeHalf", 60), InlineData("LifeFull", 100)]
    public void LifeItemsHealTheTargetCarInstead(string item, float healed)
    {
        Play.Fight();
        // Once a TargetCar exists, life items heal it rather than the player, and no life is
        // added.
        TargetCar car = new GameObject("Target").AddComponent<TargetCar>();
        car.setHP(10);
        Play.Enter("ItemDetector", item);
        Play.Key("P");
        // From 10 HP, a half item gives 60 and a full item gives 100.
        Assert.Equal(healed, car.getHP());
        Assert.Equal(3, PlayerData.life);
    }

    [Fact]
    public void AnItemOutOfReachIsNotPicked()
    {
        Play.Fight();
        Play.Enter("ItemDetector", "ComboFull");
        // Leaving the detector removes the item from reach, so the punch is a plain punch and the
        // item stays.
        Host.Exit(Play.Find("ItemDetector"), Play.Find("ComboFull"));
        Play.Key("P");
        Assert.Equal(0f, Hero.getPower());
        Assert.True(State(Punch1).time > 0);
        Assert.NotNull(Play.Find("ComboFull"));
    }

    [Theory]
    [InlineData(EnemySpawnTrigger.Action.ParticleSystem)]
    [InlineData(EnemySpawnTrigger.Action.Destroy)]
    public void SpawnTriggerPlaysParticlesOrDestroys(EnemySpawnTrigger.Action action)
    {
        Play.Fight();
        // A particle system is added to the trigger's target so the ParticleSystem action has
        // something to play.
        Play.Find("Gate").AddComponent<ParticleSystem>();
        Play.Get<EnemySpawnTrigger>("SpawnTrigger").action = action;
        Play.Find("SpawnTrigger").SendMessage("trigger");
        Play.Frames(1);
        // Exactly one of the two outcomes happens: particles are played, or the target is
        // destroyed.
        Assert.Equal(action == EnemySpawnTrigger.Action.ParticleSystem, Play.Logged("particles: Gate"));
        Assert.Equal(action == EnemySpawnTrigger.Action.Destroy, Play.Find("Gate") == null);
    }

    [Fact]
    public void LowQualityScanShowsTheWarningForThreeSeconds()
    {
        Play.Fight(level: "AR");
        Play.Tap("OK");
        Assert.False(Play.Shown("Warning") || Play.Shown("WarningPanel"));
        Quality(ImageTargetBuilder.FrameQuality.FRAME_QUALITY_LOW);
        Play.Tap("Scan");
        // A low-quality scan shows the warning pair and builds no target.
        Assert.True(Play.Shown("Warning") && Play.Shown("WarningPanel"));
        Assert.Empty(Targets());
        Play.Seconds(3);
        // The warning hides itself after 3 s.
        Assert.False(Play.Shown("Warning") || Play.Shown("WarningPanel"));
    }

    [Fact]
    public void BeyondMaxUdtEachBuildDeletesTheOldestTarget()
    {
        Play.Fight(level: "AR");
        // Thirteen builds, numbered 0 to 12, leave only the last two user targets.
        for (int n = 0; n < 13; n++) BuildTarget(n);
        Assert.Equal(new[] { "Target-11", "Target-12" }, Targets());
    }

    [Fact]
    public void HelpReturnsToInstructionsAndSkipAsksToConfirm()
    {
        Play.Fight(level: "AR");
        Play.Tap("OK");
        // Help returns from the scan page to the instructions.
        Play.Tap("Help");
        Assert.True(Play.Shown("Instruction"));
        Play.Tap("OK");
        Play.Tap("Skip");
        // Skip asks for confirmation and hides the scan UI until No is tapped.
        Assert.True(Play.Shown("SkipMessage") && Play.Shown("Yes") && Play.Shown("No"));
        Assert.False(Play.Shown("Scan"));
        Play.Tap("No");
        Assert.True(Play.Shown("Scan"));
        Assert.False(Play.Shown("Yes"));
        Play.Tap("Skip");
        Play.Tap("Yes");
        // Confirming the skip loads the End level.
        Assert.Equal("End", Application.loadedLevelName);
    }
}
