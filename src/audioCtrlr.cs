/*
 * Static two-channel player with one AudioSource for voice lines loaded per language and one for
 * effects. Each source is created on first use under the object that ran Awake. Flags are polled
 * in Update, and clip lengths are kept for callers.
 */
using UnityEngine;

public class audioCtrlr : MonoBehaviour {
    private static GameObject AudioEngine;
    private static GameObject AudioVoice;
    private static GameObject AudioFX;

    private static AudioSource sourceVoice;
    private static AudioSource sourceFX;

    public static bool isVoicePlaying;
    public static bool isFXPlaying;
    public static bool voiceMethodCalled;
    public static bool fxMethodCalled;

    public static float voiceLenth;
    public static float fxLenth;

    /// <summary>
    /// Seconds added to each stored clip length, set to 0.2 in Awake.
    /// </summary>
    public static float inaccuracy;

    private void Awake() {
        AudioEngine = gameObject;
        inaccuracy = 0.2f;
    }

    private void Update() {
        // Polling runs only after a Play call and stops once the source goes quiet, so
        // isVoicePlaying stays false until the next PlayVoice.
        if (AudioVoice != null && voiceMethodCalled) {
            isVoicePlaying = sourceVoice.isPlaying;

            if (!isVoicePlaying) {
                voiceMethodCalled = false;
            }
        }

        if (AudioFX != null && fxMethodCalled) {
            isFXPlaying = sourceFX.isPlaying;

            if (!isFXPlaying) {
                fxMethodCalled = false;
            }
        }
    }

    /// <param name="audioName"> Имя клипа без расширения </param>
    /// <param name="volume"> 0.0f - 1.0f </param>
    public static void PlayVoice(string audioName, float volume) {
        // The path includes the current language name, so the same audioName picks a clip for each
        // language.
        AudioClip audioFile = (AudioClip)Resources.Load("Sounds\\MultiLanguage\\" + Languages.GetLanguageName() + "\\" + audioName);

        voiceMethodCalled = true;

        if (AudioVoice == null) {
            AudioVoice = new GameObject("PlayVoice");
            AudioVoice.AddComponent<AudioSource>();
            // Awake must have set AudioEngine before the first call.
            AudioVoice.transform.parent = AudioEngine.transform;
            sourceVoice = AudioVoice.GetComponent<AudioSource>();
        }

        // A voice that is already playing is not interrupted; the new request is dropped with a
        // log.
        if (!sourceVoice.isPlaying) {
            sourceVoice.clip = audioFile;
            sourceVoice.volume = volume;
            sourceVoice.Play();
        } else {
            Debug.Log("Audio is playing now!");
        }

        if (audioFile != null) {
            // Set even when the clip was not played; for example, a 2.5 s clip gives 2.7.
            voiceLenth = audioFile.length + inaccuracy;
        } else {
            Debug.Log("audioFile == null");
        }
    }

    /// <param name="isLoop">Cycle playback</param>
    public static void PlayFX(string audioName, float volume, bool isLoop = false) {
        AudioClip audioFile = (AudioClip)Resources.Load("Sounds\\NonLanguage\\Effects\\" + audioName);

        fxMethodCalled = true;

        if (AudioFX == null) {
            AudioFX = new GameObject("PlayFX");
            AudioFX.AddComponent<AudioSource>();
            AudioFX.transform.parent = AudioEngine.transform;
            sourceFX = AudioFX.GetComponent<AudioSource>();
        }

        // Unlike voice, effects always replace the current clip and restart.
        sourceFX.clip = audioFile;
        sourceFX.volume = volume;
        sourceFX.loop = isLoop;
        sourceFX.Play();

        if (audioFile != null) {
            fxLenth = audioFile.length + inaccuracy;
        }
    }

    public static void StopFX() {
        if (AudioFX != null && sourceFX.isPlaying) {
            sourceFX.Stop();
        }
    }

    public static void StopVoice() {
        if (AudioVoice != null && sourceVoice.isPlaying) {
            sourceVoice.Stop();
        }
    }
}
