// Stand-in for UnityEngine's AudioClip and AudioSource: nothing is heard, playing is tracked in unscaled time (Unity engine, not available here).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        AudioClip() { }

        // A clip from a file's bytes: length from a WAV header, otherwise empty.
        internal static AudioClip FromFile(string name, byte[] data)
        {
            AudioClip clip = new AudioClip { name = name, frequency = 44100 };
            try { clip.ReadWav(data); }
            catch (Exception) { clip.samples = 0; }
            return clip;
        }

        void ReadWav(byte[] data)
        {
            if (data.Length < 12 || Encoding.ASCII.GetString(data, 0, 4) != "RIFF" || Encoding.ASCII.GetString(data, 8, 4) != "WAVE") return;
            int blockAlign = 0;
            for (int pos = 12; pos + 8 <= data.Length;)
            {
                string id = Encoding.ASCII.GetString(data, pos, 4);
                int size = BitConverter.ToInt32(data, pos + 4);
                if (id == "fmt ")
                {
                    frequency = BitConverter.ToInt32(data, pos + 12);
                    blockAlign = BitConverter.ToInt16(data, pos + 20);
                }
                else if (id == "data" && blockAlign > 0)
                {
                    samples = Math.Min(size, data.Length - pos - 8) / blockAlign;
                    return;
                }
                pos += 8 + size + (size & 1);
            }
        }
    }

    // isPlaying is true from Play until the clip has played through (at pitch speed, unscaled time), or while looping.
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        [NonSerialized] bool playing;
        [NonSerialized] double startedAt;

        static double Now { get { return Time.unscaledD; } }

        float Position { get { return (float)((Now - startedAt) * pitch); } }

        public bool isPlaying
        {
            get
            {
                if (!playing || clip == null || !isActiveAndEnabled) return false;
                if (!loop && Position >= clip.length) playing = false;
                return playing;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (clip == null) return;
            playing = true;
            startedAt = Now;
            EngineHost.Print("sound " + clip.name);
        }

        public void Stop() { playing = false; }

        /// <summary>
        /// This plays whenever the source is enabled with a clip set; Unity does so only when
        /// playOnAwake is on, a field this stub lacks.
        /// </summary>
        void OnEnable() { if (clip != null) Play(); }
        void OnDisable() { Stop(); }
    }
}
