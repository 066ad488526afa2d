/*
 * Holds the level layouts and the weapon pickups in the level, and counts bot deaths into waves.
 * SetNewLevel shows one layout and resets the count. BotDies ends a wave every botsPerWave deaths,
 * raising GameController's Wave, and shows the win screen once Wave reaches TotalWaves on a level
 * that is not endless.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelController : MonoBehaviour
{
    static LevelController _instance;

    public static LevelController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<LevelController>();
            }
            return _instance;
        }
    }

    public List<GameObject> WeaponSpawnPoints = new List<GameObject>();
    public GameObject WeaponPrefab;
    public GameObject[] Levels; //level layouts
    int botsPerWave;
    bool endless;
    int deaths;

    public void SpawnNewWeapon(int weaponId, int ammo, Vector3 position)
    {
        GameObject point = Instantiate(WeaponPrefab, position, Quaternion.identity);
        PickUpWeapon pickUp = point.GetComponent<PickUpWeapon>();
        pickUp.WeaponId = weaponId;
        pickUp.Ammo = ammo;
        // FullyLoaded is false, so whoever picks this up gets Ammo rounds rather than a full
        // magazine.
        pickUp.FullyLoaded = false;
        WeaponSpawnPoints.Add(point);
    }

    public void RemoveSpawnPoint(GameObject point)
    {
        WeaponSpawnPoints.Remove(point);
        Destroy(point);
    }

    public void SetNewLevel(int level, int botsPerWave, int difficulty, bool endless)
    {
        for (int i = 0; i < Levels.Length; i++)
        {
            // The index wraps: with two layouts, level 3 shows Levels[1] and hides Levels[0].
            Levels[i].SetActive(i == level % Levels.Length);
        }
        this.botsPerWave = botsPerWave;
        this.endless = endless;
        deaths = 0;
    }

    // Every botsPerWave deaths end a wave; after the last one, unless endless, the level is won.
    public void BotDies(GameObject bot)
    {
        deaths++;
        // Needs a positive botsPerWave from SetNewLevel, since zero would divide by zero. With 3,
        // deaths 3, 6 and 9 each end a wave, while the rest return here.
        if (deaths % botsPerWave != 0)
        {
            return;
        }
        GameController gm = GameController.instance;
        gm.Wave++;
        if (gm.Wave >= gm.TotalWaves && !endless)
        {
            gm.ScreenWin.SetActive(true);
            gm.DelayedAds(1.0f);
        }
    }
}
