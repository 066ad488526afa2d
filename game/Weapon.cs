/*
 * Holds one weapon's settings and magazine. After a shot clears canFire, Update adds each frame's
 * time to reload and restores canFire once reload reaches fireDelay.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public enum WeaponType
    {
        PhysicalBullets, throwable, melee
    }

    public WeaponType weaponType;
    public int bulletsInMag;
    public int bulletsMagSize;
    public bool canFire = true;
    public float range = 50f;
    public int damage = 25;
    public float fireDelay = 0.5f;
    float reload;

    // A shot takes canFire away until fireDelay has passed.
    void Update()
    {
        if (!canFire && (reload += Time.deltaTime) >= fireDelay)
        {
            canFire = true;
            reload = 0f;
        }
    }
}
