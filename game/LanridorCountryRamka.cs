using UnityEngine;

public class LanridorCountryRamka : MonoBehaviour
{
    public LanridorCountryFlag myCountryFlag;

    // The frame stands where its flag is.
    void Update()
    {
        if (myCountryFlag != null)
        {
            transform.position = myCountryFlag.transform.position;
        }
    }
}
