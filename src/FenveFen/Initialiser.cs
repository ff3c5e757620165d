/*
 * Startup component whose Awake can keep the screen from sleeping, then initialises remote
 * parameters, settings, audio streams, languages and DOTween, in that order.
 */
using DG.Tweening;
using UnityEngine;

namespace FenveFen
{
public class Initialiser : MonoBehaviour {
    public bool dont_sleep = false;

    void Awake() {
        if (dont_sleep)
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

        FirebaseManager.Init();
        GameSettings.UpdateSettings();
        AudioController.InitStreams(gameObject);
        Languages.Init();

        DOTween.Init(false, true, LogBehaviour.Verbose);
        // Reserves room for 200 tweens and 10 sequences.
        DOTween.SetTweensCapacity(200, 10);
    }

    [ContextMenu("ClearPlayerPrefs")]
    private void ClearPlayerPrefs() {
        PlayerPrefs.DeleteAll();
        Debug.Log("Warning: player prefs cleared");
    }
}
}
