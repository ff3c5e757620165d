/*
 * A clickable leaf whose clicks are gated by Activate and Disable. A bad leaf plays one of three
 * random sounds and blocks clicks for that clip's length plus 0.1 s. A good leaf squashes to 1.2
 * times width and 0.6 times height, then springs back. Releasing the press over a good leaf hands
 * the object to MakeFanController.Instance.TakeRectangle. Init reuses the leaf by restoring the
 * scale and sprite captured in Start, then placing it and setting its draw order.
 */
using DG.Tweening;
using UnityEngine;


namespace MakeFan
{
    public class LeafScript : MonoBehaviour
    {
        [SerializeField] private bool isGood;
        private bool isActive;
        private bool isDown;

        private Vector3 position;
        private Vector3 scale;

        private Sprite sprite;
        private string[] sounds = { "hp-200", "hp-201", "hp-202" };

        /// <summary>
        /// Length in seconds of each half of the squash tween.
        /// </summary>
        private float time = 0.1f;

        private void Start()
        {
            position = gameObject.transform.localPosition;
            scale = gameObject.transform.localScale;
            sprite = gameObject.GetComponent<SpriteRenderer>().sprite;
        }

        private void OnMouseDown()
        {
            if (isActive)
            {
                Debug.Log(gameObject.name);
                if (!isDown)
                {
                    isDown = true;

                    if (!isGood)
                    {
                        // The int overload excludes the max, so the index is 0, 1 or 2.
                        int soundIndex = Random.Range(0, sounds.Length);

                        AudioController.PlaySound(sounds[soundIndex]);

                        isActive = false;
                        // The clip is looked up by the same name through LanguageAudio, and its
                        // length sets how long clicks stay blocked.
                        DOVirtual.DelayedCall(LanguageAudio.GetSoundByName(sounds[soundIndex]).length + 0.1f, () =>
                        {
                            isActive = true;
                        }).SetId(MakeFanController.Instance.GetID());
                    }
                    else
                    {
                        transform.DOScaleX(scale.x * 1.2f, time)
                            .SetId(MakeFanController.Instance.GetID());
                        transform.DOScaleY(scale.y * 0.6f, time)
                            .SetId(MakeFanController.Instance.GetID())
                                .OnComplete(() =>
                                {
                                    transform.DOScaleX(scale.x, time).SetId(MakeFanController.Instance.GetID());
                                    transform.DOScaleY(scale.y, time).SetId(MakeFanController.Instance.GetID());
                                });
                    }
                }
            }
        }

        private void OnMouseUp()
        {
            // Clears the press so the next press can register again.
            isDown = false;
        }

        private void OnMouseUpAsButton()
        {
            // isDown must have been set by a press made while active, so a release alone never
            // takes the leaf.
            if (isDown && isGood)
            {
                MakeFanController.Instance.TakeRectangle(gameObject);
            }
        }

        public void Init(Vector3 pos, int order)
        {
            gameObject.SetActive(true);
            transform.position = pos;
            // Good leaves get local z of -1 after placement, and bad leaves keep the z of pos.
            if (isGood) transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -1);
            transform.localScale = scale;
            transform.rotation = Quaternion.Euler(Vector3.zero);

            gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
            // Draw order is offset by 6. For example, order 3 gives 9, so a higher order draws on
            // top.
            gameObject.GetComponent<SpriteRenderer>().sortingOrder = 6 + order;
        }

        public void Activate()
        {
            isActive = true;
        }

        public void Disable()
        {
            isActive = false;
        }
    }
}
