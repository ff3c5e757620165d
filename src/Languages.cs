using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chosen language, kept in PlayerPrefs; each language has its own voice folder.
/// </summary>
public static class Languages
{
    /// <summary>
    /// The members are the names of the language icons.
    /// </summary>
    public enum Language { English, Russian }

    public static Dictionary<Language, string> languages = new Dictionary<Language, string>
    {
        { Language.English, "English" },
        { Language.Russian, "Russian" }
    };

    public static event Action<Language> OnLangChange;

    private const string PREFS_KEY = "Language";
    private static Language m_Language;

    public static void Init()
    {
        if (!Enum.TryParse(PlayerPrefs.GetString(PREFS_KEY, Language.English.ToString()), out m_Language))
            m_Language = Language.English;
    }

    public static Language GetLanguage()
    {
        return m_Language;
    }

    public static void SetLanguage(Language language)
    {
        m_Language = language;
        PlayerPrefs.SetString(PREFS_KEY, language.ToString());
        PlayerPrefs.Save();
        if (OnLangChange != null)
            OnLangChange(language);
    }

    /// <summary>
    /// The voice folder of the current language.
    /// </summary>
    public static string GetLanguageName()
    {
        return languages[m_Language];
    }
}
