using UnityEngine;

/// <summary>
/// Finds a clip by name: a voice line in the current language's folder, else an effect or music
/// in the non-language folders.
/// </summary>
public static class LanguageAudio
{
    private static readonly string[] m_NonLanguageFolders = { "Sounds/NonLanguage/Effects/", "Sounds/NonLanguage/Music/" };

    public static AudioClip GetSoundByName(string name)
    {
        return GetSoundByName(name, false);
    }

    /// <param name="quiet">True leaves a missing clip unlogged.</param>
    public static AudioClip GetSoundByName(string name, bool quiet)
    {
        AudioClip clip = Resources.Load<AudioClip>("Sounds/MultiLanguage/" + Languages.GetLanguageName() + "/" + name);
        for (int i = 0; clip == null && i < m_NonLanguageFolders.Length; i++)
            clip = Resources.Load<AudioClip>(m_NonLanguageFolders[i] + name);
        if (clip == null && !quiet)
            Debug.LogError("No sound " + name);
        return clip;
    }
}
