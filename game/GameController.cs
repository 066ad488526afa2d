/*
 * Runs one play session of a level: Start loads saved money, level, difficulty and mode from
 * PlayerPrefs, derives lives, bots per wave and wave count from difficulty, and passes them to
 * LevelController. Each frame Update counts down timeScore, redraws its minutes:seconds text when
 * the whole second changes, tries to spawn a bot whenever the spawn timer runs out, and runs a
 * delayed ad countdown on unscaled time. Kills and rewards raise Score and timeScore, and
 * timeScore is what gets written back as money when leaving. Pausing works through Time.timeScale,
 * the Player components and the joystick canvases, while a list of nearby weapon points drives the
 * pickup button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

    /// <summary>
    /// Passed to EarnScoreForKill; both kinds pay the same amount there.
    /// </summary>
    public enum KillType
    {
        melee,
        shot
    }

    /// <summary>
    /// Starts at a value the rounded timer does not normally hold, so the first UpdateTimeScore
    /// call sees a change and draws the timer text and icons.
    /// </summary>
    private int timeScoreRoundOld = -100;
    private int timeScoreRound;


    public UnityStandardAssets.Characters.FirstPerson.FirstPersonController FPScontroller;

    /// <summary>
    /// Level and Difficulty are loaded from PlayerPrefs in Start, and EndlessMode from the
    /// "endlessmode" key.
    /// </summary>
    public int Level;
    public int Difficulty;
    public bool EndlessMode; 


    public int Score; //общий бабос
    public int ScoreInThisRun; 
    public int Kills;
    /// <summary>
    /// Static, so it keeps counting across scene loads in the same run of the program.
    /// </summary>
    public static int GlobalKills;

    public int Wave; //current wave id
    public int TotalWaves; //total waves in level
    /// <summary>
    /// Set in Start to 3 + 2 * Difficulty; for example Difficulty 2 gives 7.
    /// </summary>
    public int BotsPerWave; //bots to spawn in every wave

    public Transform player;
    public PlayerController playerController;
    public WeaponController playerWeapons;

    /// <summary>
    /// Set from Difficulty in Start and used as the count of LiveIcons to show.
    /// </summary>
    public int Lives;

    //GUI
    public Text ScoreText;
    public Text TimeScoreText;
    public GameObject TimeIsOn, TimeIsOff;
    public Text KillCounterText;
    public GameObject[] LiveIcons;

    public int botMax;
    public int botNum;
    /// <summary>
    /// Counts down in Update; when it drops below zero a spawn is attempted and it is reset to
    /// botAddDelay.
    /// </summary>
    float botAddTimer;
    public bool MakeBotArroundPlayer;
    public float botAddDelay;
    public float radius;

    public GameObject[] bot;
    /// <summary>
    /// Counts down by game time and is shown as m:ss; kills add 10 and rewards add their amount,
    /// and the truncated value is saved as "money", so it also serves as the stored money.
    /// </summary>
    public float timeScore = 5.0f;

    //missions
    public int currentLevel;
    public int location;
    public GameObject[] missions;

    public GameObject ScreenTutorial;
    public GameObject ScreenWin;
    public GameObject ScreenLose;
    public GameObject ScreenSuperReward;

    public GameObject[] ShowTheseButtonsAfterTime;

    /// <summary>
    /// Set by DelayedAds and counted down in unscaled time, so the countdown still runs while
    /// Time.timeScale is 0.
    /// </summary>
    bool delay;
    float delayTime;
    int i;

    public Text MissionInfo;
    public GameObject tutor;
    /// <summary>
    /// Set after the first OpenTutor call, so later calls neither show the tutor nor decrement the
    /// "tutor" counter again.
    /// </summary>
    bool tutorOpened;

    public GameObject GAME;
    public GameObject SHOP;
    /// <summary>
    /// False until the first CloseShop; CloseShop takes a different path once it is true.
    /// </summary>
    public bool shopOpened;

    //Hide joys in SHOP
    public GameObject joy1, joy2;
    public Text miss1, miss2;
    public GameObject miss;

    public GameObject PickUpItemsButton;
    /// <summary>
    /// Weapon points currently in pickup range, kept without duplicates; BTN_PickUp always takes
    /// the first one.
    /// </summary>
    public List<GameObject> items = new List<GameObject>();
    int ObjectsNearby; 

    public GameObject BloodPrefab;

    public void OpenGameURL(string sURL)
    {
        Application.OpenURL(sURL);
    }

    /// <summary>
    /// Lazily finds the scene's GameController and caches it in _instance; if none exists the
    /// result is null and the search runs again on the next access.
    /// </summary>
    public static GameController instance
    {
        get
        {
            if (_instance == null)
            {
                // Find any object of type GameController.
                _instance = FindObjectOfType<GameController>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Each kill adds 10 to Score, ScoreInThisRun and the popup, adds 10 seconds to timeScore, and
    /// counts toward Kills and GlobalKills.
    /// </summary>
    public void EarnScoreForKill(KillType killType) //0=nozh ili katana; 1-pistol
    {
        if (killType == KillType.melee)
        {
            Score += 10;
            ScoreInThisRun += 10;
            BonusMoneyForKillVisualize.instance.AddScore(10); 
        }
        if (killType == KillType.shot)
        {
            Score += 10;
            ScoreInThisRun += 10;
            BonusMoneyForKillVisualize.instance.AddScore(10); 
        }

        timeScore += 10;
        Kills++;

        GlobalKills++;
        // An equality test, so the reward panel appears only when the static count reaches exactly
        // 4, not on every later kill.
        if (GlobalKills == 4)
            ShowSpecialReward(); 

        UpdateKillsAndScoreTexts(); 
    }

    void ShowSpecialReward()
    {
        // Pauses the game (false means not running) before showing the panel, and only when
        // CoolTool.Ads is set.
        if (CoolTool.Ads)
        {
            SetPause(false);
            ScreenSuperReward.SetActive(true);
        }
    }

    /// <summary>
    /// Adds the amount to Score and timeScore and saves money at once; the cast drops the fraction,
    /// e.g. timeScore 37.8 plus 50 saves 87. Then hides the panel and resumes play.
    /// </summary>
    public void SuperReward(int amount)
    {
        Score += amount;
        timeScore += amount;

        PlayerPrefs.SetInt("money", (int)timeScore);
        UpdateKillsAndScoreTexts();
        ScreenSuperReward.SetActive(false);
        SetPause(true);
    }

    /// <summary>
    /// When the time runs out, Update shows the "win" ad and reveals ShowTheseButtonsAfterTime.
    /// </summary>
    public void DelayedAds(float time)
    { 
        delay = true;
        delayTime = time; 
    }

    public void CloseSuperRewardPanel()
    {
        SetPause(true);
        ScreenSuperReward.SetActive(false);
    }
    public void UpdateKillsAndScoreTexts()
    {
        ScoreText.text = Score.ToString(); 
        KillCounterText.text = Kills.ToString();

        // Shows the first Lives icons and hides the rest; with Lives 2 and three icons, icons 0
        // and 1 show and icon 2 is hidden.
        for (i=0; i< LiveIcons.Length; i++)
        {
            if (i<Lives)
            {
                LiveIcons[i].SetActive(true); 
            }else
            {
                LiveIcons[i].SetActive(false); 
            }
        }
    }

    void UpdateTimeScore()
    {
        // Counts down only while positive, so it stops just below zero, where the int cast still
        // reads 0.
        if (timeScore > 0.0f)
            timeScore -= Time.deltaTime;

        // The cast truncates toward zero: 65.7 becomes 65 and -0.01 becomes 0.
        timeScoreRound = (int)timeScore; 


        // The UI is rebuilt only when the whole-second value changes, not every frame.
        if (timeScoreRound != timeScoreRoundOld)
        {


            // TimeIsOn shows while at least one whole second remains; otherwise TimeIsOff.
            if (timeScoreRound > 0)
            {
                TimeIsOn.SetActive(true);
                TimeIsOff.SetActive(false);
            }
            else
            {
                TimeIsOn.SetActive(false);
                TimeIsOff.SetActive(true);
            }

            // Seconds of 10 or more print as they are and smaller ones get a leading zero: 130
            // gives "2:10", 65 gives "1:05".
            if (timeScoreRound % 60 > 9)
            {
                TimeScoreText.text = (timeScoreRound / 60).ToString() + ":" + (timeScoreRound % 60).ToString();

            }
            else
            {
                TimeScoreText.text = (timeScoreRound / 60).ToString() + ":0" + (timeScoreRound % 60).ToString();
            }
        }

        timeScoreRoundOld = timeScoreRound;

    }

	// Use this for initialization
	void Start () {
		// Without the "TutorialReaded" key the game starts paused on the tutorial screen, and the
		// key is saved so later sessions start running.
		if(PlayerPrefs.HasKey("TutorialReaded"))
        {
            SetPause(true);
        }
        else
        {
            SetPause(false); 
            ScreenTutorial.SetActive(true);
            PlayerPrefs.SetInt("TutorialReaded", 1);
        }

        if (MakeBotArroundPlayer)
            botAddTimer = botAddDelay;


        // Score and timeScore both start from saved money; timeScore then drains with time, so
        // leaving without kills saves less than was loaded.
        Score = PlayerPrefs.GetInt("money", 0);
        timeScore = PlayerPrefs.GetInt("money", 0);
        Level = PlayerPrefs.GetInt("level", 0);
        Difficulty = PlayerPrefs.GetInt("difficulty", 0);
        Debug.Log("Loaded level: "+Level+"   Difficulty: "+ Difficulty);

        // Difficulty 0 gives 3 lives, 1 gives 2, any other value gives 1.
        if (Difficulty == 0)
        {
            Lives = 3; 
        }else if (Difficulty == 1)
        {
            Lives = 2; 
        }else
        {
            Lives = 1; 
        }

        // Runs after Lives is set so the life icons match it.
        UpdateKillsAndScoreTexts(); 

        // For Difficulty 1 this gives 5 bots per wave over 3 waves.
        BotsPerWave = 3 + Difficulty * 2;
        TotalWaves = 2 + Difficulty; 

        if (PlayerPrefs.GetInt("endlessmode", 0) == 1)
        {
            EndlessMode = true;
        }
        else
        {
            EndlessMode = false;
        }

        // Needs Level, BotsPerWave, Difficulty and EndlessMode set first, which is why it comes
        // after them.
        LevelController.instance.SetNewLevel(Level, BotsPerWave, Difficulty, EndlessMode); 


        // -1 means no saved start weapon, in which case the weapon is reset with
        // ChangeWeaponToZERO.
        int startWeapon = PlayerPrefs.GetInt("startweapon", -1); 
        if(startWeapon >= 0)
        {
            playerWeapons.ChangeWeaponTo(startWeapon);
        }
        else
        {
            playerWeapons.ChangeWeaponToZERO(); 
        }

        // Raised after all setup so GUI listeners refresh with the loaded values.
        LANRIDOREventManager.TriggerEvent(LANRIDOREvent.UPDATE_GUI); 
    }

    /// <summary>
    /// Started by LoadMission; WaitForSeconds uses scaled time, so while paused the mission banner
    /// stays until play resumes.
    /// </summary>
    IEnumerator Mission()
    {        
        yield return new WaitForSeconds(3.0f);
        miss.SetActive(false);
    }

    static GameController _instance;

    public void OpenTutor()
    { 
        if (!tutorOpened)
        {
            int num = 2;
            // The counter defaults to 2 and drops by one on each call, so the tutor panel (with
            // pause) appears on the first two sessions that reach here; after that the game just
            // resumes.
            if (PlayerPrefs.HasKey("tutor")) num = PlayerPrefs.GetInt("tutor");

            
            if (num > 0)
            { 
                
                tutor.SetActive(true);
                SetPause(false);
            }
            else
            {
                SetPause(true);
            }

            num -= 1;
            PlayerPrefs.SetInt("tutor", num);

            //USED ONLY TO CLOSE TUTOR IF ITS REOPEN AFTER COMPLETE ASSASIN GAME
            tutorOpened = true; 
        }
    }

    public void CloseShop()
    {
        // Both paths save the shop prefs through the object named "Shop"; the first close also
        // opens the tutor and sets shopOpened, while later closes hide GAME as well.
        if(shopOpened)
        {
            SHOP.SetActive(false);
            GameObject.Find("Shop").GetComponent<Shop>().SaveShopPrefs();
            GAME.SetActive(false);
        }
        else
        {
            SHOP.SetActive(false);
            GameObject.Find("Shop").GetComponent<Shop>().SaveShopPrefs();
            OpenTutor();
            shopOpened = true;
        } 
    }

    void StartShop()
    {
        // Shows GAME and the shop, opens the Shop component and pauses the game.
        GAME.SetActive(true);
        GameObject.Find("Shop").GetComponent<Shop>().Open();
        SHOP.SetActive(true);
        SetPause(false);
    }

    public void HideJOY()
    {
        joy1.GetComponent<Canvas>().enabled = false;
        joy2.GetComponent<Canvas>().enabled = false;
    }

    public void ShowJOY()
    {
        joy1.GetComponent<Canvas>().enabled = true;
        joy2.GetComponent<Canvas>().enabled = true;
    }

    /// <summary>
    /// Opens the shop paused, hides the joysticks, then sets spawn limits and mission goals from
    /// currentLevel.
    /// </summary>
    public void LoadMission()
    {
        StartShop();

        HideJOY(); //hide joystik

        string str = string.Empty;

        // Levels 1 to 6 each enable missions[currentLevel - 1] and set their own bot limits, spawn
        // radius, delay and kill or timer goals.
        if (currentLevel <= 6) //custome first missions instructions
        {
            missions[currentLevel - 1].SetActive(true);
            switch (currentLevel)
            {
                case 1:
                    botMax = 10;
                    botNum = 0;
                    MakeBotArroundPlayer = false;
                    radius = 30.0f;
                    botAddDelay = 2.0f;
                    playerController.missionFlag_Kills = true;
                    playerController.missionFlag_KillsNeed = 15;
                    break;
                case 2:
                    botMax = 15;
                    botNum = 0;
                    MakeBotArroundPlayer = false;
                    radius = 30.0f;
                    botAddDelay = 1.0f;
                    playerController.missionFlag_Kills = true;
                    playerController.missionFlag_KillsNeed = 25;
                    playerController.missionFlag_Timer = true;
                    playerController.mission_Timer = 120;
                    break;
                case 3:
                    botMax = 15;
                    botNum = 0;
                    MakeBotArroundPlayer = false;
                    radius = 30.0f;
                    botAddDelay = 3.0f;
                    playerController.missionFlag_Kills = true;
                    playerController.missionFlag_KillsNeed = 45;
                    break;
                case 4:
                    botMax = 20;
                    botNum = 0;
                    MakeBotArroundPlayer = false;
                    radius = 17.0f;
                    botAddDelay = 1.0f;
                    playerController.missionFlag_Kills = true;
                    playerController.missionFlag_KillsNeed = 50;
                    playerController.missionFlag_Timer = true;
                    playerController.mission_Timer = 240;
                    break;
                case 5:
                    botMax = 15;
                    botNum = 0;
                    MakeBotArroundPlayer = false;
                    radius = 17.0f;
                    botAddDelay = 0.7f;
                    playerController.missionFlag_Kills = true;
                    playerController.missionFlag_KillsNeed = 60;
                    break;
                case 6:
                    botMax = 2;
                    botNum = 0;
                    MakeBotArroundPlayer = false;
                    radius = 20.0f;
                    botAddDelay = 0.7f;
                    playerController.missionFlag_Kills = true;
                    playerController.missionFlag_KillsNeed = 100;
                    playerController.missionFlag_Timer = true;
                    playerController.mission_Timer = 260;
                    break;
            }
        }
        else //setup defaults
        {
            // Levels past 6 allow 14 bots at radius 30 with one spawn attempt per second.
            botMax = 14;
            botNum = 0;
            MakeBotArroundPlayer = true;
            radius = 30.0f;
            botAddDelay = 1.0f;
        }
        //show info

        if (playerController.missionFlag_Kills)
        {
            // Builds the banner text; level 2 for example reads "KILL 25 ENEMIES IN 120 SECONDS".
            str = str + "KILL " + playerController.missionFlag_KillsNeed.ToString() + " ENEMIES";
            if (playerController.missionFlag_Timer)
                str = str + " IN " + playerController.mission_Timer.ToString() + " SECONDS";
        }
        // Level 21 sets the survive flag and replaces the text with "SURVIVE!".
        if (currentLevel == 21)
        {
            playerController.survive = true;

            str = "SURVIVE!";
        }
        MissionInfo.text = str;
        miss1.text = str;
        miss2.text = str;
        // Starts the Mission coroutine by name, which hides the banner after three seconds.
        StartCoroutine("Mission"); 

        // Looks up the object named "FPSController" so its PlayerController refreshes the mission
        // GUI.
        GameObject.Find("FPSController").GetComponent<PlayerController>().UpdMissionGUI(); 
    }

    public void LoadMenu()
    {
        // Saves the truncated timeScore as money and resets timeScale so the loaded scene is not
        // left frozen.
        PlayerPrefs.SetInt("money", (int)timeScore);
        Application.LoadLevel("menu");
        Time.timeScale = 1f;
    }

    public void Replay()
    {
        PlayerPrefs.SetInt("money", (int)timeScore);
        // Reloads scene index 1 after saving money.
        Application.LoadLevel(1);
        Time.timeScale = 1f;
    }

    /// <summary>
    /// true resumes (timeScale 1, joysticks shown) and false freezes (timeScale 0, joysticks
    /// hidden); only Player-tagged objects with health above zero are toggled.
    /// </summary>
    public void SetPause(bool running)
    {
        GameObject[] p = GameObject.FindGameObjectsWithTag("Player");
        foreach (GameObject g in p)
        {
            if (g.GetComponent<Player>().health>0)
            g.GetComponent<Player>().SetActive(running);
        }

        if (running)
        {
            Time.timeScale = 1.0f;
            ShowJOY();
        }
        else
        {
            Time.timeScale = 0.0f;
            HideJOY(); 
        }
    }

    public bool CanMakeBot()
    {
        if (botNum < botMax)
        {
            return true;
        }
        else
            return false;
    }

    public void RewardRejected()
    {
        // Shows the "missiontrigger1" ad placement.
        GBNHZshow.Instance.Show("missiontrigger1");
    }

    // Update is called once per frame
    void Update()
    {
        UpdateTimeScore();

        // Each time the spawn delay runs out a bot is made and the delay starts again.
        if ((botAddTimer -= Time.deltaTime) < 0)
        {
            // When MakeBotArroundPlayer is false at Start the timer starts at 0, so the first
            // attempt happens on the first frame; MakeBot itself checks the bot limit.
            MakeBot();
            botAddTimer = botAddDelay;
        }

        if (delay)
        {
            // Unscaled time lets the ad countdown finish while the game is paused.
            delayTime -= Time.unscaledDeltaTime;
            if (delayTime < 0)
            {
                //SHOW AD MODULE
                GBNHZshow.Instance.Show("win");
                //SHOW CLOSE BUT
                for (int i = 0; i < ShowTheseButtonsAfterTime.Length; i++)
                {
                    ShowTheseButtonsAfterTime[i].SetActive(true);
                }
                // Cleared so the ad and buttons appear once per DelayedAds call.
                delay = false;
            }
        }
    }

    void MakeBot()
    {
        if (CanMakeBot())
        {
            // Places a random bot prefab at distance radius from the player, at the player's
            // height, with a random yaw.
            float angle = Random.Range(0.0f, 360f);
            Vector3 pos = new Vector3(radius * Mathf.Cos(angle), 0.0f, radius * Mathf.Sin(angle));
            Instantiate(bot[Random.Range(0, bot.Length)], player.position + pos, Quaternion.Euler(new Vector3(0, Random.Range(0, 360), 0)));
        }
    }

    public void CheckIfCanPickUpSomething(int change, GameObject weaponPoint)
    {
        // Positive change means a point came into range and negative means it left; the list stays
        // free of duplicates.
        ObjectsNearby += change;
        if (change > 0 && (!items.Contains(weaponPoint)))
        {
            items.Add(weaponPoint); 
        }

        if (change < 0 && (items.Contains(weaponPoint)))
        {
            items.Remove(weaponPoint);
        }

        // The pickup button is visible exactly while the list is non-empty.
        if (items.Count > 0)
        {
            PickUpItemsButton.SetActive(true);
        }else
        {
            PickUpItemsButton.SetActive(false);
        }
    } 

    public void BTN_PickUp()
    {
        WeaponController player = this.player.GetComponent<WeaponController>();
        // Relies on items being non-empty, which the button's visibility keeps true when called
        // from it.
        PickUpWeapon pickedUpWeapon = items[0].GetComponent<PickUpWeapon>(); 

        //If I am not unarmed; drop previous weapon (armed)
        if (!player.isUnarmed)
        {
            //spawn dropped item (cur weapon) base); id; loadedAmmo
            LevelController.instance.SpawnNewWeapon(player.currentWeaponId, player.weapons[player.currentWeaponId].bulletsInMag, this.player.transform.position);
        }

        // After switching, the magazine is filled to bulletsMagSize for a FullyLoaded pickup,
        // otherwise it is set to the pickup's Ammo.
        player.ChangeWeaponTo(pickedUpWeapon.WeaponId);

        player.weapons[player.currentWeaponId].canFire = true;
        if (pickedUpWeapon.FullyLoaded)
        {
            player.weapons[player.currentWeaponId].bulletsInMag = player.weapons[player.currentWeaponId].bulletsMagSize;
        }
        else
        {
            player.weapons[player.currentWeaponId].bulletsInMag = pickedUpWeapon.Ammo;
        } 

        // The picked point is removed from LevelController and from the list before the button
        // state is refreshed.
        LevelController.instance.RemoveSpawnPoint(items[0]); 
        items.Remove(items[0]);

        if (items.Count > 0)
        {
            PickUpItemsButton.SetActive(true);
        }
        else
        {
            PickUpItemsButton.SetActive(false);
        }
    }

    public void SpawnBlood(Vector3 posit)
    {
    }


    /*** REWARD ***/

    public void GetReward(int amount)
    {
        SuperReward(amount);
    }

    void OnEnable()
    {
        // Routes cheat money through GetReward and SuperReward while enabled; OnDisable removes
        // the handler, so the static event does not call into a disabled object.
        LANRIDORCheatGUI.OnAddMoney += GetReward;
    }

    void OnDisable()
    {
        LANRIDORCheatGUI.OnAddMoney -= GetReward;
    }
}
