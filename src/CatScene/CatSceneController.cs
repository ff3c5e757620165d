using DG.Tweening;
using FenveFen;
using Spine;
using Spine.Unity;
using System.Collections;
using UnityEngine;
namespace CatScene
{
    /// <summary>
    /// Drives the intro: title, walk-in, dust, paper takes, narration, then the map. Skip or the
    /// end of the sequence both lead to Play.
    /// </summary>
    public class CatSceneController : BaseSceneController
    {
        [SerializeField] SkeletonAnimation m_Ji, m_FatherLeo;
        [SerializeField] GameObject m_Paper1, m_Paper2;
        [SerializeField] SkeletonAnimation m_Tittle;
        [SerializeField] Transform m_JiMovePosition, m_FatherMovePosition1, m_FatherMovePosition2;
        [SerializeField] SkeletonAnimation m_Conditioner;
        [SerializeField] GameObject m_PlayButton;
        [SerializeField] Transform m_PositionPaper1, m_PositionPaper2;
        [SerializeField] ParticleSystem m_Dust;

        private float timeTake1Event1, timeTake2Event1, timeTake2Event2;

        void Awake()
        {
            base.Awake();
        }

        void Start()
        {
            // The title skeleton may not be initialized before Start; without this, state is null
            // and subscribing throws.
            if (m_Tittle.state == null)
            {
                m_Tittle.Initialize(false);
            }
            m_Tittle.state.Complete += OnComplete;
            m_FatherLeo.state.Complete += OnComplete;
            m_FatherLeo.state.Event += OnEventFather;
            m_Tittle.state.SetAnimation(0, "StartGame", false);

            m_Dust.Stop();


            // Event times are read once from the father skeleton's data and reused as tween
            // durations for the paper flights.
            timeTake1Event1 = Callano.Utils.GetAnimationEventTime(m_FatherLeo.skeleton, "Take1Event1");
            timeTake2Event1 = Callano.Utils.GetAnimationEventTime(m_FatherLeo.skeleton, "Take2Event1");
            timeTake2Event2 = Callano.Utils.GetAnimationEventTime(m_FatherLeo.skeleton, "Take2Event2");

            Debug.Log(timeTake1Event1 + " || " + timeTake2Event1 + " || " + timeTake2Event2);
        }

        private void OnEventFather(TrackEntry trackEntry, Spine.Event e)
        {
            if (e.data.name.Equals("Take1Event1"))
            {
                m_Paper1.SetActive(false);
                AudioController.PlaySound("fx-6");
            }
            else if (e.data.name.Equals("Take2Event2"))
            {
                // Paper2 flies to its target over the gap between Take2Event2 and Take2Event1, so
                // it lands just as Take2Event1 hides it. This assumes Take2Event1 fires later in
                // the clip; if it fires earlier the duration is negative.
                m_Paper2.transform.DOMove(m_PositionPaper2.position, timeTake2Event1 - timeTake2Event2).SetId(GetID());
                m_Paper2.transform.DOScale(m_PositionPaper2.localScale, timeTake2Event1 - timeTake2Event2).SetId(GetID());
                m_Paper2.transform.DOLocalRotate(m_PositionPaper2.localRotation.eulerAngles, timeTake2Event1 - timeTake2Event2).SetId(GetID());
            }
            else if (e.data.name.Equals("Take2Event1"))
            {
                m_Paper2.SetActive(false);
                AudioController.PlaySound("fx-6");
            }
            else if (e.data.name.Equals("Take1Event2"))
            {
                // Slot Veer4 is swapped per event: veer2 here, empty on Take2Event3, veer1 on
                // Take2Event4.
                m_FatherLeo.skeleton.SetAttachment("Veer4", "veer2");
            }
            else if (e.data.name.Equals("Take2Event3"))
            {
                m_FatherLeo.skeleton.SetAttachment("Veer4", null);
            }
            else if (e.data.name.Equals("Take2Event4"))
            {
                m_FatherLeo.skeleton.SetAttachment("Veer4", "veer1");
            }
        }
        /// <summary>
        /// Chains the father's animations: Take1 loops Wag1, Take2 plays Wag2 once, and Wag2 then
        /// loops Wag4.
        /// </summary>
        private void OnComplete(TrackEntry trackEntry)
        {
            if (trackEntry.animation.name.Equals("StartGame"))
            {
                StartCoroutine(Action());
            }
            else if (trackEntry.animation.name.Equals("Take1"))
            {
                m_FatherLeo.state.SetAnimation(0, "Wag1", true);
            }
            else if (trackEntry.animation.name.Equals("Take2"))
            {
                m_FatherLeo.state.SetAnimation(0, "Wag2", false);
            }
            else if (trackEntry.animation.name.Equals("SitDown"))
            {
                m_FatherLeo.state.SetAnimation(0, "Seating", true);
            }
            else if (trackEntry.animation.name.Equals("Wag2"))
            {
                m_FatherLeo.state.SetAnimation(0, "Wag4", true);
            }
        }




