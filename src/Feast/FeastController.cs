/*
 * Runs a feast scene that is driven by Spine animations. Start plays a looping sound and gets the
 * cloud and the seated characters ready. It dresses each character with a kimono skin and a mask,
 * fills the cups and the ikebana from DataScript, hides the titles and then enters Stage.Action1.
 * Completion callbacks chain the steps: FatherBo and JiBo each play Move1, Move2 and Move3 and
 * then loop Idle. JiBo finishing its moves enters Action5, and the cloud finishing "Show" enters
 * Action7. The small private methods each enter one stage, or start FatherBo's moves.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Callano;

namespace Feast
{
	public partial class FeastController : BaseSceneController
	{
		/// <summary>
		/// Set in Awake, so the last instance to wake is the one every caller reaches.
		/// </summary>
		public static FeastController Instance;

		[SerializeField]
		SkeletonAnimation[] m_Characters;

		[SerializeField]
		SpriteRenderer[] m_Mask;

		[SerializeField]
		SpriteRenderer[] m_Cups;

		[SerializeField]
		SpriteRenderer m_Ikebana;

		[SerializeField]
		SkeletonAnimation m_Cloud;

		[SerializeField]
		GameObject m_Particle;

		[SerializeField]
		GameObject m_Fight;

		[SerializeField]
		SkeletonAnimation m_FatherBo;

		[SerializeField]
		SkeletonAnimation m_JiBo;

		[SerializeField]
		Image m_Titles;

		[SerializeField]
		Transform m_CloudRoot;

		enum Stage
		{
			Action1,
			Action2,
			Action3,
			Action4,
			Action5,
			Action6,
			Action7,
			Action8,
			Action9,
			Action10,
			Action11,
			Action12,
			Action13,
			Action14,
			Action15,
			Action16,
			Action17,
			Action18,
		}

		float time = 1;

		private void Awake()
		{
			base.Awake();

			Instance = this;
		}

		private void Start()
		{
			AudioController.PlaySound ("fx-10", AudioController.StreamGroup.FX, .6f, true, 1);

            // The Spine state may not exist yet when Start runs, and initializing it here lets the
            // Complete handler below attach.
            if (m_Cloud.state == null)
            {
                m_Cloud.Initialize(false);
            }

            m_Cloud.state.Complete += OnCompleteCloud;
            // The cloud starts hidden, but its Complete handler stays subscribed.
            m_Cloud.gameObject.SetActive(false);

            Sprite spriteMask = DataScript .Instance.GetMaskSprite ( -1);

			// m_Mask is read with the same index, so it must have at least as many entries as
			// m_Characters.
			for (int i = 0; i < m_Characters.Length; i++)
			{
				if (m_Characters [i].state == null)
				{
					m_Characters [i].Initialize(false);
				}

				// The skin name is the object's name followed by KimonoId. For example, an object
				// named "A" with KimonoId 2 gets skin "A2".
				m_Characters [i].Skeleton.SetSkin(m_Characters [i] .name + DataScript .Instance.KimonoId.ToString ());
				Utils.SetAnimationAtRandomFrame(m_Characters [i].state, 0, "IdleSeat", true);
				m_Mask [i].sprite = DataScript .Instance.GetMaskSprite ( DataScript .Instance .GetMask ( i));
			}

			for (int i = 0; i < m_Cups.Length; i++)
			{
				m_Cups [i].sprite = DataScript .Instance.GetCup ( -1);
			}

            m_Ikebana.sprite = DataScript.Instance.GetIkebana(-1);

            m_FatherBo.state.Complete += OnCompleteFatherBo;
			m_JiBo.state.Complete += OnCompleteJiBo;

            // Color.clear makes the titles fully transparent.
            m_Titles.color = Color.clear;

            Action(Stage.Action1);
        }

		void OnCompleteCloud ( Spine.TrackEntry trackEntry)
		{
			// Only the end of "Show" advances the scene, and any other cloud animation that ends
			// is ignored.
			if (trackEntry.animation.name == "Show")
			{
                Action(Stage.Action7);
				AudioController.PlaySound ("fx-22", AudioController.StreamGroup.FX, 1, false, 1);
			}
		}

		void OnCompleteFatherBo( Spine.TrackEntry trackEntry)
		{
			if ( trackEntry.animation.name == "Move1")
			{
				m_FatherBo.state.SetAnimation ( 0, "Move2", false);
			}
			else
			if ( trackEntry.animation.name == "Move2")
			{
				m_FatherBo.state.SetAnimation ( 0, "Move3", false);
			}
			else
			if ( trackEntry.animation.name == "Move3")
			{
				// The chain ends here, because a completed Idle loop matches none of these names.
				m_FatherBo.state.SetAnimation ( 0, "Idle", true);
			}
		}

		void OnCompleteJiBo( Spine.TrackEntry trackEntry)
		{
			if ( trackEntry.animation.name == "Move1")
			{
				m_JiBo.state.SetAnimation ( 0, "Move2", false);
			}
			else
			if ( trackEntry.animation.name == "Move2")
			{
				m_JiBo.state.SetAnimation ( 0, "Move3", false);
			}
			else
			if ( trackEntry.animation.name == "Move3")
			{
				// Action5 is entered first, and JiBo then loops Idle.
				Action (Stage.Action5);
				m_JiBo.state.SetAnimation ( 0, "Idle", true);
			}
		}

		private void VoiseShow2()
		{
			Action ( Stage.Action2);
		}

		private void VoiseShow4()
		{
			Action ( Stage.Action4);
		}

		private void FatherShow()
		{
			m_FatherBo.state.SetAnimation ( 0, "Move1", false);
		}

		private void CloudShow()
		{
			Action ( Stage.Action6);
		}

		private void VoiseShow3()
		{
			Action ( Stage.Action3);
		}
	}
}
