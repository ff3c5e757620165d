/*
 * Each click moves one randomly chosen, not-yet-moved piece into the next target slot, matching
 * the slot's rotation, scale and position, and then gives the piece a splatter material from
 * DataScript. Start records every piece's initial transform and material, and Init restores them
 * so the sequence can run again. Activate enables clicks and, in tutorial mode, plays a tap hint.
 * When every slot is filled, the script deactivates and calls TurnOffBambuk on the controller.
 * Hide then disables the pieces that moved.
 */
using DG.Tweening;
using System.Collections.Generic;
using Tutorial;
using UnityEngine;

namespace Roles
{
	public class CucumberScript : MonoBehaviour
	{
		[SerializeField]
		private Transform[] m_PiecesOfCucumber;
		[SerializeField]
		private Transform[] m_PositionToMove;

		/// <summary>
		/// Duration in seconds shared by the rotate, scale and move tweens.
		/// </summary>
		private float m_MoveTime = 0.5f;

		private bool isActive;
		/// <summary>
		/// Blocks clicks while a piece is in flight; the completion callback or Init clears it.
		/// </summary>
		private bool isDown;
		/// <summary>
		/// Indices of pieces not yet moved. An index leaves only when its move completes, so each
		/// piece is chosen at most once per run.
		/// </summary>
		private List<int> m_ListOfCucumberIndexes;
		/// <summary>
		/// Indices of moved pieces, added when their move starts; Hide disables exactly these.
		/// </summary>
		private List<int> m_SelectedCucumber;
		/// <summary>
		/// Position within m_ListOfCucumberIndexes, not a piece index. The completion callback
		/// reads it again, so it relies on isDown stopping another Action before then.
		/// </summary>
		private int m_RandomCucumber;
		/// <summary>
		/// Completed moves, which also index the next slot in m_PositionToMove.
		/// </summary>
		private int m_CountCucumber;

		/// <summary>
		/// Snapshots filled in Start and reapplied by Init.
		/// </summary>
		private Vector3[] m_StartPosition;
		private Vector3[] m_StartScale;
		private Quaternion[] m_StartRotation;
		private Material[] m_StartMaterial;

		TutorialItem[] tutorial;

		void Start()
		{
			m_ListOfCucumberIndexes = new List<int>();
			m_SelectedCucumber = new List<int>();
			m_StartPosition = new Vector3[m_PiecesOfCucumber.Length];
			m_StartRotation = new Quaternion[m_PiecesOfCucumber.Length];
			m_StartScale = new Vector3[m_PiecesOfCucumber.Length];
			m_StartMaterial = new Material[m_PiecesOfCucumber.Length];
			m_CountCucumber = 0;
			for (int i = 0; i < m_PiecesOfCucumber.Length; i++)
			{
				m_ListOfCucumberIndexes.Add(i);
				m_StartPosition[i] = m_PiecesOfCucumber[i].position;
				m_StartScale[i] = m_PiecesOfCucumber[i].localScale;
				m_StartRotation[i] = m_PiecesOfCucumber[i].rotation;
				m_StartMaterial[i] = m_PiecesOfCucumber[i].GetComponent<SpriteRenderer>().material;
			}
		}

		/// <summary>
		/// In either mode a click acts only while active and with no move in progress.
		/// </summary>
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
			// The upper bound is exclusive: with three pieces left the pick is 0, 1 or 2.
			m_RandomCucumber = Random.Range(0, m_ListOfCucumberIndexes.Count);
			m_SelectedCucumber.Add(m_ListOfCucumberIndexes[m_RandomCucumber]);
			SpriteRenderer spriteRenderer = m_PiecesOfCucumber[m_ListOfCucumberIndexes[m_RandomCucumber]].GetComponent<SpriteRenderer>();
			// Lifts the piece above its neighbours during flight; the completion callback
			// subtracts the same 10.
			spriteRenderer.sortingOrder += 10;
			m_PiecesOfCucumber[m_ListOfCucumberIndexes[m_RandomCucumber]].DORotate(m_PositionToMove[m_CountCucumber].rotation.eulerAngles, m_MoveTime).SetId(RolesController.Instance.GetID());
			// A single float scales all three axes to the slot's x scale.
			m_PiecesOfCucumber[m_ListOfCucumberIndexes[m_RandomCucumber]].DOScale(m_PositionToMove[m_CountCucumber].localScale.x, m_MoveTime).SetId(RolesController.Instance.GetID());
			// Only the move tween is linear and carries the completion logic; all three tweens
			// share m_MoveTime.
			m_PiecesOfCucumber[m_ListOfCucumberIndexes[m_RandomCucumber]].transform.DOMove(m_PositionToMove[m_CountCucumber].position, m_MoveTime).SetEase(Ease.Linear).OnComplete(delegate ()
			{
				spriteRenderer.sortingOrder -= 10;
				m_PiecesOfCucumber[m_ListOfCucumberIndexes[m_RandomCucumber]].gameObject.GetComponent<SpriteRenderer>().material = DataScript.Instance.GetSplatter();
				// Removal comes after the material swap because that line still indexes the list
				// with m_RandomCucumber.
				m_ListOfCucumberIndexes.RemoveAt(m_RandomCucumber);
				m_CountCucumber++;
				// With three slots, the third completion makes the count 3 and ends this step.
				if (m_CountCucumber >= m_PositionToMove.Length)
				{
					isActive = false;
					RolesController.Instance.TurnOffBambuk();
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
		/// Resets pieces and progress but leaves isActive unchanged, so Activate is still needed.
		/// </summary>
		public void Init()
		{
			m_ListOfCucumberIndexes = new List<int>();
			m_SelectedCucumber = new List<int>();
			m_CountCucumber = 0;
			for (int i = 0; i < m_PiecesOfCucumber.Length; i++)
			{
				m_PiecesOfCucumber[i].gameObject.SetActive(true);
				m_ListOfCucumberIndexes.Add(i);
				m_PiecesOfCucumber[i].position = m_StartPosition[i];
				m_PiecesOfCucumber[i].rotation = m_StartRotation[i];
				m_PiecesOfCucumber[i].localScale = m_StartScale[i];
				m_PiecesOfCucumber[i].GetComponent<SpriteRenderer>().material = m_StartMaterial[i];
			}
			isDown = false;
		}

		/// <summary>
		/// In tutorial mode, queues three identical tap hints at this object's position; the first
		/// click's Action stops them.
		/// </summary>
		public void Activate()
		{
			isActive = true;
			if (RolesController.Instance.isTutorial)
			{
				tutorial = new TutorialItem[3];
				tutorial[0] = new TutorialItem(FingerAnimations.Tap, transform.position,0,false,50,0,"Default");
				tutorial[1] = tutorial[0];
				tutorial[2] = tutorial[0];
				TutorialManager.Instance.Play(tutorial, 2f,true,null, 3f);
			}
		}

		/// <summary>
		/// Disables only moved pieces; Init reactivates all of them.
		/// </summary>
		public void Hide()
		{
			for (int i = 0; i < m_SelectedCucumber.Count; i++)
			{
				m_PiecesOfCucumber[m_SelectedCucumber[i]].gameObject.SetActive(false);
			}
		}
	}	
}
