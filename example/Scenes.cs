/*
 * Builds each level's objects in code and wires the scripts' public fields to them. Start resets
 * the host, sets the MainData and PlayerData statics once, and registers a load callback that
 * prints the level name and calls Build, so every level load, the first one included, goes through
 * Build with the mobile flag captured at start. Build picks Race for any name starting with
 * "Level", Fight for "Fight" and "AR", and builds nothing else for other names such as MainMenu or
 * End. Race and Fight make objects through the small helpers (Obj, Add, Gui, Text, Sound, Prefab)
 * and assign fields after the objects they reference exist. Positions, sizes and names are fixed
 * here, and the host's commands find objects by these names.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds each scene in code: only the objects and references that the scripts look up or read. GUI
/// elements have their own places on a 1280 x 720 screen; an ON/OFF pair shares its place.
/// </summary>
public static class Scenes
{
    /// <summary>The build list: each race level is the race scene under its name.</summary>
    public static readonly string[] Levels = { "MainMenu", "Level1", "Level2", "Level3", "End", "Fight", "AR" };

    /// <summary>A fresh start of the program on the named level.</summary>
    public static void Start(string level, bool mobile)
    {
        // The MainData statics and PlayerData.init run here once per start, not per level, so
        // levels loaded later through the callback keep whatever they hold then.
        Host.Reset();
        MainData.isComputer = true;
        MainData.isArcade = false;
        MainData.useDefaultInput = false;
        PlayerData.init();
        Host.levels = Levels;
        // The lambda captures mobile, so every later load, whoever asks for it, is built with the
        // same choice.
        Host.loadScene = name =>
        {
            Host.Print("loaded level " + name);
            Build(name, mobile);
        };
        // Loading goes through the host, which is what leads to the callback above and so to
        // Build.
        Host.Load(level);
    }

    public static void Build(string level, bool mobile)
    {
        // With mobile set, a MainData component is added on its own object before the level's
        // other objects, in every level including ones Build otherwise leaves empty.
        if (mobile) Obj("MainData").AddComponent<MainData>();
        // Level1, Level2 and Level3 all build the same race scene; only their entries in the level
        // data differ.
        if (level.StartsWith("Level")) Race();
        else if (level == "Fight") Fight(false);
        else if (level == "AR") Fight(true);
    }

    // ---- helpers ----

    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        // The parent is set before the active flag, and every object made here goes through this
        // line.
        go.active = active;
        return go;
    }

    static GameObject Obj(string name, Vector3 position, GameObject parent = null)
    {
        GameObject go = Obj(name, parent);
        // The position is set after parenting, as a position rather than an offset from the
        // parent.
        go.transform.position = position;
        return go;
    }

    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    static GUITexture Gui(string name, float x, float y, GameObject parent = null, float size = 100)
    {
        GUITexture t = Add<GUITexture>(name, parent);
        t.screenCenter = new Vector2(x, y);
        // Elements are square: a size of 100 centered at (80, 80) covers 30 to 130 on both axes.
        // The 1 x 1 texture keeps the texture field from being null.
        t.screenSize = new Vector2(size, size);
        t.texture = new Texture2D(1, 1);
        return t;
    }

    static GUIText Text(string name, float x, float y, GameObject parent = null)
    {
        GUIText t = Add<GUIText>(name, parent);
        t.screenCenter = new Vector2(x, y);
        // Every text element gets the same 200 x 40 box, whatever its content.
        t.screenSize = new Vector2(200, 40);
        return t;
    }

    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    static AudioSource Sound(string name, GameObject parent = null, bool active = true)
    {
        AudioSource s = Add<AudioSource>(name, parent, active);
        // The clip takes the object's name in lower case, so Sound("Siren") plays a clip named
        // "siren".
        s.clip = Clip(name.ToLower());
        return s;
    }

    static GameObject Prefab(string name)
    {
        GameObject go = Obj(name);
        // The object is first created in the scene like any other and then handed to Host.Prefab.
        Host.Prefab(go);
        return go;
    }

    /// <summary>
    /// Builds two parallel arrays: entry i of levels and of loadingTexture belong to the same name.
    /// </summary>
    static LevelDataManager LevelData(params string[] names)
    {
        LevelDataManager mng = Add<LevelDataManager>("LevelData");
        List<LevelDataManager.LevelData> levels = new List<LevelDataManager.LevelData>();
        List<Texture2D> textures = new List<Texture2D>();
        foreach (string n in names)
        {
            // A leading '*' marks a level that is not for computers.
            levels.Add(new LevelDataManager.LevelData { name = n.TrimStart('*'), computerAvailable = !n.StartsWith("*") });
            textures.Add(new Texture2D(1, 1) { name = "loading " + n.TrimStart('*') });
        }
        mng.levels = levels.ToArray();
        mng.loadingTexture = textures.ToArray();
        // Both scene names are in the Levels build list, so they can be loaded by name.
        mng.startScene = "MainMenu";
        mng.endScene = "End";
        return mng;
    }

    /// <summary>
    /// Everything on the result screen starts inactive: the panel, the score text, the loading
    /// screen and its stage texture.
    /// </summary>
    static LevelResultGUI Result(LevelDataManager levels, AudioSource music)
    {
        LevelResultGUI result = Add<LevelResultGUI>("Result");
        result.displayGUI = new[] { Gui("ResultPanel", 640, 360, null, 400).gameObject };
        // Gui creates objects active, so the panel is switched off afterwards; the same holds for
        // the score text and stage texture below.
        result.displayGUI[0].active = false;
        result.scoreTextfield = Text("Score", 640, 400);
        result.scoreTextfield.gameObject.active = false;
        result.screen = Obj("LoadingScreen", null, false);
        // The 720 stage texture is a child of the inactive loading screen and is also inactive
        // itself.
        result.stageTexture = Gui("StageTexture", 640, 360, result.screen, 720);
        result.stageTexture.gameObject.active = false;
        result.levelDataMng = levels;
        result.winSound = Clip("win");
        // The music passed in is the same source the scene's manager holds, so the result screen
        // acts on the music already playing.
        result.musicToStop = music;
        return result;
    }

    // ---- race ----

    static GUIMng.HUDGroup Hud(string name, bool steer, bool throttle, bool computer = false)
    {
        // Each group gets its own root. steer adds Left and Right, a non-computer group adds Brake
        // and Handbrake, throttle adds Throttle, and every group gets Pause and Camera. IconMA
        // thus gets all seven buttons and ComCtrl only Pause and Camera.
        GameObject root = Obj(name);
        GUIMng.HUDGroup hud = new GUIMng.HUDGroup { root = root };
        if (steer)
        {
            hud.btnLeft = Gui("Left", 80, 80, root);
            hud.btnRight = Gui("Right", 200, 80, root);
        }
        if (!computer)
        {
            hud.btnBrake = Gui("Brake", 960, 80, root);
            hud.btnHandbrake = Gui("Handbrake", 1080, 200, root);
        }
        if (throttle) hud.btnAcceleration = Gui("Throttle", 1200, 80, root);
        hud.btnPause = Gui("Pause", 1220, 660, root);
        hud.btnCamera = Gui("Camera", 1100, 660, root);
        return hud;
    }

    public static void Race()
    {
        // Level2 carries the '*' mark, so it is the one level with computerAvailable false.
        LevelDataManager levels = LevelData("Level1", "*Level2", "Level3");

        // the player car
        GameObject car = Obj("Car");
        car.tag = "Car";
        car.AddComponent<Rigidbody>();
        car.AddComponent<Collider>();
        MobileCarController controller = car.AddComponent<MobileCarController>();
        GameObject body = Obj("Body", car);
        // The wheel order front-left, front-right, rear-left, rear-right is relied on when the
        // invisible camera's fields are filled from indices 0 to 3.
        GameObject[] wheels = { Obj("WheelFL", car), Obj("WheelFR", car), Obj("WheelRL", car), Obj("WheelRR", car) };
        GameObject interior = Obj("Interior", car);
        DashBoard dashboard = Add<DashBoard>("Dashboard", car);
        CollisionCtrl sparks = car.AddComponent<CollisionCtrl>();
        // The spark emitters sit one unit to either side of the car as its children.
        sparks.leftEmitter = Obj("LeftSparks", new Vector3(-1, 0, 0), car).AddComponent<ParticleEmitter>();
        sparks.rightEmitter = Obj("RightSparks", new Vector3(1, 0, 0), car).AddComponent<ParticleEmitter>();

        // the switchable cameras
        Camera carCamera = Add<Camera>("CarCamera", car);
        carCamera.gameObject.AddComponent<CarCameraFov>().target = body.transform;
        carCamera.gameObject.AddComponent<ImageEffectBase>();
        carCamera.gameObject.AddComponent<PostEffectsBase>();
        carCamera.gameObject.AddComponent<ImageEffectAutoSwitch>();
        // Only CarCamera starts active; the interior and invisible cameras are created inactive.
        Camera interiorCamera = Add<Camera>("InteriorCamera", car, false);
        interior_camera_script inside = interiorCamera.gameObject.AddComponent<interior_camera_script>();
        inside.dashBoard = dashboard.gameObject;
        inside.interior = interior;
        Camera invisibleCamera = Add<Camera>("InvisibleCamera", car, false);
        invisible_camera_script invisible = invisibleCamera.gameObject.AddComponent<invisible_camera_script>();
        invisible.BodyTestarossa = body;
        invisible.WheelFL = wheels[0];
        invisible.WheelFR = wheels[1];
        invisible.WheelRL = wheels[2];
        invisible.WheelRR = wheels[3];

        // the chaser, on its path behind the car
        GameObject chaser = Obj("Chaser", new Vector3(0, 0, -150));
        chaser.AddComponent<Collider>();
        CarAnimator animator = chaser.AddComponent<CarAnimator>();
        animator.path = new[] { Obj("PathStart", new Vector3(0, 0, -150)).transform, Obj("PathEnd", new Vector3(0, 0, 3000)).transform };
        ChaseScript chase = chaser.AddComponent<ChaseScript>();
        chase.Testarossa_HQ = car;
        chase.waitTime = 2;
        chase.wheels = new[] { Obj("ChaserWheelF", chaser).transform, Obj("ChaserWheelR", chaser).transform };

        // the race screen
        GameObject gui = Obj("GUI");
        chase.GUIMngObj = gui;
        AudioSource music = Sound("Music");
        GUIMng mng = gui.AddComponent<GUIMng>();
        // The five HUD groups differ only in the flags: GyroMA has Throttle without steering
        // buttons, GyroAA has neither, the Icon groups add Left and Right, and ComCtrl has only
        // Pause and Camera.
        mng.gyroMA = Hud("GyroMA", false, true);
        mng.gyroAA = Hud("GyroAA", false, false);
        mng.iconMA = Hud("IconMA", true, true);
        mng.iconAA = Hud("IconAA", true, false);
        mng.comCtrl = Hud("ComCtrl", false, false, true);
        GameObject pause = Obj("PauseMenu");
        // The ON and OFF buttons of each pair sit at x 400, 640 and 880, all at y 140.
        mng.pauseMenu = new GUIMng.PauseMenuGroup
        {
            root = pause,
            btnResume = Gui("Resume", 640, 500, pause),
            btnRestart = Gui("Restart", 640, 380, pause),
            btnQuit = Gui("Quit", 640, 260, pause),
            btnAutoAccelerationON = Gui("AutoAccelerationON", 400, 140, pause),
            btnAutoAccelerationOFF = Gui("AutoAccelerationOFF", 400, 140, pause),
            btnGyroON = Gui("GyroON", 640, 140, pause),
            btnGyroOFF = Gui("GyroOFF", 640, 140, pause),
            btnIconsON = Gui("IconsON", 880, 140, pause),
            btnIconsOFF = Gui("IconsOFF", 880, 140, pause),
        };
        GameObject finish = Obj("FinishMenu");
        mng.finishMenu = new GUIMng.FinishMenuGroup
        {
            root = finish,
            btnRestart = Gui("FinishRestart", 520, 300, finish),
            btnQuit = Gui("FinishQuit", 760, 300, finish),
        };
        mng.next = Gui("Next", 1100, 300);
        mng.dashboard = dashboard;
        GameObject status = Obj("Status");
        // All status textures are stacked at the screen center. All but StatusBusted are children
        // of the status root; StatusBusted has no parent and is switched off below.
        mng.status = new GUIMng.StatusGroup
        {
            root = status,
            status3 = Gui("Status3", 640, 360, status),
            status2 = Gui("Status2", 640, 360, status),
            status1 = Gui("Status1", 640, 360, status),
            statusCheckpiont = Gui("StatusCheckpoint", 640, 360, status),
            statusFinish = Gui("StatusFinish", 640, 360, status),
            statusGameOver = Gui("StatusGameOver", 640, 360, status),
            statusBusted = Gui("StatusBusted", 640, 360),
            statusGO = Gui("StatusGO", 640, 360, status),
        };
        mng.status.statusBusted.gameObject.active = false;
        mng.credit = Text("Credit", 640, 680);
        // The three shot cameras start inactive and are created in the order 3, 2, 1.
        mng.Camera3 = Add<Camera>("ShotCamera3", null, false).gameObject;
        mng.Camera2 = Add<Camera>("ShotCamera2", null, false).gameObject;
        mng.Camera1 = Add<Camera>("ShotCamera1", null, false).gameObject;
        // The array order is car, interior, invisible, matching the cameras built above.
        mng.cameras = new[] { carCamera, interiorCamera, invisibleCamera };
        mng.countDown3Sound = Clip("count3");
        mng.countDown2Sound = Clip("count2");
        mng.countDown1Sound = Clip("count1");
        mng.startSound = Clip("go");
        mng.gameoverSound = Clip("gameover");
        mng.Music = music;
        mng.Siren = Sound("Siren");
        // The Bonus texture is the one object listed as hidden before the start.
        mng.guiHiddenBeforeStart = new[] { Gui("Bonus", 100, 660).gameObject };
        GameObject pivot = Obj("ChasePivot");
        Obj("ChaseArrow", pivot);
        mng.chasePivot = pivot.transform;
        mng.chaseScript = chase;

        // checkpoints and their content
        CheckpointMng checkpoints = Add<CheckpointMng>("Checkpoints");
        checkpoints.checkpointSound = Clip("checkpoint");
        checkpoints.beginContent = Obj("BeginContent");
        Obj("BeginTree", checkpoints.beginContent);
        // There are four checkpoints, one per credit value. Checkpoint i sits at z 500 * i:
        // Checkpoint2 is at z 1000 with credit 20 and has Content2 with children Content2Tree0 to
        // Content2Tree2.
        int[] credits = { 30, 20, 20, 20 };
        for (int i = 0; i < credits.Length; i++)
        {
            CheckpointTrigger trigger = Obj("Checkpoint" + i, new Vector3(0, 0, 500 * i)).AddComponent<CheckpointTrigger>();
            trigger.gameObject.AddComponent<Collider>();
            trigger.credit = credits[i];
            trigger.content = Obj("Content" + i);
            for (int j = 0; j < 3; j++) Obj("Content" + i + "Tree" + j, trigger.content);
            // Checkpoints are appended in creation order to the manager's own list, which must
            // already exist once the component is added.
            checkpoints.checkpoints.Add(trigger);
        }
        // Result gets the same music source as the manager, and the level data with its three race
        // levels.
        checkpoints.resultGUI = Result(levels, music);

        // time items
        PickableRacingItem plus = Obj("TimePlus", new Vector3(0, 0, 250)).AddComponent<PickableRacingItem>();
        plus.type = PickableRacingItem.ItemType.timePlus;
        plus.sound = Clip("timeplus");
        plus.gameObject.AddComponent<Collider>();
        PickableRacingItem minus = Obj("TimeMinus", new Vector3(0, 0, 750)).AddComponent<PickableRacingItem>();
        minus.type = PickableRacingItem.ItemType.timeMinus;
        minus.sound = Clip("timeminus");
        minus.gameObject.AddComponent<Collider>();
    }

    // ---- fight and its AR mode ----

    public static void Fight(bool augmentedReality)
    {
        // The level data holds a single entry, named AR or Fight to match the mode.
        LevelDataManager levels = LevelData(augmentedReality ? "AR" : "Fight");
        // The music object starts inactive; the intro movie and the result screen both hold it.
        AudioSource music = Sound("Music", null, false);

        // cameras: the rig follows the player and shakes
        GameObject rig = Obj("CameraRig", new Vector3(0, 3, -8));
        rig.AddComponent<CameraShake2>();
        Camera_Follow_Script follow = rig.AddComponent<Camera_Follow_Script>();
        follow.smoothness = 0.3f;
        // Only CameraThree starts active; CameraTwoTwo is the orthographic one.
        GameObject cameraThree = Add<Camera>("CameraThree", rig).gameObject;
        GameObject cameraOne = Add<Camera>("CameraOne", rig, false).gameObject;
        GameObject cameraTwo = Add<Camera>("CameraTwo", rig, false).gameObject;
        GameObject cameraTwoTwo = Add<Camera>("CameraTwoTwo", rig, false).gameObject;
        cameraTwoTwo.GetComponent<Camera>().isOrthoGraphic = true;
        GameObject arcade = Add<Camera>("ArcadeCamera", rig, false).gameObject;
        // The trigger at x 20 has a collider and holds all five cameras, under the field names the
        // script uses.
        ArcadeCameraScript arcadeTrigger = Obj("ArcadeTrigger", new Vector3(20, 0, 0)).AddComponent<ArcadeCameraScript>();
        arcadeTrigger.gameObject.AddComponent<Collider>();
        arcadeTrigger.acardeCamera = arcade;
        arcadeTrigger.camera_ortho = cameraTwoTwo;
        arcadeTrigger.camera_orthoRT = cameraTwo;
        arcadeTrigger.camera_pers = cameraThree;
        arcadeTrigger.camera_25d = cameraOne;

        // controls
        GameObject stick = Obj("Joystick");
        EasyMobileJoystick joystick = stick.AddComponent<EasyMobileJoystick>();
        // The 200 background and the 80 knob share the center (150, 150), and the knob is a child
        // of the background.
        GUITexture bg = Gui("JoystickBG", 150, 150, stick, 200);
        joystick.imageBG = bg.gameObject;
        joystick.imageJoystick = Gui("JoystickKnob", 150, 150, bg.gameObject, 80).gameObject;
        GUITexture punch = Gui("Punch", 1080, 150);
        GUITexture kick = Gui("Kick", 1200, 250);
        GameObject hpBar = Obj("HPBar");
        GameObject powerBar = Obj("PowerBar");

        // the player
        GameObject player = Obj("Player", null, false);
        player.tag = "Player";
        player.AddComponent<CharacterController>();
        follow.playerObj = player;
        MainCharacter character = player.AddComponent<MainCharacter>();
        GameObject model = Obj("Model", player);
        Animation animation = model.AddComponent<Animation>();
        // The clip names are read from the freshly added MainCharacter's own fields, so the
        // lengths (4 s for death, 2 s for combo) go to whatever names those fields hold by
        // default.
        animation[character.animationDeath].length = 4;
        animation[character.animationCombo].length = 2;
        // MessageProxy on the model points at the player object, the parent that carries
        // MainCharacter.
        model.AddComponent<MessageProxy>().target = player;
        model.AddComponent<SkinnedMeshRenderer>().materials = new[] { new Material { name = "body" }, new Material { name = "head" } };
        foreach (string limb in new[] { "LPunch_trigger", "RPunch_trigger", "LKick_trigger", "RKick_trigger" })
            Obj(limb, new Vector3(0, 1, 1), player).AddComponent<Collider>();
        GameObject detector = Obj("ItemDetector", player);
        detector.AddComponent<Collider>();
        detector.AddComponent<ItemDetector>();
        character.moveJoystick = joystick;
        character.punchButton = punch;
        character.kickButton = kick;
        character.cameraTransform = rig.transform;
        character.respawnPoint = Obj("Respawn").transform;
        character.hpBarPivot = hpBar.transform;
        character.powerBarPivot = powerBar.transform;
        character.punchSound = new[] { Clip("punch") };
        character.kickSound = new[] { Clip("kick") };
        character.missSound = new[] { Clip("miss") };
        character.fallSound = Clip("fall");
        character.comboStartSound = new[] { Clip("combostart") };
        character.injuryShout = new[] { Clip("ouch") };
        character.deathShout = Clip("death");
        character.comboMaterialHead = new Material { name = "combo head" };
        character.comboMaterialBody = new Material { name = "combo body" };
        character.arua = Obj("Aura", player).AddComponent<ParticleEmitter>();
        // The combo intro covers 720 units at the center, has a 3 s "intro" clip and starts
        // inactive.
        GUITexture comboIntro = Gui("ComboIntro", 640, 360, null, 720);
        comboIntro.gameObject.AddComponent<Animation>()["intro"].length = 3;
        comboIntro.gameObject.active = false;
        character.comboIntro = comboIntro;
        character.effectHit = new[] { Prefab("HitEffect") };
        character.effectHit2 = new[] { Prefab("HitEffect2") };
        character.effectCombo = Prefab("ComboEffect");
        GameObject focus = Prefab("FocusEffect");
        // FocusEffect and its material are added after Prefab, so they are on the object at the
        // time the character's field is set.
        focus.AddComponent<FocusEffect>().material = new Material { name = "focus" };
        character.effectFocus = focus;

        // the intro movie, the fight menu's intro object
        GameObject intro = Obj("Intro");
        intro.AddComponent<AudioSource>();
        start_movie_script movie = intro.AddComponent<start_movie_script>();
        movie.player_control = player;
        movie.music = music.gameObject;
        movie.movieGUI = Gui("MovieGUI", 640, 360, null, 720);
        // The movie's two textures cover the same 720 area at the screen center.
        movie.movieBG = Gui("MovieBG", 640, 360, null, 720);

        // the fight menu
        Fight_StreetMenuController menu = Add<Fight_StreetMenuController>("FightMenu");
        // The mode flag picks the menu type, and each round gets 60 for time.
        menu.type = augmentedReality ? Fight_StreetMenuController.GameType.augmentedReality : Fight_StreetMenuController.GameType.standard;
        menu.time = 60;
        // Pause and Camera have the same names and places as the race HUD's buttons.
        menu.pauseBtn = Gui("Pause", 1220, 660);
        menu.cameraBtn = Gui("Camera", 1100, 660);
        menu.resumeBtn = Gui("Resume", 640, 480);
        menu.restartBtn = Gui("Restart", 640, 360);
        menu.quitBtn = Gui("Quit", 640, 240);
        // The pause group is the three buttons just made, in Resume, Restart, Quit order.
        menu.pauseMenuGroup = new[] { menu.resumeBtn, menu.restartBtn, menu.quitBtn };
        menu.gameoverRestartBtn = Gui("GameOverRestart", 520, 300);
        menu.gameoverQuitBtn = Gui("GameOverQuit", 760, 300);
        menu.gameOverGUI = new[] { menu.gameoverRestartBtn.gameObject, menu.gameoverQuitBtn.gameObject };
        // The two game over buttons and the game over status start inactive.
        foreach (GameObject go in menu.gameOverGUI) go.active = false;
        menu.statusGameOver = Gui("StatusGameOver", 640, 360);
        menu.statusGameOver.gameObject.active = false;
        menu.timerDisplayObj = Obj("Timer");
        // TimeText is a child of Timer, so showing or hiding Timer in inGameGUI covers the text
        // too.
        Text("TimeText", 640, 680, menu.timerDisplayObj);
        menu.cameraOne = cameraOne;
        menu.cameraTwo = cameraTwo;
        menu.cameraTwo_Two = cameraTwoTwo;
        menu.cameraThree = cameraThree;
        menu.acardeCamera = arcade;
        menu.animationObj = intro;
        // inGameGUI holds the timer, both bars and the Pause and Camera buttons; gameControlGUI
        // holds the joystick and the punch and kick buttons.
        menu.inGameGUI = new[] { menu.timerDisplayObj, hpBar, powerBar, menu.pauseBtn.gameObject, menu.cameraBtn.gameObject };
        menu.gameControlGUI = new[] { stick, punch.gameObject, kick.gameObject };
        menu.leftStick = stick;
        menu.stageEndGUI = Obj("StageEnd", null, false);
        menu.gameoverSound = Clip("gameover");
        menu.resultGUI = Result(levels, music);

        // items, an obstacle and a spawn trigger
        string[] items = { "LifeHalf", "LifeFull", "ComboHalf", "ComboFull" };
        for (int i = 0; i < items.Length; i++)
        {
            PickableItem item = Obj(items[i], new Vector3(2 * i - 3, 0, 4)).AddComponent<PickableItem>();
            item.type = (PickableItem.ItemType)i;
            item.sound = Clip("pick");
            item.gameObject.AddComponent<Collider>();
        }
        GameObject obstacle = Obj("Obstacle", new Vector3(0, 1, 2));
        obstacle.AddComponent<Collider>();
        // The crate's rigidbody is kinematic, and its intact mesh and material are set beside the
        // broken ones that HittableObstacle holds.
        obstacle.AddComponent<Rigidbody>().isKinematic = true;
        obstacle.AddComponent<MeshFilter>().mesh = new Mesh { name = "crate" };
        obstacle.AddComponent<Renderer>().sharedMaterial = new Material { name = "crate" };
        HittableObstacle hittable = obstacle.AddComponent<HittableObstacle>();
        hittable.brokenMesh = new Mesh { name = "broken crate" };
        hittable.brokenMaterial = new Material { name = "broken crate" };
        hittable.sound = Clip("crash");
        hittable.effect = Prefab("Debris");
        EnemySpawnTrigger spawn = Obj("SpawnTrigger", new Vector3(10, 0, 0)).AddComponent<EnemySpawnTrigger>();
        spawn.target = Obj("Gate");
        // The gate gets a 1 s "open" clip, and the trigger at x 10 is set to its Animation action.
        spawn.target.AddComponent<Animation>()["open"].length = 1;
        spawn.action = EnemySpawnTrigger.Action.Animation;

        // Only the AR mode gets the target builder.
        if (augmentedReality) TargetBuilder();
    }

    static UserDefinedTargetEventHandlerUDT.Button Button(string name, float x, float y)
    {
        // Each button is a default 100 square texture wrapped in the handler's Button type.
        return new UserDefinedTargetEventHandlerUDT.Button { texture = Gui(name, x, y) };
    }

    static void TargetBuilder()
    {
        GameObject builder = Obj("TargetBuilder");
        // This is the only place a UserDefinedTargetBuildingBehaviour is added, so the host's
        // "quality" command has a builder to find only in the AR scene.
        builder.AddComponent<UserDefinedTargetBuildingBehaviour>();
        UserDefinedTargetEventHandlerUDT udt = builder.AddComponent<UserDefinedTargetEventHandlerUDT>();
        udt.instructionPage = new UserDefinedTargetEventHandlerUDT.InstructionPage
        {
            instruction = Gui("Instruction", 640, 400, null, 500),
            btnOK = Button("OK", 640, 120),
        };
        udt.scanPage = new UserDefinedTargetEventHandlerUDT.ScanPage
        {
            btnInstruction = Button("Help", 100, 620),
            btnScan = Button("Scan", 1180, 360),
            btnSkip = Button("Skip", 1180, 480),
            cameraFrame = Gui("CameraFrame", 640, 360, null, 400),
            warningMessage = Text("Warning", 640, 600),
            warningPanel = Gui("WarningPanel", 640, 600, null, 60),
            bottomMessage = Text("BottomMessage", 640, 40),
            bottomPanel = Gui("BottomPanel", 640, 40, null, 60),
        };
        udt.skipPage = new UserDefinedTargetEventHandlerUDT.SkipPage
        {
            btnYes = Button("Yes", 520, 300),
            btnNo = Button("No", 760, 300),
            centerMessage = Text("SkipMessage", 640, 420),
            centerPanel = Gui("SkipPanel", 640, 420, null, 60),
        };
        GameObject template = Obj("ImageTargetTemplate");
        template.AddComponent<ImageTargetBehaviour>().TrackableName = "Target";
        template.AddComponent<TrackableEventHandlerUDT>();
        // The template field is read back from the object after its components are added, and the
        // template's TrackableName is "Target".
        udt.ImageTargetTemplate = template.GetComponent<ImageTargetBehaviour>();
    }
}
