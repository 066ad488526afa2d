/*
 * Passes a button's amount to OnAddMoney's handlers; with no subscriber it does nothing.
 */
using UnityEngine;
using System;

public class LANRIDORCheatGUI : MonoBehaviour
{
    public static event Action<int> OnAddMoney;

    // The add-money button's method.
    public void AddMoney(int amount)
    {
        if (OnAddMoney != null)
            OnAddMoney(amount);
    }
}