        public void Skip()
        {
            StopAllCoroutines();
            // Every tween in the game is killed, not only those tagged with GetID(), so that a
            // pending OnComplete cannot set SitDown after leaving.
            DOTween.KillAll();

            AudioController.StopSound("n-1");
            AudioController.StopSound("n-2");
            AudioController.StopSound("n-3");

            AudioController.PlaySound("TestButtonClick");
            Play();
        }

        private IEnumerator Action()
        {
            m_Tittle.gameObject.SetActive(false);
            m_FatherLeo.state.SetAnimation(0, "Walk2", true);
            // Both legs move at 4 units per second, with duration equal to distance divided by 4.
            // For example, 8 units take 2 seconds. The second leg measures from wherever the first
            // leg ended, and the father sits only when both legs finish.
            m_FatherLeo.transform.DOMove(m_FatherMovePosition1.position, Vector2.Distance(m_FatherLeo.transform.position, m_FatherMovePosition1.transform.position) / 4f).SetEase(Ease.Linear).OnComplete(delegate { m_FatherLeo.transform.DOMove(m_FatherMovePosition2.position, Vector2.Distance(m_FatherLeo.transform.position, m_FatherMovePosition2.transform.position) / 4f).SetEase(Ease.Linear).OnComplete(delegate { m_FatherLeo.state.SetAnimation(0, "SitDown", false); }).SetId(GetID()); }).SetId(GetID());

            yield return new WaitForSeconds(1f);

            AudioController.PlaySound("n-1");

            yield return new WaitForSeconds(1f);

            Vector3 pos = m_Conditioner.transform.position;
            pos.z = -10;

            m_Dust.Stop();
            m_Dust.Play();

            // Dust stops 0.6 seconds before narration n-1 would end, counted from this point,
            // which is already 1 second after n-1 started.
            yield return new WaitForSeconds(LanguageAudio.GetSoundByName("n-1").length - 0.6f);

            m_Dust.Stop();
            // Raises the father's draw order for the take animations, presumably above the papers.
            m_FatherLeo.GetComponent<Renderer>().sortingOrder = 3;
            m_FatherLeo.state.SetAnimation(0, "Take1", false);

            // The tween lasts exactly until Take1Event1, so Paper1 reaches the paw at the moment
            // the event deactivates it.
            m_Paper1.transform.DOMove(m_PositionPaper1.position, timeTake1Event1).SetId(GetID());
            m_Paper1.transform.DOScale(m_PositionPaper1.localScale, timeTake1Event1).SetId(GetID());
            m_Paper1.transform.DOLocalRotate(m_PositionPaper1.localRotation.eulerAngles, timeTake1Event1).SetId(GetID());

            AudioController.PlaySound("n-2");

            yield return new WaitForSeconds(LanguageAudio.GetSoundByName("n-2").length + 0.4f);

            m_FatherLeo.state.SetAnimation(0, "Take2", false);

            AudioController.PlaySound("n-3");

            yield return new WaitForSeconds(LanguageAudio.GetSoundByName("n-3").length + 0.4f);

            Play();
        }

        private void Play()
        {
            SceneLoader.Instance.SwitchToScene(Scenes.Map);
        }
    }
}
