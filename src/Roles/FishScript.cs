/*
 * Each click takes a random fish piece that has not moved yet and tweens it to the next target
 * slot, copying the slot's rotation, scale and position, then swaps in a splatter material. Start
 * stores each piece's original transform and material, and Init restores them for a replay.
 * Activate allows clicks and may show a tutorial tap hint. After the last slot fills, clicks stop
 * and the controller's TakeCucumber is called. Hide disables the pieces that were moved.
 */
using DG.Tweening;
using System.Collections.Generic;
using Tutorial;
using UnityEngine;

namespace Roles
{
	public class FishScript : MonoBehaviour
	{
		[SerializeField]
		private Transform[] m_PiecesOfFish;
		[SerializeField]
		private Transform[] m_PositionToMove;

		/// <summary>
		/// Seconds per rotate, scale and move tween.
		/// </summary>
		private float m_MoveTime = 0.5f;

		private bool isActive;
		/// <summary>
		/// Stays true from a click until the move completes, so only one piece moves at a time.
		/// </summary>
		private bool isDown;
		/// <summary>
		/// Remaining piece indices; each index is removed once its move finishes.
		/// </summary>
		private List<int> m_ListOfFishIndexes;
		/// <summary>
		/// Piece indices that have started moving, used by Hide.
		/// </summary>
		private List<int> m_SelectedFish;
		/// <summary>
		/// Slot in m_ListOfFishIndexes, reused by the completion callback to find the same piece.
		/// </summary>
		private int m_RandomFish;
		/// <summary>
		/// Finished moves, and the index of the next target in m_PositionToMove.
		/// </summary>
		private int m_CountFish;

		private Vector3[] m_StartPosition;
		private Vector3[] m_StartScale;
		private Quaternion[] m_StartRotation;
		private Material[] m_StartMaterial;

		TutorialItem[] tutorial;

		void Start()
		{
			m_ListOfFishIndexes = new List<int>();
			m_SelectedFish = new List<int>();
			m_StartRotation = new Quaternion[m_PiecesOfFish.Length];
			m_StartPosition = new Vector3[m_PiecesOfFish.Length];
			m_StartScale = new Vector3[m_PiecesOfFish.Length];
			m_StartMaterial = new Material[m_PiecesOfFish.Length];
			m_CountFish = 0;
			for (int i = 0; i < m_PiecesOfFish.Length; i++)
			{
				m_ListOfFishIndexes.Add(i);
				m_StartPosition[i] = m_PiecesOfFish[i].position;
				m_StartScale[i] = m_PiecesOfFish[i].localScale;
				m_StartRotation[i] = m_PiecesOfFish[i].rotation;
				m_StartMaterial[i] = m_PiecesOfFish[i].GetComponent<SpriteRenderer>().material;
			}
		}

		void OnMouseDown()
		{			
			if (!DataScript.Instance.GameMode)
			{
				if (isActive && !isDown)
				{
					Action();
				}
			}
			else
			{
				if (isActive && !isDown)
				{
					Action();
				}
			}
		}

		private void Action()
		{
			isDown = true;
			TutorialManager.Instance.Stop(false);
			AudioController.PlaySound("fx-1", AudioController.StreamGroup.FX, 1f, false, 1f);
			// With two pieces remaining, the pick is 0 or 1.
			m_RandomFish = Random.Range(0, m_ListOfFishIndexes.Count);
			m_SelectedFish.Add(m_ListOfFishIndexes[m_RandomFish]);
			SpriteRenderer spriteRenderer = m_PiecesOfFish[m_ListOfFishIndexes[m_RandomFish]].GetComponent<SpriteRenderer>();
			// Drawn above other sprites while moving, then lowered again on completion.
			spriteRenderer.sortingOrder += 10;
			m_PiecesOfFish[m_ListOfFishIndexes[m_RandomFish]].DORotate(m_PositionToMove[m_CountFish].rotation.eulerAngles, m_MoveTime).SetId(RolesController.Instance.GetID());
			m_PiecesOfFish[m_ListOfFishIndexes[m_RandomFish]].DOScale(m_PositionToMove[m_CountFish].localScale.x, m_MoveTime).SetId(RolesController.Instance.GetID());
			// The rotate and scale tweens use the default ease, while this move is linear and
			// drives the completion logic.
			m_PiecesOfFish[m_ListOfFishIndexes[m_RandomFish]].transform.DOMove(m_PositionToMove[m_CountFish].position, m_MoveTime).SetEase(Ease.Linear).OnComplete(delegate ()
			{
				spriteRenderer.sortingOrder -= 10;
				m_PiecesOfFish[m_ListOfFishIndexes[m_RandomFish]].gameObject.GetComponent<SpriteRenderer>().material = DataScript.Instance.GetSplatter();
				// Runs after the material swap, which still needs this index to find the piece.
				m_ListOfFishIndexes.RemoveAt(m_RandomFish);
				m_CountFish++;
				// The run ends when the moves reach the slot count, even if unmoved pieces remain.
				if (m_CountFish >= m_PositionToMove.Length)
				{
					isActive = false;
					// Hands control back to the controller for the next step.
					RolesController.Instance.TakeCucumber();
				}
				else
				{
					isDown = false;
				}
			}).SetId(RolesController.Instance.GetID());
		}

		void OnMouseDrag()
		{
			if (DataScript.Instance.GameMode && isActive)
			{
			}
		}

		/// <summary>
		/// Restores saved transforms and materials, reactivates every piece and clears progress;
		/// isActive stays as it was.
		/// </summary>
		public void Init()
		{
			m_ListOfFishIndexes = new List<int>();
			m_SelectedFish = new List<int>();
			m_CountFish = 0;
			for (int i = 0; i < m_PiecesOfFish.Length; i++)
			{
				m_PiecesOfFish[i].gameObject.SetActive(true);
				m_ListOfFishIndexes.Add(i);
				m_PiecesOfFish[i].position = m_StartPosition[i];
				m_PiecesOfFish[i].rotation = m_StartRotation[i];
				m_PiecesOfFish[i].localScale = m_StartScale[i];
				m_PiecesOfFish[i].GetComponent<SpriteRenderer>().material = m_StartMaterial[i];
			}
			isDown = false;
		}

		public void Activate()
		{
			isActive = true;
			// Builds three copies of one tap hint at this object's position.
			if (RolesController.Instance.isTutorial)
			{
				tutorial = new TutorialItem[3];
				tutorial[0] = new TutorialItem(FingerAnimations.Tap, transform.position,0,false,50,0,"Default");
				tutorial[1] = tutorial[0];
				tutorial[2] = tutorial[0];
				TutorialManager.Instance.Play(tutorial, 2f,true,null,3f);
			}
		}

		/// <summary>
		/// Hides moved pieces only; untouched ones stay visible.
		/// </summary>
		public void Hide()
		{
			for (int i = 0; i < m_SelectedFish.Count; i++)
			{
				m_PiecesOfFish[m_SelectedFish[i]].gameObject.SetActive(false);
			}
		}
	}
}
