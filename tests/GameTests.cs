/*
 * Each test starts the game with KEY=VALUE preferences through Game.Start and drives it with the
 * same command strings a player would type. It then checks both object state and the lines the
 * engine prints, which are captured by redirecting Console into a writer. The engine, PlayerPrefs,
 * Time and Application are static, so Start first resets what an earlier test may have changed,
 * and the load destroys the previous scene. Each load builds a new manager, so tests read it
 * through its static instance instead of keeping it. Game time passes only through wait commands
 * and the one frame after every command.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

// One class, so the tests run one at a time: the engine's state is static.
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the writer starts empty per test. It still
    /// gathers every Start within one test.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    static RobotControllerManager m => RobotControllerManager._instance;

    void Start(params string[] args)
    {
        Console.SetOut(output);
        // Static state outlives a test: an earlier one may have left timeScale at 0, the iPhone
        // platform or no network.
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        Application.platform = RuntimePlatform.Android;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Game.Start(args);
    }

    static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Game.Command(command);
    }

    /// <summary>
    /// Counts output lines equal to line as a whole. Regex.Escape makes the parentheses of
    /// "Bullet(Clone)" and the '?' of a URL match literally, and \r? accepts Windows line ends.
    /// </summary>
    int Count(string line) => Regex.Matches(output.ToString(), "^" + Regex.Escape(line) + "\r?$", RegexOptions.Multiline).Count;

    static bool[] Colliders() => m.allPunchKickColliders.Select(c => c.GetComponent<BoxCollider>().enabled).ToArray();

    [Fact]
    public void LevelStartsTheSavedFormWithItsMissilesAndHud()
    {
        Start();
        Assert.True(m.player.activeSelf);
        Assert.False(m._Car.activeSelf);
        Assert.True(m.RobotControllerUI.activeSelf);
        Assert.Equal("3", m.totalGrenadeLabel_Iron.text);
        Assert.Equal("RobotHud", m.hudBgContainer.sprite.name);
        Assert.False(m.rateUsPanel.activeSelf);

        Start("SelectedHeroName=FlashRed", "TotalBomb=5");
        Assert.True(m._Car.activeSelf);
        Assert.False(m.player.activeSelf);
        Assert.True(m.FlashControllerUI.activeSelf);
        Assert.Equal("5", m.totalGrenadeLabel_Flash.text);
        Assert.Equal("FlashHud", m.hudBgContainer.sprite.name);
    }

    [Fact]
    public void EveryThirdLevelAsksForARating()
    {
        // Levels 3 and 6 both ask, which makes it every third level.
        Start("SelectedLevel=3");
        Assert.True(m.rateUsPanel.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Run("NotNow");
        Assert.False(m.rateUsPanel.activeSelf);
        Assert.Equal(1, Time.timeScale);

        Start("SelectedLevel=6");
        Run("Rate");
        Assert.False(m.rateUsPanel.activeSelf);
        Assert.Equal(1, Time.timeScale);
        // The line must match whole, so the URL has to end right at the identifier set by
        // Game.Start.
        Assert.Equal(1, Count("open URL https://play.google.com/store/apps/details?id=" + Application.identifier));
        Application.platform = RuntimePlatform.IPhonePlayer;
        Run("Rate");
        Assert.Contains("viewContentsUserReviews?id=" + m.AppleAppId + "&", output.ToString());
    }

    [Fact]
    public void PunchAndKickSwitchTheHitCollidersOnForASecond()
    {
        Start();
        Run("Punch");
        // The regex accepts either numbered trigger and either sound, but the sound must be on the
        // line right after the trigger.
        Assert.Matches("Robot trigger Punch[12]\r?\n(sound punch|sound kick)", output.ToString());
        Assert.All(Colliders(), Assert.True);
        // Each command adds one frame after its own. Punch plus wait 0.95 (round(60.8) = 61
        // frames) give 1 + 61 + 1 = 63 frames of 1/64 s, just under a second after the click. wait
        // 0.05 then adds 3 + 1 more, which passes it.
        Run("wait 0.95");
        Assert.All(Colliders(), Assert.True);
        Run("wait 0.05");
        Assert.All(Colliders(), Assert.False);

        Run("Kick");
        Assert.Matches("Robot trigger Kick[12]", output.ToString());
        Assert.All(Colliders(), Assert.True);
        Run("Jump", "FlashAttack");
        Assert.Equal(1, Count("sound JumpSound"));
        Assert.Equal(1, Count("Robot trigger Jump"));
        Assert.Equal(1, Count("Robot trigger flashAttack"));
    }

    [Fact]
    public void FireShootsFourteenBulletsAlongTheCameraAndHidesTheButtonASecond()
    {
        Start();
        Run("Fire");
        Assert.False(m.btnBulletFire.activeSelf);
        Assert.True(ButtonClicks.isFireBtnPressed);
        Run("wait 0.9");
        Assert.False(m.btnBulletFire.activeSelf);
        Run("wait 0.1");
        Assert.True(m.btnBulletFire.activeSelf);
        Assert.False(ButtonClicks.isFireBtnPressed);
        // Camera forward is (1, 0, 0), so with bulletForce 40 the expected line is "Bullet(Clone)
        // velocity (40, 0, 0)".
        Assert.Equal(14, Count("Bullet(Clone) velocity " + Camera.main.transform.forward * m.bulletForce));
        Assert.Equal(7, Count("sound bulletShootSound"));

        Start("SelectedHeroName=Flash");
        m.rightBulletPointCar.transform.rotation = Camera.main.transform.rotation;
        Run("Fire_Car", "wait 1", "GernadeFire");
        // Find skips the hidden Bullet template, so it returns the first live Bullet(Clone).
        Assert.Equal(m.rightBulletPointCar.transform.rotation, Engine.Find("Bullet").transform.rotation);
        // Guards the next check: if the forwards were equal, car-aimed and camera-aimed bullets
        // would print the same velocity.
        Assert.NotEqual(Camera.main.transform.forward, m._Car.transform.forward);
        // The car faces (0, 0, 1), so its bullets fly at (0, 0, 40).
        Assert.Equal(14, Count("Bullet(Clone) velocity " + m._Car.transform.forward * m.bulletForce));
        Assert.Equal(1, Count("GrenadeMissile(Clone) velocity " + Camera.main.transform.forward * m.bulletForce));
    }

    [Fact]
    public void TransformSwapsRobotAndCarWithOneOfEachEffect()
    {
        Start();
        Run("TransformFromOneToAnother", "Jump");
        Assert.True(m._Car.activeSelf);
        Assert.False(m.player.activeSelf);
        Assert.True(m.FlashControllerUI.activeSelf);
        Assert.False(m.RobotControllerUI.activeSelf);
        Assert.Equal(1, Count("FlashCar trigger Jump"));
        Assert.Equal(1, Count("TransformEffect0(Clone) spawned at (0, 0, 0)"));
        Assert.Equal(1, Count("TransformEffect1(Clone) spawned at (0, 0, 0)"));

        Run("TransformFromOneToAnother", "Jump");
        Assert.True(m.player.activeSelf);
        Assert.False(m._Car.activeSelf);
        Assert.True(m.RobotControllerUI.activeSelf);
        Assert.False(m.FlashControllerUI.activeSelf);
        Assert.Equal(1, Count("Robot trigger Jump"));
        Assert.Equal(2, Count("TransformEffect0(Clone) spawned at (0, 0, 0)"));
        Assert.Equal(2, Count("TransformEffect1(Clone) spawned at (0, 0, 0)"));
        Assert.Equal(2, Count("sound transformSound"));
    }

    [Fact]
    public void MissileLeavesHalfASecondLaterAndSavesTheCount()
    {
        Start("TotalBomb=1");
        // Missile plus wait 0.4 pass 1 + 26 + 1 = 28 frames, which is 0.4375 s. wait 0.1 adds 6 +
        // 1 frames, reaching 35 frames or about 0.547 s, so the launch falls between the two
        // checks.
        Run("Missile", "wait 0.4");
        Assert.Equal(1, Count("Robot trigger Gernade"));
        Assert.False(m.btnMissileFire.activeSelf);
        Assert.Equal(0, Count("GrenadeMissile(Clone) velocity " + Camera.main.transform.forward * m.bulletForce));
        Run("wait 0.1");
        Assert.Equal(1, Count("GrenadeMissile(Clone) velocity " + Camera.main.transform.forward * m.bulletForce));
        Assert.Equal(0, PlayerPrefs.GetInt("TotalBomb"));
        Assert.Equal("0", m.totalGrenadeLabel_Iron.text);
        Run("wait 1.9");
        Assert.False(m.btnMissileFire.activeSelf);
        Run("wait 0.1");
        Assert.True(m.btnMissileFire.activeSelf);

        Start("SelectedHeroName=Flash", "TotalBomb=1");
        Run("Missile", "wait 0.5");
        Assert.Equal(1, Count("FlashMissile(Clone) velocity " + Camera.main.transform.forward * m.bulletForce));
        Assert.Equal("0", m.totalGrenadeLabel_Flash.text);
    }

    [Fact]
    public void WithNoMissilesARewardAdGivesTwoMore()
    {
        // TotalBomb is saved as the int 0, so GetInt reads 0 and not its default.
        Start("TotalBomb=0");
        Run("Missile");
        Assert.True(m.bombPurchasedPanel.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, Count("Robot trigger Gernade"));
        Run("WatchVideo");
        Assert.False(m.bombPurchasedPanel.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, Count("ad shown"));
        Assert.Equal(2, PlayerPrefs.GetInt("TotalBomb"));
        Assert.Equal("2", m.totalGrenadeLabel_Iron.text);

        Start("TotalBomb=0");
        Run("TransformFromOneToAnother", "Missile", "WatchVideo");
        Assert.Equal("2", m.totalGrenadeLabel_Flash.text);

        Start("TotalBomb=0");
        // Set after Start, because Start resets it; the next test's Start restores it.
        Application.internetReachability = NetworkReachability.NotReachable;
        Run("Missile", "WatchVideo");
        Assert.True(m.messagePanel.activeSelf);
        Assert.Contains("internet", m.mesgLabel.text);
        Assert.Equal(0, PlayerPrefs.GetInt("TotalBomb"));
        Run("Ok", "Missile", "CancelWatchVideoPanel");
        Assert.False(m.messagePanel.activeSelf);
        Assert.False(m.bombPurchasedPanel.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PauseFreezesTimeAndTheSceneButtonsLoadTheirScenes()
    {
        Start();
        // Pause sets timeScale to 0, so each frame's deltaTime is 1/64 × 0 = 0 and the engine
        // clock stands still. wait 2 therefore passes no game time, and the punch's colliders stay
        // on until a second passes after Resume.
        Run("Pause", "Punch", "wait 2");
        Assert.True(m.pausePanel.activeSelf);
        Assert.False(m.hudPanel.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(1, Count("ad shown"));
        Assert.All(Colliders(), Assert.True);
        Run("Resume", "wait 1");
        Assert.False(m.pausePanel.activeSelf);
        Assert.True(m.hudPanel.activeSelf);
        Assert.All(Colliders(), Assert.False);

        RobotControllerManager before = m;
        Run("Pause", "Replay");
        Assert.Equal(2, Count("scene Level loaded"));
        Assert.NotSame(before, m);
        Assert.Equal(1, Time.timeScale);
        MenuHandler.isNextChapterCalled = true;
        Run("Home");
        Assert.Equal(0, Application.loadedLevel);
        Assert.False(MenuHandler.isNextChapterCalled);

        Start();
        Run("Next");
        // The menu has loaded twice in this test: once by Home above and once by Next.
        Assert.Equal(2, Count("scene MenuScene loaded"));
    }

    [Fact]
    public void OkOnTheObjectiveHandsInputToTheRobot()
    {
        Start();
        // Set to 0 so the check below shows that Ok_obj restores it.
        Time.timeScale = 0;
        Assert.False(m.player.GetComponent<FPSInputController>().enabled);
        Run("Ok_obj");
        Assert.False(m.objectivePanel.activeSelf);
        Assert.True(m.player.GetComponent<FPSInputController>().enabled);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void LevelSevenBringsTanksBotsAndTheBossThenTheWin()
    {
        Start("SelectedLevel=4", "NoOfLevelsCleared=2");
        LevelSevenController level = Engine.Find("Level").GetComponent<LevelSevenController>();
        // 7 minus the level's 3 gives 4.
        int mostBots = 7 - level.totNumOfEnemiesNeedToGenerate;
        // Assert.Equal compares both order and count, and the hidden Tank template is skipped. So
        // there must be exactly one spawned tank per position, created in the order of the
        // positions.
        Assert.Equal(level.allTankPos.Select(p => p.transform.position), GameObject.FindGameObjectsWithTag("Tank").Select(t => t.transform.position));
        Run("wait 0.2");
        Assert.Contains(m.player.transform.position, level.allPlayerPositions.Select(p => p.transform.position));

        // '.' matches the bot's letter, so clones of both SmallBotA and SmallBotB count.
        int Bots() => Regex.Matches(output.ToString(), @"SmallBot.\(Clone\) spawned").Count;
        Run("wait 5");
        Assert.Equal(0, Bots());
        Run("kill Tank", "wait 1");
        Assert.Equal(1, Bots());
        Run("wait 10");
        Assert.Equal(mostBots, Bots());
        Assert.False(level.GientRobot.activeSelf);

        Run("kill Tank", "wait 1");
        Assert.True(level.GientRobot.activeSelf);
        Assert.False(m.missionCompletePanel.activeSelf);
        Run("kill GientRobot", "wait 1");
        Assert.True(m.missionCompletePanel.activeSelf);
        Assert.False(m.hudPanel.activeSelf);
        Assert.Equal(4, PlayerPrefs.GetInt("NoOfLevelsCleared"));

        // Replaying level 2 with 5 cleared leaves the count at 5, because YouWin only raises it.
        Start("SelectedLevel=2", "NoOfLevelsCleared=5");
        Run("kill Tank", "kill Tank", "wait 6", "kill GientRobot", "wait 1");
        Assert.True(m.missionCompletePanel.activeSelf);
        Assert.Equal(5, PlayerPrefs.GetInt("NoOfLevelsCleared"));
    }

    [Fact]
    public void TheLevelFailsWhenTheRoundTimeRunsOutUnlessItWasWon()
    {
        Start();
        float roundTime = Engine.Find("Level").GetComponent<LevelSevenController>().roundTime;
        Run("wait " + (roundTime - 0.1f));
        Assert.False(m.failedPanel.activeSelf);
        Run("wait 0.1");
        Assert.True(m.failedPanel.activeSelf);
        Assert.False(m.hudPanel.activeSelf);

        Start();
        // The win disables the timer, so waiting a full round more does not fail the level.
        Run("kill Tank", "kill Tank", "wait 6", "kill GientRobot", "wait 1", "wait " + roundTime);
        Assert.True(m.missionCompletePanel.activeSelf);
        Assert.False(m.failedPanel.activeSelf);
    }

    [Fact]
    public void TheMenuUnlocksClearedLevelsAndTheNextButNeverTheLast()
    {
        Start("NoOfLevelsCleared=5");
        Run("Home");
        // With 5 cleared, locks 0 to 5 are gone: the cleared levels and the next.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, Enumerable.Range(0, 13).Where(i => !LockerUnlockerChecker.instance.alLocks[i].activeSelf));

        Start("NoOfLevelsCleared=12");
        Run("Home");
        // With 12 cleared, lock 12 would be the next, yet it stays shown, since the last lock is
        // never opened.
        Assert.Equal(new[] { 12 }, Enumerable.Range(0, 13).Where(i => LockerUnlockerChecker.instance.alLocks[i].activeSelf));
    }

    [Fact]
    public void EverySoundPlaysAsAOneShotOnTheListener()
    {
        Start();
        SoundPlayerScript sounds = SoundPlayerScript.instance;
        // Each method declared on SoundPlayerScript is called. A method that takes a parameter is
        // handed enemyHitSound, which the test then expects to hear twice.
        foreach (MethodInfo play in typeof(SoundPlayerScript).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            play.Invoke(sounds, play.GetParameters().Length == 0 ? null : new object[] { sounds.enemyHitSound });
        // Every AudioClip field must sound at least once; BuildLevel names each clip after its
        // field.
        foreach (FieldInfo clip in typeof(SoundPlayerScript).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            Assert.NotEqual(0, Count("sound " + clip.Name));
        Assert.Equal(2, Count("sound enemyHitSound"));
        Assert.Equal(1, Count("sound stopped"));
    }
}
