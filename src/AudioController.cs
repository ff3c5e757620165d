using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds and music on audio sources kept on one object.
/// </summary>
public static class AudioController
{
    public enum StreamGroup { FX }

    private static GameObject m_Host;
    private static List<AudioSource> m_Streams = new List<AudioSource>();
    private static AudioSource m_Music;

    public static void InitStreams(GameObject host)
    {
        m_Host = host;
        m_Streams = new List<AudioSource>();
        m_Music = host.AddComponent<AudioSource>();
        m_Music.loop = true;
    }

    /// <summary>
    /// Plays the named clip on a free stream and returns its length (0 for a missing clip). With
    /// sounds off nothing plays, but the length is still returned so callers keep their timing.
    /// </summary>
    public static float PlaySound(string name, StreamGroup group = StreamGroup.FX, float volume = 1f, bool loop = false, float pitch = 1f)
    {
        AudioClip clip = LanguageAudio.GetSoundByName(name);
        if (clip == null)
            return 0f;
        if (!GameSettings.IsSoundsEnabled())
            return clip.length;

        AudioSource source = m_Streams.Find(s => !s.isPlaying);
        if (source == null)
        {
            source = m_Host.AddComponent<AudioSource>();
            m_Streams.Add(source);
        }
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        source.pitch = pitch;
        source.Play();
        return clip.length;
    }

    public static void StopSound()
    {
        foreach (AudioSource source in m_Streams)
            source.Stop();
    }

    public static void StopSound(params string[] names)
    {
        foreach (string name in names)
            foreach (AudioSource source in GetStreams(name))
                source.Stop();
    }

    public static void PlayMusic(string name, float volume)
    {
        if (!GameSettings.IsMusicEnabled())
            return;
        m_Music.clip = LanguageAudio.GetSoundByName(name);
        m_Music.volume = volume;
        m_Music.Play();
    }

    /// <summary>
    /// The streams now playing the named clip.
    /// </summary>
    public static List<AudioSource> GetStreams(string name)
    {
        return m_Streams.FindAll(s => s.isPlaying && s.clip != null && s.clip.name == name);
    }
}
