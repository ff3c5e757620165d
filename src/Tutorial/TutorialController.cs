/*
 * Drives a Spine finger through a list of tutorial steps in a loop. Initialize binds the finger
 * and clears the list, items are then added, and Play starts step 0. Each step places the finger
 * and sets its animation and sorting; the step is finished either by its path tween or, for steps
 * without a path, by the Spine Complete event. After the last step, NewCycle waits the delay and
 * starts over. Stop(true) lets the running cycle end before stopping, while Stop(false) stops at
 * once.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using Spine;

namespace Tutorial {
    public class TutorialController : Object {

        /// <summary>
        /// Static events shared by all controllers: FirstStart on Play, StartNewCycle whenever Init
        /// has to reactivate a hidden finger, and FinishCurrentCycle when a requested finish is
        /// reached.
        /// </summary>
        public static System.Action FirstStart;
        public static System.Action StartNewCycle;
        public static System.Action FinishCurrentCycle;

        private SkeletonAnimation m_Finger;
        private Renderer m_FingerRenderer;
        /// <summary>
        /// When true, step paths are not tweened here; TutorialManager moves the finger itself.
        /// </summary>
        private bool m_IsMove;
        private float m_Delay;
        private bool m_IsHideInDelay;

        private List<TutorialItem> m_AnimationList;

        private int m_CurrentStep;

        private Tween m_Cycle;

        private bool m_IsFinishCurrentCycle;

        public void Initialize(SkeletonAnimation _Finger, bool _IsMove = false, float _Delay = 0, bool _IsHideInDelay = true) {

            m_CurrentStep = 0;
            m_IsFinishCurrentCycle = false;
            m_Finger = _Finger;
            // The renderer is looked up again only for another finger.
            if(m_FingerRenderer == null || m_FingerRenderer.gameObject != m_Finger.gameObject) {
                m_FingerRenderer = m_Finger.GetComponent<Renderer>();
            }

            if(m_Finger.state == null) {
                m_Finger.Initialize(false);
            }
            
            // Subscribed once, however many times Initialize is called. Only Stop with false unsubscribes.
            m_Finger.state.Complete -= OnFingerComplete;
            m_Finger.state.Complete += OnFingerComplete;
            // A fresh list each time, so items from an earlier Play are dropped.
            m_AnimationList = new List<TutorialItem>();
            m_IsMove = _IsMove;
            m_Delay = _Delay;
            m_IsHideInDelay = _IsHideInDelay;
        }

        public void AddTutorialItem(TutorialItem _tutorial) {
            m_AnimationList.Add(_tutorial);
        }

        public void AddTutorialItem(FingerAnimations _AnimationName, int _TrackIndex, Vector3 _StartPosition, Vector3[] _Path, bool _Loop, float _Time, int _SortingOrder = 25, int _Layer = 0, string _SortingLayerName = "Default") {
            m_AnimationList.Add(new TutorialItem(_AnimationName, _TrackIndex, _StartPosition, _Path, _Loop, _Time, _SortingOrder, _Layer,  _SortingLayerName));
        }

        private void OnFingerComplete(TrackEntry trackEntry) {
            if(m_Finger.gameObject.activeInHierarchy) {
                // Only the current step's animation counts, and completions of other animations
                // are ignored. For a looping animation Spine raises Complete at the end of each
                // loop, so the step ends after its first loop.
                if (trackEntry.animation.name == m_AnimationList[m_CurrentStep].m_AnimationName.ToString()) {
                    // Steps with a path are finished by the path tween instead.
                    if (m_AnimationList[m_CurrentStep].m_Path == null || m_AnimationList[m_CurrentStep].m_Path.Length == 0) {
                        m_CurrentStep++;
                        if (m_CurrentStep == m_AnimationList.Count) {
                            NewCycle();
                        } else {
                            Init();
                        }
                    }                    
                }
            }                                        
        }
        
        public void Stop(bool _IsFinishCurrentCycle = false) {

            // With true, nothing stops now; NewCycle sees the flag at the end of the cycle and
            // calls Stop() with false.
            m_IsFinishCurrentCycle = _IsFinishCurrentCycle;

            if(!m_IsFinishCurrentCycle) {
                Debug.Log(m_Finger);
                if (m_Finger != null) {
                    m_Finger.state.Complete -= OnFingerComplete;
                    for (int i = 0; i < m_AnimationList.Count; i++) {
                        // Clears every track used by any step, with no mix time.
                        m_Finger.state.SetEmptyAnimation(m_AnimationList[i].m_TrackIndex, 0);
                    }

                    m_Finger.gameObject.SetActive(false);
                    m_Finger.DOKill();
                    m_Finger.transform.DOKill();
                }
                // Cancels a pending restart so the finger does not reappear after the delay.
                if(m_Cycle != null && m_Cycle.IsActive()) {
                    m_Cycle.Kill();
                }
            }
        }

        public void Play() {
            if(m_AnimationList.Count > 0) {
                if(FirstStart != null) {
                    FirstStart();
                }
                m_CurrentStep = 0;
                Init();
            } else {
                Debug.LogError("Tutorial item list is EMPTY. Add TutorialItem");
            }
        }

        private void Init() {
            // StartNewCycle fires only here, so it is raised only when the finger was hidden: on
            // Play and, with hide-in-delay on, at the start of each later cycle.
            if (!m_Finger.gameObject.activeInHierarchy) {
                m_Finger.gameObject.SetActive(true);
                if (StartNewCycle != null) {
                    StartNewCycle();
                }
            }
            
            
            m_Finger.transform.position = m_AnimationList[m_CurrentStep].m_StartPosition;

            // With FingerAnimations.None, no new animation is set on the track.
            if (m_AnimationList[m_CurrentStep].m_AnimationName != FingerAnimations.None) {
                m_Finger.state.SetAnimation(m_AnimationList[m_CurrentStep].m_TrackIndex, m_AnimationList[m_CurrentStep].m_AnimationName.ToString(), m_AnimationList[m_CurrentStep].m_Loop);
            }

            if (!m_IsMove && m_AnimationList[m_CurrentStep].m_Path != null && m_AnimationList[m_CurrentStep].m_Path.Length > 0) {
                // A linear Catmull-Rom path over m_Time seconds, whose OnComplete advances the
                // step the same way OnFingerComplete does.
                m_Finger.transform.DOPath(
                m_AnimationList[m_CurrentStep].m_Path, 
                m_AnimationList[m_CurrentStep].m_Time, 
                PathType.CatmullRom, 
                PathMode.Full3D,
                resolution: 10)
                .SetEase(Ease.Linear)
                .OnComplete(() => {
                    m_CurrentStep++;
                    if (m_CurrentStep == m_AnimationList.Count) {
                        NewCycle();
                    } else {
                        Init();
                    }
                });
            }

            // Layer and sorting are applied on every step, since steps can differ.
            m_Finger.gameObject.layer = m_AnimationList[m_CurrentStep].m_Layer;
            m_FingerRenderer.sortingOrder = m_AnimationList[m_CurrentStep].m_SortingOrder;
            m_FingerRenderer.sortingLayerName = m_AnimationList[m_CurrentStep].m_SortingLayerName;
        }

        private void NewCycle() {
            m_CurrentStep = 0;

            // A requested finish ends the tutorial here, after the last step, rather than in the
            // middle of a cycle.
            if(m_IsFinishCurrentCycle) {
                Stop();
                if(FinishCurrentCycle != null) {
                    FinishCurrentCycle();
                }
                return;
            }

            if (m_IsHideInDelay) {
                m_Finger.gameObject.SetActive(false);
            }

            // Stored so that Stop(false) can cancel the restart while it waits.
            m_Cycle = DOVirtual.DelayedCall(m_Delay, () => {
                Init();
            });
        }

        /// <summary>
        /// Follows the same advance-or-wrap rule as the Complete handler and the path callback.
        /// </summary>
        private void NextStep() {
            m_CurrentStep++;
            if (m_CurrentStep == m_AnimationList.Count) {
                NewCycle();
            } else {
                Init();
            }
        }
    }
}
