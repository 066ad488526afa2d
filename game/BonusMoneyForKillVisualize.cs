/*
 * Shows a kill's money bonus as "+amount" in the Text beside it; the shared instance is looked up
 * among active objects once, then cached.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusMoneyForKillVisualize : MonoBehaviour
{
    static BonusMoneyForKillVisualize _instance;

    public static BonusMoneyForKillVisualize instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<BonusMoneyForKillVisualize>();
            }
            return _instance;
        }
    }

    public void AddScore(int amount)
    {
        GetComponent<Text>().text = "+" + amount;
    }
}
