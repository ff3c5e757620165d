/*
 * Gives a sprite button a quick squash when pressed and switches to the serialized target scene
 * when the press is released over it.
 */
using UnityEngine;
using FenveFen;
using DG.Tweening;

public class ButtonScript : MonoBehaviour {

    private float time = 0.05f;
    private float scaleX = 1.2f, scaleY = 0.6f;
    private bool isDown = false;
    float restScaleX = 0.5f, restScaleY = 0.5f;

    [SerializeField]
    private Scenes m_TargetScene;

    // Use this for initialization
    void Start()
    {
        // The rest scale is read from the editor-set transform, so a scale of 1 squashes to 1.2
        // wide and 0.6 tall for 0.05 s and then springs back.
        restScaleX = transform.localScale.x;
        restScaleY = transform.localScale.y;
    }

    void OnMouseDown()
    {
        // isDown blocks a second squash until OnMouseUp clears it.
        if (isDown == false)
        {
            isDown = true;
            gameObject.transform.DOScaleX(restScaleX * scaleX, time);
            gameObject.transform.DOScaleY(restScaleY * scaleY, time).OnComplete(delegate ()
            {
                gameObject.transform.DOScaleX(restScaleX, time);
                gameObject.transform.DOScaleY(restScaleY, time);
            });
        }
    }

    void OnMouseUpAsButton()
    {
        // The scene switches only if the press began on this object.
        if (isDown)
        {
            SceneLoader.Instance.SwitchToScene(m_TargetScene);
        }
    }

    void OnMouseUp()
    {
        isDown = false;
    }

    void ResetScale()
    {
        gameObject.transform.DOScaleX(restScaleX, time);
        gameObject.transform.DOScaleY( restScaleY, time);
    }
}
