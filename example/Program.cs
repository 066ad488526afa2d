// The start: builds the level scene and does the engine's part, turning typed lines into frames,
// UI button clicks and physics messages, and printing the HUD after each line.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Object = UnityEngine.Object;

public static class Level
{
    /// <summary>
    /// Length in seconds of each frame that Wait runs; a wait of 0.12 runs frames of 0.05, 0.05 and
    /// 0.02.
    /// </summary>
    public const float Frame = 0.05f;

    /// <summary>
    /// Parenting comes before SetActive so that activeInHierarchy takes in the parent. Under an
    /// inactive parent such as Prefabs, the object and any component added to it later get no
    /// Awake, OnEnable or Update until the parent is activated or the object is copied out.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Print lists a label only once its text is non-empty.
    /// </summary>
    static Text Label(string name, GameObject parent = null)
    {
        return Make(name, parent).AddComponent<Text>();
    }

    // Weapon 0 is the empty hand, 1 a pistol.
    static WeaponController Arm(GameObject holder, int weaponId)
    {
        // ChangeWeaponTo runs last because it needs the weapons array, and it leaves only the
        // chosen weapon's object active.
        WeaponController controller = holder.AddComponent<WeaponController>();
        Weapon hand = Make("Hand", holder).AddComponent<Weapon>();
        hand.weaponType = Weapon.WeaponType.melee;
        // Range 2 keeps the hand's ray short; the pistol keeps Weapon's default type,
        // PhysicalBullets (the enum's first value), and its range of 50.
        hand.range = 2f;
        Weapon pistol = Make("Pistol", holder).AddComponent<Weapon>();
        // Both magazine values are 10, so the pistol starts full.
        pistol.bulletsInMag = pistol.bulletsMagSize = 10;
        controller.weapons = new[] { hand, pistol };
        controller.ChangeWeaponTo(weaponId);
        return controller;
    }

