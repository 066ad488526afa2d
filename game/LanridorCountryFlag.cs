/*
 * Handles a flag tap: marks the language as user-chosen, switches to the custom code if one is
 * set, otherwise to the enum language, then moves the frame onto this flag.
 */
using UnityEngine;

public class LanridorCountryFlag : MonoBehaviour
{
    public SystemLanguage myCountry;
    [Header("Заполнять ТОЛЬКО если страны нет в енуме")]
    public string countryNotFromList = string.Empty;

    public void Click()
    {
        LANRIDORLocalization.Instance.UserSelectLanguage();
        if (countryNotFromList.Length > 0)
        {
            LANRIDORLocalization.Instance.ChangeLanguage(countryNotFromList);
        }
        else
        {
            LANRIDORLocalization.Instance.ChangeLanguage(myCountry);
        }

        LanridorAllCountryFlags.instance.SetRamka(this);
    }
}
