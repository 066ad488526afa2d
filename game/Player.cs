using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

public class Player : MonoBehaviour
{
    public int health = 100;

    // Turns the player's controls on or off.
    public void SetActive(bool on)
    {
        GetComponent<FirstPersonController>().enabled = on;
    }
}
