/*
 * Switches between a holder's weapons, keeping only the current one's object active, and fires the
 * current one. A gun shot spends a round and blocks the next until Weapon.Update gives canFire
 * back. A hit player loses the weapon's damage and its controls at zero health, and a bot hit by a
 * shooter that is not a bot scores a shot kill with GameController and dies.
 */
using UnityEngine;

public class WeaponController : MonoBehaviour
{
    public Weapon[] weapons;
    public int currentWeaponId;
    public float stunTime = 3f;

    // Weapon 0 is the empty hand.
    public bool isUnarmed
    {
        get { return currentWeaponId == 0; }
    }

    public void ChangeWeaponTo(int id)
    {
        currentWeaponId = id;
        for (int i = 0; i < weapons.Length; i++)
        {
            // With a hand and a pistol, ChangeWeaponTo(1) hides the hand and shows the pistol.
            weapons[i].gameObject.SetActive(i == id);
        }
    }

    public void ChangeWeaponToZERO()
    {
        ChangeWeaponTo(0);
    }

    /// <summary>
    /// Hits the first collider along the holder's forward. A bot's shot reaches only the player's
    /// layer; a melee weapon uses no bullet and stuns the bot that it reaches.
    /// </summary>
    public void Fire()
    {
        Weapon weapon = weapons[currentWeaponId];
        bool isBot = GetComponent<BotController>() != null;
        RaycastHit hit;
        if (weapon.weaponType == Weapon.WeaponType.melee)
        {
            if (Physics.Raycast(transform.position, transform.forward, out hit, weapon.range, ~0) && hit.collider.GetComponent<BotController>() != null)
            {
                hit.collider.GetComponent<BotController>().Stun(stunTime);
            }
            return;
        }
        if (!weapon.canFire || weapon.bulletsInMag <= 0)
        {
            return;
        }
        weapon.bulletsInMag--;
        weapon.canFire = false;
        // A miss still costs the round, since the magazine was decremented above.
        if (!Physics.Raycast(transform.position, transform.forward, out hit, weapon.range, isBot ? BotController.bullet : ~0))
        {
            return;
        }
        Player player = hit.collider.GetComponent<Player>();
        if (player != null)
        {
            player.health -= weapon.damage;
            // Health is not floored at 0, so each later hit lowers it further.
            if (player.health <= 0)
            {
                player.SetActive(false);
            }
        }
        BotController bot = hit.collider.GetComponent<BotController>();
        if (!isBot && bot != null)
        {
            GameController.instance.EarnScoreForKill(GameController.KillType.shot);
            bot.Death();
        }
    }
}
