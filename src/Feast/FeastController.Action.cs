using UnityEngine;
using DG.Tweening;
using FenveFen;

namespace Feast
{
	/// <summary>
	/// The feast's steps: FatherBo and JiBo come in while the voice steps pass, JiBo's arrival
	/// brings the cloud, the cloud's "Show" starts the show and fireworks, the titles fade in and
	/// the last scene loads.
	/// </summary>
	public partial class FeastController
	{
		void Action(Stage stage)
		{
			switch (stage)
			{
				case Stage.Action1:
					// Both entrances start together; OnCompleteFatherBo and OnCompleteJiBo chain
					// their Move1, Move2 and Move3.
					FatherShow();
					m_JiBo.state.SetAnimation(0, "Move1", false);
					// The voice steps have no known lines, so each waits a fixed time.
					DOVirtual.DelayedCall(time, VoiseShow2).SetId(Instance.GetID());
					break;

				case Stage.Action2:
					DOVirtual.DelayedCall(time, VoiseShow3).SetId(Instance.GetID());
					break;

				case Stage.Action3:
					DOVirtual.DelayedCall(time, VoiseShow4).SetId(Instance.GetID());
					break;

				case Stage.Action4:
					break;

				case Stage.Action5:
					DOVirtual.DelayedCall(time, CloudShow).SetId(Instance.GetID());
					break;

				case Stage.Action6:
					// The end of "Show" leads to Action7 through OnCompleteCloud.
					m_Cloud.transform.position = m_CloudRoot.position;
					m_Cloud.gameObject.SetActive(true);
					m_Cloud.state.SetAnimation(0, "Show", false);
					break;

				case Stage.Action7:
					m_Fight.SetActive(true);
					m_Particle.SetActive(true);
					m_Titles.DOColor(Color.white, time).SetId(Instance.GetID()).OnComplete(() =>
					{
						// Nothing else loads the last scene.
						DOVirtual.DelayedCall(time, () =>
						{
							SceneLoader.Instance.SwitchToScene(Scenes.LastScene);
						}).SetId(Instance.GetID());
					});
					break;
			}
		}
	}
}
