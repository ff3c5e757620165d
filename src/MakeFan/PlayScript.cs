/*
 * Turns a sprite into a press button for the play-again choice. A press squashes it and springs it
 * back, and a full click calls PlayAgain or DontPlay on MakeFanController, chosen by isPlay.
 */
using DG.Tweening;
using UnityEngine;

namespace MakeFan
{
    public class PlayScript : MonoBehaviour
    {
        public bool isPlay;
        private bool isDown;
        /// <summary>
        /// Sizes are saved once in Start. Each squash then works from the original size and returns
        /// to it, rather than growing with every press.
        /// </summary>
        private float scaleX;
        private float scaleY;
        private void Start()
        {
            scaleX = transform.localScale.x;
            scaleY = transform.localScale.y;
        }
        private void OnMouseDown()
        {
            if (!isDown)
            {
                isDown = true;
                // The squash lasts 0.05 s: width 1.3 times and height 0.6 times the saved size
                // (1.0 becomes 1.3 by 0.6). After it, both axes tween back to the saved size.
                transform.DOScaleX(scaleX * 1.3f, .05f).SetId(MakeFanController.Instance.GetID());
                transform.DOScaleY(scaleY * .6f, .05f).SetId(MakeFanController.Instance.GetID()).OnComplete(() =>
                {
                    transform.DOScaleX(scaleX, .05f).SetId(MakeFanController.Instance.GetID());
                    transform.DOScaleY(scaleY, .05f).SetId(MakeFanController.Instance.GetID());
                });
            }
        }
        private void OnMouseUp()
        {
            isDown = false;
        }
        private void OnMouseUpAsButton()
        {
            if (isDown)
            {
                if (isPlay)
                {
                    MakeFanController.Instance.PlayAgain();
                }
                else
                {
                    MakeFanController.Instance.DontPlay();
                }
            }
        }
        private void ResetScale()
        {
            transform.DOScaleX(scaleX, .05f).SetId(MakeFanController.Instance.GetID());
            transform.DOScaleY(scaleY, .05f).SetId(MakeFanController.Instance.GetID());
        }
    }
}
