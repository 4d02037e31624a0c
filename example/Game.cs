// The start: does the engine's part for the game's scripts. It builds the menu and the level as their
// scenes would hold them, loads the level and passes each typed command on as a button click.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public static class Game
{
    /// <summary>
    /// Arguments go to Start as KEY=VALUE pairs; after that, each stdin line is one command, until
    /// end of input ends the loop and the program.
    /// </summary>
    public static void Main(string[] args)
    {
        Start(args);
        string line;
        while ((line = Console.ReadLine()) != null)
            Command(line);
    }

    /// <summary>Saves each KEY=VALUE argument in PlayerPrefs, then loads the level.</summary>
    public static void Start(params string[] args)
    {
        // Index 0 is the menu and 1 the level: LoadLevel(1) below picks the level by index, and
        // LoadLevel(string) looks scenes up by these names. A load replaces every object with the
        // ones the builder makes.
        Engine.scenes = new (string, Action)[] { ("MenuScene", BuildMenu), ("Level", BuildLevel) };
        Application.identifier = "com.example.robotcar";
        foreach (string arg in args)
        {
            // Each argument needs an '=': with none, pair has one element and pair[1] throws. The
            // limit of 2 keeps any later '=' in the value, so a=b=c saves "b=c" under a.
            string[] pair = arg.Split('=', 2);
            // The engine's GetInt only returns values stored as ints, so numbers must go in
            // through SetInt: "TotalBomb=5" reads back as 5, while "SelectedHeroName=FlashRed" is
            // kept as a string.
            if (int.TryParse(pair[1], out int number))
                PlayerPrefs.SetInt(pair[0], number);
            else
                PlayerPrefs.SetString(pair[0], pair[1]);
        }
        // LoadLevel only marks the level as pending. This Frame builds the level, wakes its shown
        // objects and runs each enabled script's Start and first Update.
        Application.LoadLevel(1);
        Engine.Frame();
    }

    /// <summary>
    /// A button's name clicks it; `wait SECONDS` lets game time pass; `kill NAME` destroys the first
    /// active object whose name starts with NAME, as the enemies' own scripts would.
    /// </summary>
    public static void Command(string line)
    {
        string[] words = line.Trim().Split(' ');
        // DeclaredOnly limits the lookup to the manager's own public instance methods, so
        // inherited members such as Invoke are no buttons. A button is invoked with no arguments.
        MethodInfo button = typeof(RobotControllerManager).GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        // wait and kill are tested first, so they win over a manager method of the same name. The
        // invariant culture parses "0.5" the same in any locale, and Run rounds the seconds to
        // whole 1/64 s frames.
        if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            Engine.Run(seconds);
        else if (words[0] == "kill" && words.Length == 2 && Engine.Find(words[1]))
            UnityEngine.Object.Destroy(Engine.Find(words[1]));
        else if (button != null && RobotControllerManager._instance)
            button.Invoke(RobotControllerManager._instance, null);
        else
            Console.WriteLine("unknown command: " + line);
        // Every command is followed by a frame, even an unknown one. So a load that a button asked
        // for happens here, and zero-delay calls run before the next command.
        Engine.Frame();
    }

    /// <summary>
    /// The object enters the engine's object list, and shown false makes a hidden template or
    /// panel. Scenes are built while the engine is loading, so nothing here prints or wakes.
    /// </summary>
    static GameObject Make(string name, bool shown, float x = 0, float z = 0)
    {
        GameObject g = new GameObject(name);
        g.SetActive(shown);
        g.transform.position = new Vector3(x, 0, z);
        return g;
    }

    static GameObject Make<T>(string name, bool shown, float x = 0, float z = 0) where T : Component, new()
    {
        GameObject g = Make(name, shown, x, z);
        g.AddComponent<T>();
        return g;
    }

    /// <summary>
    /// Places("Tank", 60) gives SpawnTank1 at (-10, 0, 60), SpawnTank2 at (0, 0, 60) and SpawnTank3
    /// at (10, 0, 60).
    /// </summary>
    static GameObject[] Places(string name, float z)
    {
        return new[] { Make("Spawn" + name + 1, true, -10, z), Make("Spawn" + name + 2, true, 0, z), Make("Spawn" + name + 3, true, 10, z) };
    }

    static void BuildMenu()
    {
        LockerUnlockerChecker menu = Make("Menu", true).AddComponent<LockerUnlockerChecker>();
        menu.alLocks = new GameObject[13];
        for (int i = 0; i < menu.alLocks.Length; i++)
            menu.alLocks[i] = Make("Lock" + i, true);
    }

    static void BuildLevel()
    {
        // ScoreScript must share the manager's object, because YouWin finds the manager with
        // GetComponent on its own object.
        RobotControllerManager m = Make<ScoreScript>("Manager", true).AddComponent<RobotControllerManager>();
        m.player = Make<Animator>("Robot", false);
        m.player.AddComponent<FPSInputController>().enabled = false;
        m._Car = Make<Animator>("FlashCar", false);
        m.bullet = Make<Rigidbody>("Bullet", false);
        m.gernadeMissile = Make<Rigidbody>("GrenadeMissile", false);
        m.flashMissile = Make<Rigidbody>("FlashMissile", false);
        m.rightBulletPoint = Make("RightBulletPoint", true, 1, 1);
        m.leftBulletPoint = Make("LeftBulletPoint", true, -1, 1);
        m.rightBulletPointCar = Make("RightBulletPointCar", true, 1, 2);
        m.leftBulletPointCar = Make("LeftBulletPointCar", true, -1, 2);
        m.bulletForce = 40;
        m.btnBulletFire = Make("FireButton", true);
        m.btnMissileFire = Make("MissileButton", true);
        m.btnTransform = Make("TransformButton", true);
        m.objectivePanel = Make("ObjectivePanel", true);
        m.hudPanel = Make("HudPanel", true);
        m.pausePanel = Make("PausePanel", false);
        m.missionCompletePanel = Make("MissionCompletePanel", false);
        m.failedPanel = Make("FailedPanel", false);
        m.RobotControllerUI = Make("RobotControls", false);
        m.FlashControllerUI = Make("FlashControls", false);
        m.messagePanel = Make("MessagePanel", false);
        m.bombPurchasedPanel = Make("MissileOfferPanel", false);
        m.rateUsPanel = Make("RateUsPanel", false);
        m.mesgLabel = Make<Text>("MessageLabel", true).GetComponent<Text>();
        m.totalGrenadeLabel_Iron = Make<Text>("RobotMissileLabel", true).GetComponent<Text>();
        m.totalGrenadeLabel_Flash = Make<Text>("FlashMissileLabel", true).GetComponent<Text>();
        m.hudBgContainer = Make<Image>("Hud", true).GetComponent<Image>();
        m.huds = new[] { new Sprite { name = "FlashHud" }, new Sprite { name = "RobotHud" } };
        m.trnasformationEffects = new[] { Make("TransformEffect0", false), Make("TransformEffect1", false) };
        m.allPunchKickColliders = new[] { Make<BoxCollider>("RightHand", true), Make<BoxCollider>("LeftHand", true), Make<BoxCollider>("RightFoot", true), Make<BoxCollider>("LeftFoot", true) };
        foreach (GameObject hit in m.allPunchKickColliders)
            hit.GetComponent<BoxCollider>().enabled = false;
        m.AppleAppId = "1234567890";

        // The camera looks along x, so its forward differs from the car's.
        GameObject camera = Make<Camera>("Main Camera", true, 0, -5);
        camera.tag = "MainCamera";
        // The engine's rotation maps forward (0, 0, 1) to (1, 0, 0). With bulletForce 40,
        // camera-aimed shots fly at (40, 0, 0), while the car, at identity, faces (0, 0, 1).
        camera.transform.rotation = new Quaternion(0, 0.70710677f, 0, 0.70710677f);

        SoundPlayerScript sounds = Make("Sounds", true).AddComponent<SoundPlayerScript>();
        sounds.listnerr = Make<AudioSource>("Listener", true);
        // Each public AudioClip field gets a clip named after the field, so a played sound prints
        // "sound " plus the field name. punchAndKick is an array, not an AudioClip field, so it is
        // filled next.
        foreach (FieldInfo field in typeof(SoundPlayerScript).GetFields())
            if (field.FieldType == typeof(AudioClip))
                field.SetValue(sounds, new AudioClip { name = field.Name });
        sounds.punchAndKick = new[] { new AudioClip { name = "punch" }, new AudioClip { name = "kick" } };

        GameObject level = Make<TimerScript>("Level", true);
        level.GetComponent<TimerScript>().enabled = false;
        LevelSevenController l = level.AddComponent<LevelSevenController>();
        l.lvlData = Make("LevelData", false);
        l.smallEnemyBots = new[] { Make("SmallBotA", false), Make("SmallBotB", false) };
        l.smallBotPos = Places("Bot", 40);
        l.allTankPos = Places("Tank", 60);
        l.tank = Make("Tank", false);
        l.tank.tag = "Tank";
        l._playerRobot = m.player;
        l.allPlayerPositions = Places("Player", 5);
        l.GientRobot = Make("GientRobot", false, 0, 80);
        l.totNumOfEnemiesNeedToGenerate = 3;
        l.roundTime = 90;
    }
}
