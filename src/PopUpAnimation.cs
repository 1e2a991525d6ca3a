/*
 * Each time the object is enabled, its first child grows from half scale to its current scale over
 * 0.4 s, using DOTween's From.
 */
using DG.Tweening;
using UnityEngine;

public class PopUpAnimation : MonoBehaviour
{
    private Transform Panel;

    public void Awake() {
        Panel = transform.GetChild(0);
    }

    public void OnEnable()
    {
        Panel.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.4f).From();
    }
}
