/*
 * Gives each object its own AudioSource. When the object becomes visible, the first stream clip
 * registered under the car sound name at the shared index is loaded into that source without
 * playing it.
 */
using UnityEngine;
using System.Collections;

public class locTripClonesSpeed : MonoBehaviour {
    public float indivSpeed;
    AudioSource audioSource;
    static int currentCarSoundIndex;
    string[] cloneCarsSound = new string[4];
    void Start() {
        // The index is static and each instance's Start sets it to 0, so all instances use the
        // first name.
        currentCarSoundIndex = 0;
        audioSource = gameObject.AddComponent<AudioSource>();

        cloneCarsSound[0] = "Masnina zvyk";
        cloneCarsSound[1] = "Masnina zvyk 2";
        cloneCarsSound[2] = "Masnina zvyk 3";
        cloneCarsSound[3] = "Masnina zvyk 4";
    }

    void OnBecameVisible() {
        if(AudioController.GetStreams(cloneCarsSound[currentCarSoundIndex]) != null && AudioController.GetStreams(cloneCarsSound[currentCarSoundIndex]).Count > 0) {
            audioSource.clip = AudioController.GetStreams(cloneCarsSound[currentCarSoundIndex])[0].clip;
        }
    }

    void OnBecameInvisible() {

    }

    IEnumerator PlayCarSoundWithStep(float delay) {
        // Waits for the clip's length plus the given delay.
        yield return new WaitForSeconds(LanguageAudio.GetSoundByName(cloneCarsSound[currentCarSoundIndex], true).length + delay);
    }
}
