/*
 * Each time the object is enabled, its first child grows from half size to full over 0.3 s.
 */
using UnityEngine;
using DG.Tweening;

public class AnimateNDisablePopup : MonoBehaviour
{
    private Transform Panel;

    private void Awake()
    {
        Panel = transform.GetChild(0);
    }

    public void OnEnable()
    {
        Panel.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.3f).From();
    }
}
