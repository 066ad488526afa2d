/*
 * Runs the game's behaviour checks in xUnit. Each test builds a level with Level.Build, either
 * directly or through Play, and drives it with waits, clicks, sent messages and direct calls. It
 * then asserts on GameController, bots, pickups, PlayerPrefs and UI texts. The constructor resets
 * PlayerPrefs, the static kill count and the random seed before every test. Parallel runs are off
 * because the tests share PlayerPrefs, Time.timeScale, static fields and singleton instances. Bot
 * reads the gc field that Play or a test sets, so a level must be built before Bot is called.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One short test a job, in the scene that the example builds.
public class GameTests
{
    /// <summary>
    /// The level under test. Play and some tests assign it, and Bot takes its bot prefab from it.
    /// </summary>
    GameController gc;

    /// <summary>
    /// xUnit makes a new instance for each test, so this reset runs before every test and no
    /// PlayerPrefs, kill count or random sequence leaks from an earlier one.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        GameController.GlobalKills = 0;
        Random.InitState(1);
    }

    // A level past its tutorial, running, with no bots made on the timer.
    GameController Play()
    {
        // A level built with this flag set opens without the tutorial screen, so time is not
        // frozen at 0 (compare the second build in the first test).
        PlayerPrefs.SetInt("TutorialReaded", 1);
        gc = Level.Build();
        gc.botMax = 0;
        return gc;
    }

    // A bot made from the level's prefab, after its first frame.
    BotController Bot(float x, float z)
    {
        // The bot is placed at height 0, with x and z giving its distance from the player in the
        // flat scene the tests use.
        BotController bot = Object.Instantiate(gc.bot[0], new Vector3(x, 0f, z), Quaternion.identity).GetComponent<BotController>();
        Level.Wait(0.05f);
        return bot;
    }

    static string Text(string name)
    {
        // GameObject.Find returns only active objects, so a missing or hidden text fails here with
        // a NullReferenceException rather than an assertion.
        return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text;
    }

    [Fact]
    public void LevelStartReadsPrefsAndShowsTheTutorialOnlyOnce()
    {
        PlayerPrefs.SetInt("money", 30);
        PlayerPrefs.SetInt("difficulty", 1);
        PlayerPrefs.SetInt("startweapon", 1);
        // With difficulty 1 the level is expected to give 2 lives, hide the third life icon and
        // plan 3 waves of 5 bots. It also reads startweapon and shows the money as the score.
        gc = Level.Build();
        Assert.Equal(2, gc.Lives);
        Assert.False(gc.LiveIcons[2].activeSelf);
        Assert.Equal(5, gc.BotsPerWave);
        Assert.Equal(3, gc.TotalWaves);
        Assert.Equal(1, gc.playerWeapons.currentWeaponId);
        Assert.Equal("30", Text("Score"));
        Assert.True(gc.ScreenTutorial.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // The second build has no TutorialReaded set by the test, so the first build must have
        // stored that the tutorial was seen.
        gc = Level.Build();
        Assert.False(gc.ScreenTutorial.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void CountdownShowsMinutesAndSecondsAndItsIcons()
    {
        PlayerPrefs.SetInt("money", 70);
        Play();
        // 70 money becomes a countdown of 70 seconds, shown as 1:10.
        Assert.Equal("1:10", Text("Time"));
        Level.Wait(65.5f);
        // 70 - 65.5 = 4.5 seconds remain, and the text is expected to drop the fraction, giving
        // 0:04.
        Assert.Equal("0:04", Text("Time"));
        Assert.True(gc.TimeIsOn.activeSelf);
        Level.Wait(5f);
        Assert.Equal("0:00", Text("Time"));
        Assert.False(gc.TimeIsOn.activeSelf);
        Assert.True(gc.TimeIsOff.activeSelf);
    }

    [Fact]
    public void KillsScoreAndTheFourthOpensTheSuperReward()
    {
        Play();
        // Each shot kill is expected to add 10 to the score and to timeScore: three kills give 30,
        // with a bonus text of +10.
        for (int i = 0; i < 3; i++) gc.EarnScoreForKill(GameController.KillType.shot);
        Assert.Equal("+10", Text("Bonus"));
        Assert.Equal("30", Text("Score"));
        Assert.Equal("3", Text("Kills"));
        Assert.Equal(30f, gc.timeScore, 1);
        Assert.False(gc.ScreenSuperReward.activeSelf);
        // A fourth kill of any type opens the super reward and freezes time.
        gc.EarnScoreForKill(GameController.KillType.melee);
        Assert.True(gc.ScreenSuperReward.activeSelf);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void RewardsThroughTheCheatThePanelAndTheRejectedAd()
    {
        Play();
        gc.ScreenSuperReward.SetActive(true);
        // The cheat is expected to add 100 to the score, save it as money and close the reward
        // screen.
        Level.Click("Cheat", "AddMoney", "100");
        Assert.Equal(100, gc.Score);
        Assert.Equal(100, PlayerPrefs.GetInt("money"));
        Assert.False(gc.ScreenSuperReward.activeSelf);
        // Time is frozen again so that closing the panel can be seen to restore the time scale to
        // 1.
        gc.SetPause(false);
        gc.ScreenSuperReward.SetActive(true);
        gc.CloseSuperRewardPanel();
        Assert.False(gc.ScreenSuperReward.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        gc.RewardRejected();
        Assert.Equal("missiontrigger1", GBNHZshow.Instance.shown.Last());
    }

    [Fact]
    public void MissionsForAScriptedLevelAndALaterOne()
    {
        Play();
        // Level 2 is expected to select missions[1], open the shop, allow 15 bots and hide the
        // first joystick canvas.
        gc.currentLevel = 2;
        Level.Click("GameController", "LoadMission");
        Assert.True(gc.missions[1].activeSelf);
        Assert.True(gc.SHOP.activeSelf);
        Assert.Equal(15, gc.botMax);
        Assert.Equal("KILL 25 ENEMIES IN 120 SECONDS", Text("MissionInfo"));
        Assert.Equal("KILLS 0/25 TIME 120", Text("PlayerMission"));
        Assert.False(gc.joy1.GetComponent<Canvas>().enabled);
        gc.SetPause(true);
        // The miss object is expected to show by 2.9 seconds after resuming and to be gone by 3.1.
        Level.Wait(2.9f);
        Assert.True(gc.miss.activeSelf);
        Level.Wait(0.2f);
        Assert.False(gc.miss.activeSelf);
        // Level 21 switches to a survival mission that makes its 14 bots around the player.
        gc.currentLevel = 21;
        gc.LoadMission();
        Assert.Equal(14, gc.botMax);
        Assert.True(gc.MakeBotArroundPlayer);
        Assert.Equal("SURVIVE!", Text("MissionInfo"));
        Assert.Equal("SURVIVE", Text("PlayerMission"));
    }

    [Fact]
    public void ClosingTheShopOpensTheTutorTwice()
    {
        // Each run builds a new level and closes its shop. The tutor is expected in runs 0 and 1,
        // while the tutor pref reads 1, 0 and then -1.
        for (int run = 0; run < 3; run++)
        {
            Play();
            gc.LoadMission();
            Level.Click("GameController", "CloseShop");
            Assert.False(gc.SHOP.activeSelf);
            Assert.Equal(run < 2, gc.tutor.activeSelf);
            Assert.Equal(1 - run, PlayerPrefs.GetInt("tutor"));
        }
        // A fourth close on the same level, after the tutor has stopped showing, is expected to
        // leave GAME inactive.
        gc.LoadMission();
        gc.CloseShop();
        Assert.False(gc.GAME.activeSelf);
    }

    [Fact]
    public void APurchaseIsSavedAndReadByTheNextLevelStart()
    {
        PlayerPrefs.SetInt("money", 60);
        Play();
        gc.LoadMission();
        // Buying item 1 with 60 money leaves 10, so it costs 50. Buying it again is expected to
        // leave the money unchanged.
        Level.Click("Shop", "Buy", "1");
        Assert.Equal("10", Text("ShopMoney"));
        Level.Click("Shop", "Buy", "1");
        Assert.Equal("10", Text("ShopMoney"));
        gc.CloseShop();
        // The next level start is expected to equip the bought weapon and show the 10 money that
        // was left.
        Play();
        Assert.Equal(1, gc.playerWeapons.currentWeaponId);
        Assert.Equal(10, gc.Score);
    }

    [Fact]
    public void PauseTogglesLivePlayersTimeAndJoysticks()
    {
        Play();
        FirstPersonController controls = gc.FPScontroller;
        // SetPause(false) stops play and SetPause(true) resumes it, toggling the controller, the
        // joystick canvas and the time scale.
        gc.SetPause(false);
        Assert.False(controls.enabled);
        Assert.False(gc.joy2.GetComponent<Canvas>().enabled);
        Assert.Equal(0f, Time.timeScale);
        gc.SetPause(true);
        Assert.True(controls.enabled);
        Assert.True(gc.joy2.GetComponent<Canvas>().enabled);
        // When the player's health is 0, resuming is expected to leave the controls disabled.
        gc.player.GetComponent<Player>().health = 0;
        controls.enabled = false;
        gc.SetPause(true);
        Assert.False(controls.enabled);
    }

    [Fact]
    public void PickingUpAWeaponThroughTheTriggerAndTheButton()
    {
        Play();
        // Entering the pickup's trigger shows the pick-up button and leaving it hides the button.
        Level.Send("PickUp", "OnTriggerEnter", "FPSController");
        Assert.True(gc.PickUpItemsButton.activeSelf);
        Level.Send("PickUp", "OnTriggerExit", "FPSController");
        Assert.False(gc.PickUpItemsButton.activeSelf);
        Level.Send("PickUp", "OnTriggerEnter", "FPSController");
        Level.Click("GameController", "BTN_PickUp");
        Weapon pistol = gc.playerWeapons.weapons[1];
        Assert.Equal(1, gc.playerWeapons.currentWeaponId);
        Assert.Equal(10, pistol.bulletsInMag);
        // The scene starts with one spawned pickup. Taking it empties the list and gives the
        // pistol its 10 bullets.
        Assert.Empty(LevelController.instance.WeaponSpawnPoints);
        Assert.False(gc.PickUpItemsButton.activeSelf);
        pistol.bulletsInMag = 9;
        // A second pistol pickup with 3 ammo is picked up while 9 bullets are in the mag. The ammo
        // is swapped: the mag gets 3 and the pickup left behind holds 9.
        LevelController.instance.SpawnNewWeapon(1, 3, new Vector3(2f, 0f, 0f));
        gc.CheckIfCanPickUpSomething(1, LevelController.instance.WeaponSpawnPoints[0]);
        gc.BTN_PickUp();
        Assert.Equal(3, pistol.bulletsInMag);
        Assert.Equal(9, LevelController.instance.WeaponSpawnPoints.Single().GetComponent<PickUpWeapon>().Ammo);
    }

    [Fact]
    public void DelayedAdsShowTheAdAndTheButtonsEvenWhilePaused()
    {
        Play();
        // Time is frozen before the delay, yet after 5 seconds the buttons show and a "win" entry
        // is recorded, so the delay runs even with a time scale of 0.
        gc.SetPause(false);
        gc.DelayedAds(5f);
        Level.Wait(4.9f);
        Assert.False(gc.ShowTheseButtonsAfterTime[0].activeSelf);
        Level.Wait(0.2f);
        Assert.True(gc.ShowTheseButtonsAfterTime[0].activeSelf);
        Assert.Equal("win", GBNHZshow.Instance.shown.Last());
    }

    [Fact]
    public void MenuReplayAndLinkSaveTheMoneyAndAskForTheirScenes()
    {
        PlayerPrefs.SetInt("money", 42);
        Play();
        gc.SetPause(false);
        // Leaving for the menu is expected to request the "menu" scene and restore the time scale
        // to 1.
        gc.LoadMenu();
        Assert.Equal("menu", Application.lastLevel);
        Assert.Equal(1f, Time.timeScale);
        // Replay is expected to save timeScore as whole money, so 7.5 is stored as 7, and to
        // request scene "1".
        gc.timeScore = 7.5f;
        gc.Replay();
        Assert.Equal("1", Application.lastLevel);
        Assert.Equal(7, PlayerPrefs.GetInt("money"));
        Level.Click("GameController", "OpenGameURL", "market://details");
        Assert.Equal("market://details", Application.lastURL);
    }

    [Fact]
    public void BotsSpawnOnTheirTimerAroundThePlayerUpToBotMax()
    {
        Play();
        // With botMax 2 the first bot is expected about 20 units from the player by 2.05 seconds,
        // and the second within the next 10 seconds.
        gc.botMax = 2;
        Level.Wait(2.05f);
        BotController first = Object.FindObjectOfType<BotController>();
        Assert.InRange(Vector3.Distance(first.transform.position, gc.player.position), 19.5f, 20.01f);
        Level.Wait(10f);
        Assert.Equal(2, Object.FindObjectsOfType<BotController>().Length);
        Assert.Equal(2, gc.botNum);
        // A bot running to the player while off the NavMesh is expected to be destroyed within a
        // frame and counted off botNum.
        first.state = BotController.BotState.RunToPlayer;
        first.GetComponent<NavMeshAgent>().isOnNavMesh = false;
        Level.Wait(0.05f);
        Assert.True(first == null);
        Assert.Equal(1, gc.botNum);
    }

    [Fact]
    public void FinalScreenShowsKillsAndTheCountdown()
    {
        PlayerPrefs.SetInt("money", 65);
        Play();
        // 65 money minus the 0.05 seconds waited leaves 64.95 seconds, shown as 1:04 next to the 3
        // kills.
        gc.Kills = 3;
        gc.ScreenWin.SetActive(true);
        Level.Wait(0.05f);
        Assert.Equal("3", Text("FinalKills"));
        Assert.Equal("1:04", Text("FinalScores"));
    }

    [Fact]
    public void AGunUserRunsToThePlayerThenStopsAndFires()
    {
        Play();
        // A gun user 25 units away is expected to close in by at least 3 units in a second. Within
        // 3 more seconds it should stop and wound the player.
        BotController bot = Bot(0f, 25f);
        Level.Wait(1f);
        Assert.Equal(BotController.BotState.RunToPlayer, bot.state);
        Assert.True(bot.transform.position.z < 22f);
        Level.Wait(3f);
        Assert.Equal(BotController.BotState.AttackPlayer, bot.state);
        Assert.True(bot.GetComponent<NavMeshAgent>().isStopped);
        Assert.True(gc.player.GetComponent<Player>().health < 100);
    }

    [Fact]
    public void AMeleeUserClosesIn()
    {
        Play();
        BotController bot = Bot(0f, 14f);
        // Switching to weapon 0 makes the bot a melee user. It is expected to get within 4.5 units
        // and keep moving, without damaging the player in 6 seconds.
        bot.weapons.ChangeWeaponToZERO();
        Level.Wait(6f);
        Assert.InRange(Vector3.Distance(bot.transform.position, gc.player.position), 0f, 4.5f);
        Assert.False(bot.GetComponent<NavMeshAgent>().isStopped);
        Assert.Equal(100, gc.player.GetComponent<Player>().health);
    }

    [Fact]
    public void ABotWithAnEmptyGunFetchesTheNearestPickUp()
    {
        Play();
        // This pickup goes in at index 1 because the scene's own pickup holds index 0. At x 42 it
        // is the nearest one to a bot placed at x 40.
        LevelController.instance.SpawnNewWeapon(1, 4, new Vector3(42f, 0f, 0f));
        GameObject nearest = LevelController.instance.WeaponSpawnPoints[1];
        BotController bot = Bot(40f, 0f);
        bot.weapons.weapons[1].bulletsInMag = 0;
        Level.Wait(5f);
        Assert.Equal(1, bot.weapons.currentWeaponId);
        Assert.Equal(4, bot.weapons.weapons[1].bulletsInMag);
        Assert.DoesNotContain(nearest, LevelController.instance.WeaponSpawnPoints);
    }

    [Fact]
    public void TheHandStunsABotAndASecondStunKillsItWithAMeleeScore()
    {
        Play();
        BotController bot = Bot(0f, 1.5f);
        // A hand hit at 1.5 units is expected to stun the bot. The bot turns gray, falls back to
        // weapon 0 and drops its gun as a pickup with 10 ammo.
        Level.Click("FPSController", "Fire");
        Assert.Equal(BotController.BotState.Stunned, bot.state);
        Assert.Same(bot.Gray, bot.Mrenderer.sharedMaterial);
        Assert.Equal(0, bot.weapons.currentWeaponId);
        Assert.Equal(10, LevelController.instance.WeaponSpawnPoints.Last().GetComponent<PickUpWeapon>().Ammo);
        Vector3 held = bot.transform.position;
        Level.Wait(1f);
        Assert.Equal(held, bot.transform.position);
        // Hitting the stunned bot again is expected to kill it for a melee score of 10, and the
        // bot is destroyed by the next frame.
        gc.playerWeapons.Fire();
        Assert.Equal(1, gc.Kills);
        Assert.Equal(10, gc.Score);
        Level.Wait(0.05f);
        Assert.True(bot == null);
    }

    [Fact]
    public void ThePlayersShotKillsABotAndScores()
    {
        PlayerPrefs.SetInt("startweapon", 1);
        Play();
        Bot(0f, 6f);
        // Two Fire calls with the starting pistol are expected to give one kill and 10 score,
        // leaving 9 bullets in the mag.
        gc.playerWeapons.Fire();
        gc.playerWeapons.Fire();
        Assert.Equal(1, gc.Kills);
        Assert.Equal(10, gc.Score);
        Assert.Equal(9, gc.playerWeapons.weapons[1].bulletsInMag);
    }

    [Fact]
    public void ADeadBotDropsItsWeaponCountsOffAndFreesItsBodyParts()
    {
        Play();
        // The sound value is set before the deaths so the screams take 0.3 as their volume. It is
        // restored afterwards because the field is static and shared with later tests.
        LANRIDORScripts.MenuManager.soundValue = 0.3f;
        BotController[] bots = { Bot(0f, 20f), Bot(0f, -20f), Bot(20f, 0f) };
        Assert.Equal(3, gc.botNum);
        foreach (BotController b in bots) b.Death();
        LANRIDORScripts.MenuManager.soundValue = 1f;
        Assert.Equal(0, gc.botNum);
        // Four pickups: the scene's own one plus a dropped gun from each of the three bots.
        Assert.Equal(4, LevelController.instance.WeaponSpawnPoints.Count);
        GameObject head = bots[0].DeadBodyParts[0];
        Level.Wait(0.05f);
        Assert.True(bots[0] == null);
        // The head outlives its bot, moved under LevelController, and is expected to be gone
        // within 5 seconds.
        Assert.True(head.activeSelf);
        Assert.Same(LevelController.instance.transform, head.transform.parent);
        AudioSource[] screams = Object.FindObjectsOfType<AudioSource>().Where(a => a.gameObject.name == "Scream").ToArray();
        Assert.NotEmpty(screams);
        Assert.All(screams, a => Assert.Equal(0.3f, a.volume));
        Level.Wait(5f);
        Assert.True(head == null);
    }

    [Fact]
    public void WavesEndAndTheLevelIsWonUnlessEndless()
    {
        Play();
        // With default prefs, three deaths end the first wave and the sixth death shows the win
        // screen. A "win" entry is recorded about a second later.
        for (int i = 0; i < 3; i++) LevelController.instance.BotDies(null);
        Assert.Equal(1, gc.Wave);
        Assert.False(gc.ScreenWin.activeSelf);
        for (int i = 0; i < 3; i++) LevelController.instance.BotDies(null);
        Assert.True(gc.ScreenWin.activeSelf);
        Level.Wait(1.1f);
        Assert.Equal("win", GBNHZshow.Instance.shown.Last());
        PlayerPrefs.SetInt("endlessmode", 1);
        Play();
        // In endless mode, nine deaths reach wave 3 and no win screen is shown.
        for (int i = 0; i < 9; i++) LevelController.instance.BotDies(null);
        Assert.Equal(3, gc.Wave);
        Assert.False(gc.ScreenWin.activeSelf);
    }

    [Fact]
    public void GlassBreaksOnlyFromLayerEleven()
    {
        Play();
        // A trigger from the player leaves the pane whole. A collision from the Stone object
        // replaces it with shards.
        Level.Send("Window", "OnTriggerEnter", "FPSController");
        Assert.True(GameObject.Find("Pane") != null);
        Level.Send("Window", "OnCollisionEnter", "Stone");
        Assert.True(GameObject.Find("Pane") == null);
        Assert.True(GameObject.Find("Shards") != null);
    }

    [Fact]
    public void VolumeFollowsTheSlider()
    {
        Play();
        // The music volume is expected to follow the slider value by the next frame.
        GameObject.Find("VolumeSlider").GetComponent<UnityEngine.UI.Slider>().value = 0.25f;
        Level.Wait(0.05f);
        Assert.Equal(0.25f, GameObject.Find("Music").GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void FlagsShowWithTextsOrAMappingAndAClickChangesTheLanguage()
    {
        Play();
        LanridorAllCountryFlags flags = LanridorAllCountryFlags.instance;
        // Only the first three flags are shown, and the frame starts on the first one.
        Assert.Equal(new[] { true, true, true, false }, flags.allFlags.Select(f => f.gameObject.activeSelf));
        Assert.Same(flags.allFlags[0], flags.ramka.myCountryFlag);
        gc.playerController.missionFlag_Kills = true;
        // Clicking the Russian flag switches the language and refreshes the mission text. The
        // frame is expected on that flag a frame later, and the choice carries over to the next
        // level start.
        Level.Click("FlagRussian", "Click");
        Assert.Equal("ru", LANRIDORLocalization.Instance.language);
        Assert.Equal("KILLS 0/0", Text("PlayerMission"));
        Level.Wait(0.05f);
        Assert.Equal(flags.allFlags[1].transform.position, flags.ramka.transform.position);
        Play();
        Assert.Equal("ru", LANRIDORLocalization.Instance.language);
        Assert.Equal("FlagRussian", LanridorAllCountryFlags.instance.ramka.myCountryFlag.gameObject.name);
    }

    [Fact]
    public void ThePluginStartsOnlyOnAndroidOnTheUiThread()
    {
        // Calls to AndroidJavaClass are recorded in a static list, so the list is cleared first to
        // count only this test's calls.
        AndroidJavaClass.calls.Clear();
        Play();
        Assert.Empty(AndroidJavaClass.calls);
        Application.platform = RuntimePlatform.Android;
        Play();
        // The platform is set back before asserting so that a failed assertion cannot leave later
        // tests running as Android. The single recorded call must end in a run on the current
        // activity.
        Application.platform = RuntimePlatform.LinuxPlayer;
        Assert.EndsWith(".run(com.unity3d.player.UnityPlayer.currentActivity)", Assert.Single(AndroidJavaClass.calls));
    }
}
