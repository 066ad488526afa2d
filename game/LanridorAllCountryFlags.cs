/*
 * Shows or hides each country flag by whether its language code is loaded or mapped, and puts the
 * frame on the flag that matches the current language. A flag's code is countryNotFromList when
 * that is non-empty, otherwise its SystemLanguage converted through the localization instance.
 */
using UnityEngine;

public class LanridorAllCountryFlags : MonoBehaviour
{
    private static LanridorAllCountryFlags _instance;

    public static LanridorAllCountryFlags instance
    {
        get
        {
            // Found lazily on first access. If the scene has no such component this stays null,
            // and the search runs again on every access.
            if (_instance == null)
            {
                _instance = FindObjectOfType<LanridorAllCountryFlags>();
            }

            return _instance;
        }
    }

    public LanridorCountryRamka ramka;
    public LanridorCountryFlag[] allFlags;

    public void SetCountryFlags()
    {
        SetCountryFlags(LANRIDORLocalization.Instance.languages);
    }
    
    public void SetCountryFlags(System.Collections.Generic.List<string> loadedLanguages)
    {
        Debug.Log("loadedLanguages");
        var show = false;
        // Makes sure only the first flag whose code equals the current language gets the frame.
        var set = false;

        string code;

        var myLangStr = LANRIDORLocalization.Instance.language.ToString();

        for (var i = 0; i < allFlags.Length; i++)
        {
            if (allFlags[i].countryNotFromList.Length > 0)
            {
                code = allFlags[i].countryNotFromList;
            }
            else
            {
                code = LANRIDORLocalization.Instance.CountryToCode(allFlags[i].myCountry);
            }

            // A flag matching neither the list nor a mapper key is hidden.
            show = loadedLanguages.Contains(code) || LANRIDORLocalization.Instance.currentCountriesCodeMapper.ContainsKey(code);

            allFlags[i].gameObject.SetActive(show);

            // When no flag matches, the frame keeps whatever flag it held before.
            if (set == false && code == myLangStr)
            {
                SetRamka(allFlags[i]);
                set = true;
            }
        }
    }

    public void SetRamka(LanridorCountryFlag lanridorCountryFlag)
    {
        ramka.myCountryFlag = lanridorCountryFlag;
    }

    // Use this for initialization
    private void Start()
    {
        // If localization is not yet initialised, no flags are set on start.
        if (LANRIDORLocalization.Instance.IsInited)
        {
            SetCountryFlags();
        }
    }

    // Update is called once per frame
    private void Update()
    {
        
    }
}
