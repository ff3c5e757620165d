/*
 * Runs a timed magic burst. Start takes the ParticleSystem on this GameObject, stops it, and gives
 * the blast, smoke, dust and KYSmoke systems a 1 s start delay. ViewParticle then plays the
 * effect, stops the glows looping after 1.1 s, stops the main system 1 s after that, and returns a
 * duration for the caller to wait.
 */
using UnityEngine;
using DG.Tweening;

public class MagicParticleController : MonoBehaviour {
    [SerializeField]
    ParticleSystem m_Particle;
    [SerializeField]
    ParticleSystem m_Glow1;
    [SerializeField]
    ParticleSystem m_Glow2;
    [SerializeField]
    ParticleSystem m_Blast;
    [SerializeField]
    ParticleSystem m_Smoke1;
    [SerializeField]
    ParticleSystem m_Smoke2;
    [SerializeField]
    ParticleSystem m_Dust;
    [SerializeField]
    ParticleSystem m_KYSmoke;
    float time = -1;
    float timer = 1.1f;
    float delay = 1f;
    void Start() {
        // Replaces the serialized m_Particle with this GameObject's own ParticleSystem.
        m_Particle = gameObject.GetComponent<ParticleSystem>();
        m_Particle.Stop();
        m_Blast.startDelay = delay;
        m_Smoke1.startDelay = delay;
        m_Smoke2.startDelay = delay;
        m_Dust.startDelay = delay;
        m_KYSmoke.startDelay = delay;

    }

    /// <summary>
    /// Both delayed calls ignore time scale. The return value is timer + 2 = 3.1 s, while the main
    /// system is stopped at 2.1 s.
    /// </summary>
    public float ViewParticle() {
        m_Particle.Play();
        DOVirtual.DelayedCall(timer, () => {
            // Clearing loop lets the glow particles already emitted finish instead of being cut
            // off.
            m_Glow1.loop = false;
            m_Glow2.loop = false;

            DOVirtual.DelayedCall(1f, () => {
                m_Particle.Stop();
            }, true);
        }, true);

        return timer + 2;
    }
}