    // Unloads whatever scene there was, builds the level and runs its first frame.
    public static GameController Build()
    {
        Engine.Clear();
        // Templates live under this inactive object, so they get no Awake, Start or Update and are
        // skipped by Find and FindObjectsOfType. Instantiate gives a copy no parent, so each copy
        // comes out active and wakes.
        GameObject prefabs = Make("Prefabs", null, false);

        GameObject fps = Make("FPSController");
        fps.tag = "Player";
        // Layer 8 is the player's here, 9 the bot's and 11 the stone's further down.
        fps.layer = 8;
        fps.AddComponent<Collider>();
        fps.AddComponent<FirstPersonController>();
        fps.AddComponent<Player>();
        PlayerController playerController = fps.AddComponent<PlayerController>();
        playerController.MissionText = Label("PlayerMission");

        GameObject bot = Make("Bot", prefabs);
        bot.layer = 9;
        bot.AddComponent<Collider>();
        bot.AddComponent<NavMeshAgent>();
        BotController botController = bot.AddComponent<BotController>();
        botController.weapons = Arm(bot, 1);
        botController.animator = bot.AddComponent<Animator>();
        botController.Mrenderer = bot.AddComponent<Renderer>();
        botController.Red = botController.Mrenderer.sharedMaterial = new Material { name = "Red" };
        botController.Gray = new Material { name = "Gray" };
        // A mask of layers 8 and 10: 256 + 1024 = 1280.
        botController.NotSolid = 1 << 8 | 1 << 10;
        // The body parts start inactive under the bot, each with a Rigidbody.
        botController.DeadBodyParts = new[] { Make("Head", bot, false), Make("Body", bot, false) };
        foreach (GameObject part in botController.DeadBodyParts) part.AddComponent<Rigidbody>();
        botController.sndDeath = Make("Scream", prefabs);
        botController.sndDeath.AddComponent<AudioSource>();

        GameObject levelObject = Make("LevelController");
        LevelController level = levelObject.AddComponent<LevelController>();
        // SetNewLevel shows one of these two layouts, picked as level % 2.
        level.Levels = new[] { Make("Layout1", levelObject), Make("Layout2", levelObject) };
        level.WeaponPrefab = Make("WeaponPickUp", prefabs);
        level.WeaponPrefab.AddComponent<PickUpWeapon>();
        // A pickup already lying in the scene at (5, 0, -5): a fully loaded pistol, listed as a
        // spawn point from the start like those SpawnNewWeapon adds.
        GameObject lying = Make("PickUp");
        lying.transform.position = new Vector3(5f, 0f, -5f);
        PickUpWeapon pickUp = lying.AddComponent<PickUpWeapon>();
        pickUp.WeaponId = 1;
        pickUp.FullyLoaded = true;
        level.WeaponSpawnPoints.Add(lying);

        // The GameController object is active, so its Awake and OnEnable run inside AddComponent,
        // before any field below is set; its Start waits for the Engine.Step at the end, when all
        // fields are set.
        GameController gc = Make("GameController").AddComponent<GameController>();
        gc.FPScontroller = fps.GetComponent<FirstPersonController>();
        gc.player = fps.transform;
        gc.playerController = playerController;
        gc.playerWeapons = Arm(fps, 0);
        gc.ScoreText = Label("Score");
        gc.TimeScoreText = Label("Time");
        gc.TimeIsOn = Make("TimeIsOn");
        gc.TimeIsOff = Make("TimeIsOff");
        gc.KillCounterText = Label("Kills");
        gc.LiveIcons = new[] { Make("Life1"), Make("Life2"), Make("Life3") };
        gc.botMax = 3;
        gc.MakeBotArroundPlayer = true;
        gc.botAddDelay = 2f;
        gc.radius = 20f;
        gc.bot = new[] { bot };
        gc.currentLevel = 1;
        gc.missions = new GameObject[6];
        // Six mission objects, Mission1 to Mission6, all inactive at first.
        for (int i = 0; i < 6; i++) gc.missions[i] = Make("Mission" + (i + 1), null, false);
        gc.ScreenTutorial = Make("ScreenTutorial", null, false);
        gc.ScreenWin = Make("ScreenWin", null, false);
        FinalScreenScores final = gc.ScreenWin.AddComponent<FinalScreenScores>();
        final.Kills = Label("FinalKills", gc.ScreenWin);
        final.Scores = Label("FinalScores", gc.ScreenWin);
        // CloseButton sits hidden inside ScreenWin.
        gc.ShowTheseButtonsAfterTime = new[] { Make("CloseButton", gc.ScreenWin, false) };
        gc.ScreenLose = Make("ScreenLose", null, false);
        gc.ScreenSuperReward = Make("ScreenSuperReward", null, false);
        gc.MissionInfo = Label("MissionInfo");
        gc.tutor = Make("Tutor", null, false);
        gc.GAME = Make("GAME", null, false);
        // The shop lives under the inactive GAME object, so it and its money label stay out of the
        // HUD until GAME is activated.
        Shop shop = Make("Shop", gc.GAME).AddComponent<Shop>();
        // Prices go by weapon id: the hand is free and the pistol costs 50.
        shop.prices = new[] { 0, 50 };
        shop.MoneyText = Label("ShopMoney", shop.gameObject);
        gc.SHOP = Make("SHOP", null, false);
        gc.joy1 = Make("Joystick1");
        gc.joy1.AddComponent<Canvas>();
        gc.joy2 = Make("Joystick2");
        gc.joy2.AddComponent<Canvas>();
        gc.miss = Make("MissionBanner");
        gc.miss1 = Label("Banner1", gc.miss);
        gc.miss2 = Label("Banner2", gc.miss);
        gc.PickUpItemsButton = Make("PickUpButton", null, false);
        // The Text is added after the behaviour, on the same object, where AddScore finds it with
        // GetComponent.
        Make("Bonus").AddComponent<BonusMoneyForKillVisualize>().gameObject.AddComponent<Text>();
        Make("Cheat").AddComponent<LANRIDORCheatGUI>();

        LANRIDORLocalization localization = Make("Localization").AddComponent<LANRIDORLocalization>();
        // Two codes, en and ru, have texts; the mapper holds a single pair, uk to ru.
        localization.languages.Add("en");
        localization.languages.Add("ru");
        localization.currentCountriesCodeMapper.Add("uk", "ru");
        GameObject flagsObject = Make("Flags");
        LanridorAllCountryFlags flags = flagsObject.AddComponent<LanridorAllCountryFlags>();
        flags.ramka = Make("Ramka").AddComponent<LanridorCountryRamka>();
        SystemLanguage[] countries = { SystemLanguage.English, SystemLanguage.Russian, SystemLanguage.Ukrainian, SystemLanguage.German };
        flags.allFlags = new LanridorCountryFlag[countries.Length];
        for (int i = 0; i < countries.Length; i++)
        {
            flags.allFlags[i] = Make("Flag" + countries[i], flagsObject).AddComponent<LanridorCountryFlag>();
            flags.allFlags[i].myCountry = countries[i];
            // The flags stand in a row at x = 0 to 3 in the order of countries, so English is at 0
            // and German at 3.
            flags.allFlags[i].transform.position = new Vector3(i, 0f, 0f);
        }

        Make("TCManager").AddComponent<TCManager>();
        GameObject window = Make("Window");
        window.transform.position = new Vector3(0f, 0f, -30f);
        BreakableGlass glass = window.AddComponent<BreakableGlass>();
        glass.Glass = Make("Pane", window);
        glass.GlassShards = Make("Shards", window, false);
        // The stone stands 1 unit from the window along z (-31 against -30) and is on its own
        // layer, 11.
        GameObject stone = Make("Stone");
        stone.layer = 11;
        stone.transform.position = new Vector3(0f, 0f, -31f);
        stone.AddComponent<Collider>();
        Slider slider = Make("VolumeSlider").AddComponent<Slider>();
        slider.value = 0.5f;
        GameObject music = Make("Music");
        music.AddComponent<AudioSource>();
        music.AddComponent<CopyVolumeFromSlider>().slider = slider;

        // A zero-length first frame: every active, enabled behaviour gets Start and one Update,
        // and Time.time stays at 0.
        Engine.Step(0f);
        return gc;
    }

