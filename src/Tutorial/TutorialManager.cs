/*
 * Scene component that owns one TutorialController and the finger, and forwards Play and Stop to
 * the controller. When a target is given, it pulls the finger toward that target every frame.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using System.Collections.Generic;

namespace Tutorial {
    public class TutorialManager : MonoBehaviour {

        /// <summary>
        /// Set in Awake, so the last TutorialManager to wake is the one reachable here.
        /// </summary>
        public static TutorialManager Instance;

        [SerializeField]
        private SkeletonAnimation m_Finger;

        public List<TutorialItem> m_AllTutorials;

        public Transform m_Target;

        private TutorialController tutorial = new TutorialController();

        private bool m_IsMove;

        private float m_Delay;

        private bool m_IsHideInDelay;

        private float m_MoveSpeed;

        public void Play(TutorialItem[] _Tutorials, float _Delay = 0, bool _IsHideInDelay = true, Transform _Target = null, float _MoveSpeed = 3f) {
            m_Delay = _Delay;
            m_Target = _Target; 
            // A target turns on movement, which also stops the controller from tweening step
            // paths.
            if(m_Target == null) {
                m_IsMove = false;
            } else {
                m_IsMove = true;
                m_MoveSpeed = _MoveSpeed;
            }
            m_IsHideInDelay = _IsHideInDelay;

            tutorial.Initialize(m_Finger, m_IsMove, m_Delay, m_IsHideInDelay);

            for (int i = 0; i < _Tutorials.Length; i++) {
                if(_Tutorials[i] != null) {
                    tutorial.AddTutorialItem(_Tutorials[i]);
                } else {
                    Debug.LogError("Tutorial " + i + " is null in TutorialItem list");
                    // Items before the null one stay added, but Play is not called; the next Play
                    // starts again from an empty list.
                    return;
                }
            }

            tutorial.Play();
        }

        public void Stop(bool complete = false) {
            tutorial.Stop(complete);
        }

        private void Awake() {
            Instance = this;
        }

        private void Update() {
            if(m_Finger.gameObject.activeInHierarchy) {
                if(m_IsMove) {
                    // Moves at most m_MoveSpeed units per second, so a speed of 3 and a 0.02 s
                    // frame give 0.06 units. The Vector2 result sets z to 0.
                    m_Finger.transform.position = Vector2.MoveTowards(m_Finger.transform.position, m_Target.position, m_MoveSpeed * Time.deltaTime);
                }
            }
        }

        /// <summary>
        /// Affects only the per-frame movement here; like SetDelay, it leaves the controller with
        /// the values it got from the last Play.
        /// </summary>
        public void SetIsMove(bool _IsMove) {
            m_IsMove = _IsMove;
        }

        public void SetTarget(Transform _Target) {
            m_Target = _Target;
        }

        public void SetDelay(float _Delay) {
            m_Delay = _Delay;
        }
    }
}
