/*
 * Fades three amount graphics (background, icon and text) between full and half alpha, and turns
 * the optional button's interactivity on or off to match. Fade in and fade out mirror each other.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class AmountToggleData
{
    public Image AmountBG;
    public Image AmountIcon;
    public TMP_Text AmountTxt;

    public Button Btn;

    public void DataFadeIn()
    {
        if(Btn != null)
        {
            Btn.interactable = true;
        }
        // Kills any running fades without completing them, so a quick switch between in and out
        // restarts cleanly instead of two tweens fighting over alpha.
        AmountBG.DOKill(false);
        AmountIcon.DOKill(false);
        AmountTxt.DOKill(false);

        // From(0.5f, true) sets alpha to 0.5 at once, then fades it to 1 over 0.5 seconds.
        AmountBG.DOFade(1f, 0.5f).From(0.5f, true);
        AmountIcon.DOFade(1f, 0.5f).From(0.5f, true);
        AmountTxt.DOFade(1f, 0.5f).From(0.5f, true);
    }

    public void DataFadeOut()
    {
        if (Btn != null)
        {
            Btn.interactable = false;
        }
        AmountBG.DOKill(false);
        AmountIcon.DOKill(false);
        AmountTxt.DOKill(false);

        AmountBG.DOFade(0.5f, 0.5f).From(1f, true);
        AmountIcon.DOFade(0.5f, 0.5f).From(1f, true);
        AmountTxt.DOFade(0.5f, 0.5f).From(1f, true);
    }
}
