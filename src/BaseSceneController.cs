/*
 * Base for scene controllers: it records the active scene's name as an id, and subclasses tag
 * their DOTween tweens with it through SetId. Enabling the component changes the background music.
 * Disabling it stops coroutines, the tweens tagged with that id, sound and the tutorial.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using FenveFen;
using UnityEngine.SceneManagement;

public class BaseSceneController : MonoBehaviour
{

    protected List<Tween> m_AllTweens;
    protected string id;
    // Use this for initialization
    protected void Awake()
    {
        // Set in Awake so the id exists before any subclass tags a tween with GetID.
        id = SceneManager.GetActiveScene().name;
        Debug.Log(id);
    }

    private void OnEnable()
    {
        DataScript.Instance.ChangeBackgroundMusic();
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        KillAllTween();
        AudioController.StopSound();
        Tutorial.TutorialManager.Instance.Stop();
    }

    public string GetID()
    {
        return id;
    }

    protected void KillAllTween()
    {
        // Only tweens tagged with this id are collected, so untagged tweens keep running after
        // disable.
        m_AllTweens = DG.Tweening.DOTween.TweensById(id);
        if (m_AllTweens != null)
        {
            for (int i = 0; i < m_AllTweens.Count; i++)
            {
                if (m_AllTweens[i].IsActive())
                {
                    m_AllTweens[i].Kill();
                }
            }
            Debug.Log(m_AllTweens.Count + " tween(s) was Killed");
        }
    }
}
