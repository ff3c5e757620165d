/*
 * Holds the music, sounds and vibration switches in memory and mirrors them to PlayerPrefs as 1 or
 * 0. Each switch reads as on until UpdateSettings loads the stored values, and a missing key also
 * counts as on. Each Enable call changes the switch and saves to disk at once.
 */
using UnityEngine;

/// <summary>
/// Music, sounds and vibration switches, kept in PlayerPrefs.
/// </summary>
public static class GameSettings
{
    private static bool m_Music = true, m_Sounds = true, m_Vibro = true;

    public static void UpdateSettings()
    {
        // Any stored value other than 1 reads as off, not only 0.
        m_Music = PlayerPrefs.GetInt("Music", 1) == 1;
        m_Sounds = PlayerPrefs.GetInt("Sounds", 1) == 1;
        m_Vibro = PlayerPrefs.GetInt("Vibro", 1) == 1;
    }

    public static bool IsMusicEnabled() { return m_Music; }
    public static bool IsSoundsEnabled() { return m_Sounds; }
    public static bool IsVibroEnabled() { return m_Vibro; }

    public static void EnableMusic(bool enable) { m_Music = enable; Save("Music", enable); }
    public static void EnableSounds(bool enable) { m_Sounds = enable; Save("Sounds", enable); }
    public static void EnableVibro(bool enable) { m_Vibro = enable; Save("Vibro", enable); }

    private static void Save(string key, bool enable)
    {
        PlayerPrefs.SetInt(key, enable ? 1 : 0);
        PlayerPrefs.Save();
    }
}
