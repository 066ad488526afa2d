using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour
{
    public int money;
    public int startWeapon;
    public int[] prices; //by weapon id
    public Text MoneyText;

    public void Open()
    {
        money = PlayerPrefs.GetInt("money", 0);
        // -1 means no start weapon has been saved.
        startWeapon = PlayerPrefs.GetInt("startweapon", -1);
        MoneyText.text = money.ToString();
    }

    // The weapon buttons' method: the weapon becomes the start weapon when the money covers it.
    public void Buy(int weaponId)
    {
        // Too little money changes nothing. An id outside prices throws IndexOutOfRangeException.
        if (money >= prices[weaponId])
        {
            money -= prices[weaponId];
            startWeapon = weaponId;
            MoneyText.text = money.ToString();
        }
    }

    /// <summary>
    /// Buy changes only these fields; they reach PlayerPrefs only here.
    /// </summary>
    public void SaveShopPrefs()
    {
        PlayerPrefs.SetInt("money", money);
        PlayerPrefs.SetInt("startweapon", startWeapon);
    }
}
