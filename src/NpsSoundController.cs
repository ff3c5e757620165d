using UnityEngine;
using DG.Tweening;

public class NpsSoundController : MonoBehaviour
{
    [SerializeField]
    private AudioClip audioClip;

    private void OnBecameVisible()
    {
        DOTween.Kill(this);
        AudioController.PlaySound(audioClip.name, AudioController.StreamGroup.FX,0.7f,true);
    }

    /// <summary>
    /// The sound keeps looping for 1.8 seconds after the object leaves every camera, unless it
    /// comes back into view before then.
    /// </summary>
    private void OnBecameInvisible()
    {
        DOVirtual.DelayedCall(1.8f, () => { AudioController.StopSound(audioClip.name); }).SetId(this);
    }
}
