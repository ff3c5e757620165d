/*
 * Describes one step of a finger hint as serializable data: the animation, where it starts, an
 * optional path with its time, looping, and the track and sorting it draws with. The constructors
 * chain, each one setting its own fields on top of the one it calls. Fields that no constructor in
 * the chain sets keep the defaults declared on the fields.
 */
using System;
using UnityEngine;

namespace Tutorial {
    /// <summary>
    /// One step of a finger hint: an animation at a place, optionally moved along a path.
    /// </summary>
    [Serializable]
    public class TutorialItem {
        public FingerAnimations m_AnimationName;
        public int m_TrackIndex;
        public Vector3 m_StartPosition;
        public Vector3[] m_Path;
        public bool m_Loop;
        public float m_Time;
        public int m_SortingOrder = 25;
        public int m_Layer = 0;
        public string m_SortingLayerName = "Default";

        /// <summary>
        /// Sets only the animation and the start. The path stays null, track and time stay 0, loop
        /// stays false, and sorting keeps order 25, layer 0 and the Default layer name.
        /// </summary>
        public TutorialItem(FingerAnimations _AnimationName, Vector3 _StartPosition) {
            m_AnimationName = _AnimationName;
            m_StartPosition = _StartPosition;
        }

        public TutorialItem(FingerAnimations _AnimationName, Vector3 _StartPosition, int _TrackIndex, bool _Loop, int _SortingOrder = 25, int _Layer = 0, string _SortingLayerName = "Default")
            : this(_AnimationName, _StartPosition) {
            m_TrackIndex = _TrackIndex;
            m_Loop = _Loop;
            m_SortingOrder = _SortingOrder;
            m_Layer = _Layer;
            m_SortingLayerName = _SortingLayerName;
        }

        public TutorialItem(FingerAnimations _AnimationName, Vector3 _StartPosition, Vector3[] _Path, bool _Loop, float _Time)
            : this(_AnimationName, _StartPosition) {
            m_Path = _Path;
            m_Loop = _Loop;
            m_Time = _Time;
        }

        /// <summary>
        /// Runs the track-and-sorting constructor, which runs the two-argument one first, and then
        /// adds the path and time.
        /// </summary>
        public TutorialItem(FingerAnimations _AnimationName, int _TrackIndex, Vector3 _StartPosition, Vector3[] _Path, bool _Loop, float _Time, int _SortingOrder, int _Layer, string _SortingLayerName)
            : this(_AnimationName, _StartPosition, _TrackIndex, _Loop, _SortingOrder, _Layer, _SortingLayerName) {
            m_Path = _Path;
            m_Time = _Time;
        }
    }
}
