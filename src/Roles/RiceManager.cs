/*
 * Drives the rice stage of the scene. Start collects every object tagged Rice together with its
 * RiceItem and records the starting colours and rotation; Init later puts those values back. While
 * active, Update passes the target's position and radius to each RiceItem at a throttled rate.
 * While inactive, Update can spin the big rice sprite instead. Mixing runs either as DOTween
 * colour tweens over a given time (StartMixing) or as colours set directly from a progress value
 * (MixingHardMode); both set the rotation flag that StopMixing clears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Roles
{
    public class RiceManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Start rather than Awake, so it is only set once this component's Start has
        /// run.
        /// </summary>
        public static RiceManager Instance;

        private RiceItem[] m_AllRice;
        public SpriteRenderer m_Sauce;
        public SpriteRenderer m_SmallSauce;
        public SpriteRenderer m_BigRice;
        public Transform m_CenterPosition;

        public Transform target;
        private bool isActive;
        private bool isRotate;
        private float timer;
        private Vector2 pos;
        private Vector3 rotation;
        /// <summary>
        /// Added to the big rice's z angle on every frame while rotating; a negative value turns it
        /// clockwise.
        /// </summary>
        private float speed = -0.15f;
        private float[] m_AlfaArray;
        private Quaternion m_BigRiceRotation;
        private Color m_StartSauceColor;
        private Color m_StartSmallSauceColor;
        private Color m_StartBigRiceColor;
        private Color m_SauceColor;
        private Color m_SmallSauceColor;
        private Color brown = new Color(249 / 255f, 225 / 255f, 162 / 255f, 1);

        private float radius = 0.35f;
        private int m_Count = 101;

        private void Start()
        {
            Instance = this;
            isActive = false;
            m_BigRiceRotation = m_BigRice.transform.rotation;

            // Every tagged object must carry a RiceItem, otherwise its slot holds null and the
            // loops below throw on it.
            GameObject[] allRice = GameObject.FindGameObjectsWithTag("Rice");

            m_AllRice = new RiceItem[allRice.Length];
            for (int i = 0; i < allRice.Length; i++)
            {
                m_AllRice[i] = allRice[i].GetComponent<RiceItem>();
            }

            m_AlfaArray = new float[m_Count];
            for (int i =0; i< m_Count; i++)
            {
                // Entry i is the square root of i*0.01 divided by radius, so entry 35 gives 1 and
                // entry 100 gives about 1.69.
                m_AlfaArray[i] = Mathf.Sqrt(i * 0.01f / radius);
            }

            m_StartBigRiceColor = m_BigRice.color;
            m_StartSauceColor = m_Sauce.color;
            m_StartSmallSauceColor = m_SmallSauce.color;
        }

        public float GetAlfa(float dist)
        {
            // Scales dist by 101, truncates, then clamps to 0..100; dist 0.5 gives index 50 and
            // returns about 1.20, and any dist of 1 or more returns the last entry.
            int index = (int)(dist * m_Count);

            if (index < 0) index = 0;
            if (index >= m_Count) index = m_Count-1;

            return m_AlfaArray[index];
        }

        private IEnumerator Paint()
        {
            yield return new WaitForSeconds(2f);
            isActive = true;
        }

        private void Update()
        {
            if (isActive)
            {
                timer += Time.deltaTime;
                // Limits painting to one pass every 0.12 seconds, using the target's position at
                // that moment.
                if (timer >= 0.12f)
                {
                    pos = target.position;

                    timer = 0;

                    for (int i = 0; i < m_AllRice.Length; i++)
                    {
                        m_AllRice[i].Painting(pos, radius);
                    }
                }
            }
            else
            {
                if (isRotate)
                {
                    // Steps from the current z angle once per frame, so the turn per second
                    // follows the frame rate; x and y of rotation are never set and stay 0.
                    rotation.z = m_BigRice.transform.rotation.eulerAngles.z + speed;
                    m_BigRice.transform.rotation = Quaternion.Euler(rotation);
                }
            }
        }

        public void Disable()
        {
            isActive = false;
        }

        public void Activate()
        {
            isActive = true;
            timer = 0;
        }

        public void InitMixingHardMode(Transform target)
        {
            for (int i = 0; i < m_AllRice.Length; i++)
            {
                m_AllRice[i].Init(target);
            }

            m_SauceColor = m_Sauce.color;
            m_SmallSauceColor = m_SmallSauce.color;
        }

        public void MixingHardMode(float nowColor)
        {
            if (!isRotate) isRotate = true;
            // Multiplying white scales alpha as well, so progress 0.5 gives half grey at half
            // alpha and progress 1 makes the sauce fully transparent.
            m_Sauce.color = Color.white * (1 - nowColor);
            m_SmallSauce.color = Color.white * (1 - nowColor);
            
            // Each channel runs linearly from white at 0 to brown at 1; at 0.5 the red channel is
            // 1 - (1 - 249/255) * 0.5, about 0.988.
            m_BigRice.color = new Color(1-(1-brown.r)*nowColor, 1 - (1 - brown.g) * nowColor, 1 - (1 - brown.b) * nowColor,1);

            for (int i =0; i<m_AllRice.Length; i++)
            {
                m_AllRice[i].Move(nowColor);
            }
        }

        public void StartMixing(Transform _target, float time)
        {
            isRotate = true;
            m_Sauce.DOColor(Color.clear, time).SetId(RolesController.Instance.GetID());
            m_SmallSauce.DOColor(Color.clear, time).SetId(RolesController.Instance.GetID());
            // The rice reaches brown in half the mixing time plus one second, e.g. 3 seconds for a
            // time of 4.
            m_BigRice.DOColor(brown, time/2 + 1).SetId(RolesController.Instance.GetID());

            for (int i = 0; i < m_AllRice.Length; i++)
            {
                m_AllRice[i].StartMove(_target, time);
            }
        }

        public void StopMixing()
        {
            // Guarded by isRotate, so repeated calls stop the items only once.
            if (isRotate)
            {
                isRotate = false;
                for (int i = 0; i < m_AllRice.Length; i++)
                {
                    m_AllRice[i].StopMove();
                }
            }
        }

        public void Init()
        {
            for (int i =0; i < m_AllRice.Length; i++)
            {
                m_AllRice[i].Init();
            }

            m_BigRice.color = m_StartBigRiceColor;
            m_Sauce.color = m_StartSauceColor;
            m_SmallSauce.color = m_StartSmallSauceColor;
            m_BigRice.transform.rotation = m_BigRiceRotation;
        }
    }
}
