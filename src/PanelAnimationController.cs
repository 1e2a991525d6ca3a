/*
 * Slides a panel on its anchored Y. ShowPanel activates it and moves it to 0; HidePanel moves it
 * to YOffPos, then runs a callback or deactivates the object.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class PanelAnimationController : MonoBehaviour
{
    public float YOffPos = -1700f;

    [Header("Rummy Blue Variables")]
    public RectTransform TargetPanel;
    public GameObject Title_Txt;

    Tween PanelTween;

    public void ShowPanel()
    {
        gameObject.SetActive(true);
        if(Title_Txt != null)
        {
            Title_Txt.SetActive(true);
        }
        // Killing the running tween stops a show and a hide from racing when they are triggered in
        // quick succession.
        PanelTween?.Kill(false);

        PanelTween = TargetPanel.DOAnchorPosY(0, 0.5f).OnComplete(() =>
        {
            PanelTween = null;
        });
    }

    public void HidePanel(Action endAction = null)
    {
        if (Title_Txt != null)
        {
            Title_Txt.SetActive(false);
        }
        PanelTween?.Kill(false);

        PanelTween = TargetPanel.DOAnchorPosY(YOffPos, 0.5f).OnComplete(()=> 
        { 
            // A supplied endAction replaces deactivation, so the GameObject stays active unless
            // the callback turns it off.
            if(endAction != null)
            {
                endAction();
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        });
    }

    public void ButtonHide()
    {
        HidePanel(null);
    }
}
