/*
 * Chooses and stores the game's language code. Awake takes the code saved in PlayerPrefs when the
 * userlanguage flag is 1, else the code for the system language, and then sets IsInited.
 * ChangeLanguage stores a new code and raises UPDATE_GUI so that its listeners redraw. The shared
 * Instance is found among active objects on first use and is cached until that object is
 * destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class LANRIDORLocalization : MonoBehaviour
{
    static LANRIDORLocalization _instance;

    public static LANRIDORLocalization Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<LANRIDORLocalization>();
            }
            return _instance;
        }
    }

    public List<string> languages = new List<string>(); //codes that have texts
    public string language;
    public Dictionary<string, string> currentCountriesCodeMapper = new Dictionary<string, string>();
    public bool IsInited;

    // The player's saved choice, else the system language.
    void Awake()
    {
        // ChangeLanguage alone does not set this flag, so a saved code is used at the next Awake
        // only if UserSelectLanguage has also run.
        if (PlayerPrefs.GetInt("userlanguage", 0) == 1)
        {
            language = PlayerPrefs.GetString("language");
        }
        else
        {
            language = CountryToCode(Application.systemLanguage);
        }
        IsInited = true;
    }

    public string CountryToCode(SystemLanguage country)
    {
        switch (country)
        {
            case SystemLanguage.Russian: return "ru";
            case SystemLanguage.Ukrainian: return "uk";
            case SystemLanguage.German: return "de";
            case SystemLanguage.French: return "fr";
            case SystemLanguage.Spanish: return "es";
            // Any other language, English included, gives en.
            default: return "en";
        }
    }

    public void UserSelectLanguage()
    {
        PlayerPrefs.SetInt("userlanguage", 1);
    }

    public void ChangeLanguage(string code)
    {
        language = code;
        PlayerPrefs.SetString("language", code);
        LANRIDOREventManager.TriggerEvent(LANRIDOREvent.UPDATE_GUI);
    }

    public void ChangeLanguage(SystemLanguage country)
    {
        ChangeLanguage(CountryToCode(country));
    }
}
