/*
 * Plays three voice prompts in a chain, then lets the player drop goods onto item positions. Once
 * every position is filled, it raises the current stage and loads the map scene. Action moves
 * through the stages by delayed callbacks. Item is called with each dropped good and places it,
 * using isTable to split the first drop from the rest. count tracks the placed goods.
 */
using System.Collections;
using FenveFen;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnloadingCar
{
public class UnloadingCarController : BaseSceneController
{
	public static UnloadingCarController Instance;

	[SerializeField]
	private SkeletonAnimation m_FatherLeo;
	[SerializeField]
	private Transform m_FatherLeoMovePosition;
	[SerializeField]
	private Transform[] m_ItemPosition;
	[SerializeField]
	private GoodScript[] m_Goods;

	private bool isTable;
	private int count;

	void Awake()
	{
		base.Awake();
		Instance = this;
	}

	void Start()
	{
		m_FatherLeo.skeleton.SetAttachment("Body", "Body");
		Action(Stage.Action1);
	}

	/// <summary>
	/// Each prompt stage waits for the value PlaySound returns plus 0.2 seconds, then calls the
	/// next stage, so Action1 runs through to Action4 without input. Action4 stops the mouth track
	/// and activates only the first good.
	/// </summary>
	void Action(Stage stage)
	{
		switch(stage)
		{
			case Stage.Action1:
				count = 0;
				DOVirtual.DelayedCall(AudioController.PlaySound("hp-47", AudioController.StreamGroup.FX) + 0.2f, () =>
				{
					Action(Stage.Action2);
				}).SetId(Instance.GetID());
				break;

			case Stage.Action2:
				DOVirtual.DelayedCall(AudioController.PlaySound("hp-48", AudioController.StreamGroup.FX) + 0.2f, () =>
				{
					Action(Stage.Action3);
				}).SetId(Instance.GetID());
				break;

			case Stage.Action3:
				// Track 1 loops the mouth animation over track 0, and Action4 empties track 1
				// again.
				m_FatherLeo.state.SetAnimation(1, "Mouth", true);
				DOVirtual.DelayedCall(AudioController.PlaySound("dh-23", AudioController.StreamGroup.FX) + 0.2f, () =>
				{
					Action(Stage.Action4);
				}).SetId(Instance.GetID());
				break;

			case Stage.Action4:
				m_FatherLeo.state.SetEmptyAnimation(1, 0f);
				m_Goods[0].Activate();
				break;

			case Stage.Action5:
				break;
		}
	}

	/// <summary>
	/// Until the first good is placed, only index 0 is accepted and other drops are ignored. After
	/// that, any index is placed, with an animation picked by index.
	/// </summary>
	public void Item(int index, GameObject good)
	{
		if(!isTable)
		{
			if(index == 0)
			{
				count++;
				AudioController.PlaySound("fx-1", AudioController.StreamGroup.FX);
				good.transform.DOMove(m_ItemPosition[index].position, 1f).OnComplete(() =>
				{
					m_FatherLeo.state.SetAnimation(0, "Put1", false);
					good.transform.SetParent(m_ItemPosition[index].transform);
				}).SetId(Instance.GetID());
				m_Goods[index].Disable();
				good.transform.DORotate(new Vector3(0f, 0f, 360f), 1f, RotateMode.FastBeyond360).SetId(Instance.GetID());
				// The goods from index 1 onward become droppable only after the first one is
				// placed.
				for(int i = 1; i < m_Goods.Length; i++)
				{
					m_Goods[i].Activate();
				}
				isTable = true;
			}
		}
		else
		{
			AudioController.PlaySound("fx-1", AudioController.StreamGroup.FX);
			good.transform.DOMove(m_ItemPosition[index].position, 1f).OnComplete(() =>
			{
				// MoveToTarget eases the good toward its slot at 1 unit per second until it is
				// within 0.1 units.
				StartCoroutine(MoveToTarget(good.transform, m_ItemPosition[index]));
				if(index == 1)
				{
					m_FatherLeo.state.SetAnimation(0, "Put1", false);
				}
				else if(index == 2 || index == 4)
				{
					m_FatherLeo.state.SetAnimation(0, "Put2", false);
				}
				else
				{
					m_FatherLeo.state.SetAnimation(0, "Put3", false);
					good.GetComponent<SpriteRenderer>().sortingOrder = 1;
				}
				good.transform.SetParent(m_ItemPosition[index].transform);
				// count goes up when the move finishes, not at the drop. The first good also
				// counts, so with five positions the first drop gives 1 and four more reach 5.
				count++;

				if(count == m_ItemPosition.Length)
				{
					DOVirtual.DelayedCall(0.6f, () =>
					{
						DataScript.Instance.CurrentStage++;
						SceneLoader.Instance.SwitchToScene(Scenes.Map, SceneLoader.TransitionMethod.Default, -1f, LoadSceneMode.Single);
					}).SetId(Instance.GetID());
				}
			}).SetId(Instance.GetID());

			m_Goods[index].Disable();
		}
	}

	IEnumerator MoveToTarget(Transform item, Transform target)
	{
		while(Vector2.Distance(item.transform.position, target.transform.position) > 0.1f)
		{
			item.position = Vector2.MoveTowards(item.position, target.position, 1 * Time.deltaTime);
			yield return new WaitForEndOfFrame();
		}
	}

	private enum Stage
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
	}
}
}
