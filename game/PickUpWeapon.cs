/*
 * A weapon lying in the level. The player's collider entering or leaving its trigger reports +1 or
 * -1 to GameController, and BotPickUpWeapon equips a bot's WeaponController with it and destroys
 * the pickup.
 */
using UnityEngine;

public class PickUpWeapon : MonoBehaviour
{
    public int WeaponId;
    public int Ammo;
    public bool FullyLoaded;

    // Arms the bot the way GameController.BTN_PickUp arms the player.
    public void BotPickUpWeapon(WeaponController weapons)
    {
        weapons.ChangeWeaponTo(WeaponId);
        Weapon weapon = weapons.weapons[weapons.currentWeaponId];
        weapon.canFire = true;
        // FullyLoaded fills the magazine; otherwise the magazine holds the pickup's Ammo count.
        weapon.bulletsInMag = FullyLoaded ? weapon.bulletsMagSize : Ammo;
        LevelController.instance.RemoveSpawnPoint(gameObject);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            GameController.instance.CheckIfCanPickUpSomething(1, gameObject);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            GameController.instance.CheckIfCanPickUpSomething(-1, gameObject);
        }
    }
}
