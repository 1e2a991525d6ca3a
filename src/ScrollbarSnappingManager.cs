/*
 * Snaps a scrollbar to the nearest of three stops (0, 0.5 and 1) and styles the game-mode panels
 * by their distance from the current value. When enabled, the bar is driven to 0 and snapped.
 * SnapScrollbar waits, picks a stop and tweens there, and ScrollbarTween lets a new snap or a
 * press cancel the old tween.
 */
using System;
using System.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScrollbarSnappingManager : MonoBehaviour
{
    public Scrollbar MyScrollbar;
    Tween ScrollbarTween;

    public GameModePanelData PointPanelData;
    public GameModePanelData PoolPanelData;
    public GameModePanelData DealPanelData;

    void OnEnable()
    {
        ResetScrollBar();
    }

    public void ScrollingEffects()
    {
        PanelEffects(PointPanelData, 0f);
        PanelEffects(PoolPanelData, 0.5f);
        PanelEffects(DealPanelData, 1f);
    }

    /// <summary>
    /// Each panel's stop is pos, and dist is how far the bar is from it, so only the nearest panel
    /// is full size and fully opaque.
    /// </summary>
    void PanelEffects(GameModePanelData panel, float pos)
    {
        float dist = Mathf.Abs(MyScrollbar.value - pos);

        if (dist <= 0.5f)
        {
            // Scale goes from 1 at dist 0 to 0.85 at dist 0.5, e.g. dist 0.25 gives 0.925.
            panel.Panel.localScale = Vector2.Lerp(Vector2.one, (Vector2.one * .85f), Mathf.InverseLerp(0, 0.5f, dist));

            // Alpha falls faster, reaching 0.75 at dist 0.25 and staying clamped there beyond it,
            // e.g. dist 0.125 gives 0.875.
            float alpha = Mathf.Lerp(1f, 0.75f, Mathf.InverseLerp(0, 0.25f, dist));
            panel.PanelBG.color = new Color(panel.PanelBG.color.r, panel.PanelBG.color.g, panel.PanelBG.color.b, alpha);
            panel.PanelIcon.color = new Color(panel.PanelIcon.color.r, panel.PanelIcon.color.g, panel.PanelIcon.color.b, alpha);
            panel.PlayeBtn.color = new Color(panel.PlayeBtn.color.r, panel.PlayeBtn.color.g, panel.PlayeBtn.color.b, alpha);
            panel.TitleTxt.color = new Color(panel.TitleTxt.color.r, panel.TitleTxt.color.g, panel.TitleTxt.color.b, alpha);
            panel.BtnTxt.color = new Color(panel.BtnTxt.color.r, panel.BtnTxt.color.g, panel.BtnTxt.color.b, alpha);
            panel.Info_Txt.color = new Color(panel.Info_Txt.color.r, panel.Info_Txt.color.g, panel.Info_Txt.color.b, alpha);
        }
        else
        {
            panel.Panel.localScale = (Vector2.one * .85f);
            panel.PanelBG.color = new Color(panel.PanelBG.color.r, panel.PanelBG.color.g, panel.PanelBG.color.b, 0.75f);
            panel.PanelIcon.color = new Color(panel.PanelIcon.color.r, panel.PanelIcon.color.g, panel.PanelIcon.color.b, 0.75f);
            panel.PlayeBtn.color = new Color(panel.PlayeBtn.color.r, panel.PlayeBtn.color.g, panel.PlayeBtn.color.b, 0.75f);
            panel.TitleTxt.color = new Color(panel.TitleTxt.color.r, panel.TitleTxt.color.g, panel.TitleTxt.color.b, 0.75f);
            panel.BtnTxt.color = new Color(panel.BtnTxt.color.r, panel.BtnTxt.color.g, panel.BtnTxt.color.b, 0.75f);
            panel.Info_Txt.color = new Color(panel.Info_Txt.color.r, panel.Info_Txt.color.g, panel.Info_Txt.color.b, 0.75f);
        }
    }

    public async void SnapScrollbar()
    {
        // Waits 0.25 seconds before reading the value, so the snap uses where the bar ended up.
        await Task.Delay(TimeSpan.FromSeconds(0.25f));
        float snapPosY = 0;

        // Values split at 0.25 and 0.75, e.g. 0.3 snaps to 0.5 and 0.8 snaps to 1.
        if (MyScrollbar.value <= 0.25f)
        {
            snapPosY = 0;
        }
        else if (MyScrollbar.value > 0.25f && MyScrollbar.value <= 0.75f)
        {
            snapPosY = 0.5f;
        }
        else
        {
            snapPosY = 1;
        }

        ScrollbarTween?.Kill(false);

        ScrollbarTween = DOTween.To(() => MyScrollbar.value, x => MyScrollbar.value = x, snapPosY, 0.25f)
            .OnUpdate(() =>
            {
                // Holding the primary mouse button cancels the snap, so the snap does not override
                // the user's drag.
                if (Input.GetMouseButton(0))
                {
                    ScrollbarTween.Kill(false);
                }
            })
            .OnComplete(() =>
            {
                ScrollbarTween.Kill(false);
                ScrollbarTween = null;
            });
    }

    public void ResetScrollBar()
    {
        // Scrollbar clamps its value to the range 0 to 1, so tweening toward -5 quickly drives the
        // bar to 0. SnapScrollbar then runs after 0.2 seconds, plus its own 0.25-second wait.
        DOTween.To(() => MyScrollbar.value, x => MyScrollbar.value = x, -5, 0.1f);
        Invoke("SnapScrollbar", 0.2f);
    }
}

[Serializable]
public class GameModePanelData
{
    public RectTransform Panel;
    public Image PanelBG;
    public Image PanelIcon;
    public Image PlayeBtn;
    public TMPro.TMP_Text TitleTxt;
    public TMPro.TMP_Text BtnTxt;
    public TMPro.TMP_Text Info_Txt;
}