    // Runs the game for that long, frame by frame.
    public static void Wait(float seconds)
    {
        // Frames last Frame seconds, with a shorter last one. The 0.0001 margin keeps float
        // rounding from adding a near-zero frame, and a wait of zero or less runs no frame.
        for (; seconds > 0.0001f; seconds -= Frame) Engine.Step(Math.Min(seconds, Frame));
    }

    // As a UI button does: calls a public method of a behaviour on that object.
    public static void Click(string objectName, string method, string argument = null)
    {
        // Only active objects are found; a missing object makes Find return null and this line
        // throw, which Main reports. The first method met across the object's behaviours, in
        // order, that has this name is invoked: it must take one parameter when an argument is
        // given and none otherwise.
        foreach (MonoBehaviour b in GameObject.Find(objectName).GetComponents<MonoBehaviour>())
            foreach (MethodInfo m in b.GetType().GetMethods())
                if (m.Name == method && m.GetParameters().Length == (argument == null ? 0 : 1))
                {
                    // The argument text is converted to the parameter's type with the invariant
                    // culture, so "click Shop Buy 1" passes the int 1.
                    m.Invoke(b, argument == null ? null : new[] { Convert.ChangeType(argument, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) });
                    return;
                }
        throw new ArgumentException("no " + method + " on " + objectName);
    }

    // As the physics engine does: OTHER is the collider, or the collision for OnCollision messages.
    public static void Send(string objectName, string message, string other)
    {
        GameObject o = GameObject.Find(other);
        // For "send PickUp OnTriggerEnter FPSController", PickUpWeapon gets the player's Collider,
        // whose tag is Player; a message starting with OnCollision gets a new Collision holding
        // the other object instead.
        GameObject.Find(objectName).SendMessage(message, message.StartsWith("OnCollision") ? new Collision { gameObject = o } : (object)o.GetComponent<Collider>());
    }

    public static void Main()
    {
        Build();
        Print();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Empty entries are dropped so that repeated spaces don't shift the words; a blank
            // line gives no words and only reprints the HUD.
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                // Any other form, such as wait without a number, prints the usage.
                if (w.Length == 2 && w[0] == "wait") Wait(float.Parse(w[1], CultureInfo.InvariantCulture));
                else if (w.Length >= 3 && w[0] == "click") Click(w[1], w[2], w.Length > 3 ? w[3] : null);
                else if (w.Length == 4 && w[0] == "send") Send(w[1], w[2], w[3]);
                else if (w.Length > 0) Console.WriteLine("wait SECONDS | click OBJECT METHOD [ARGUMENT] | send OBJECT MESSAGE OTHER");
            }
            catch (Exception e)
            {
                // A failing command prints only the exception's type and message; the loop goes on
                // and the HUD is still printed.
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
            Print();
        }
    }

    /// <summary>
    /// Prints one line: each active Text with non-empty text as name=text, then each active bot's
    /// state and position, which Vector3.ToString rounds to one decimal.
    /// </summary>
    static void Print()
    {
        string hud = "HUD:";
        foreach (Text t in Object.FindObjectsOfType<Text>())
            if (t.text.Length > 0) hud += " " + t.gameObject.name + "=" + t.text;
        foreach (BotController b in Object.FindObjectsOfType<BotController>())
            hud += " | bot " + b.state + " at " + b.transform.position;
        Console.WriteLine(hud);
    }
}
