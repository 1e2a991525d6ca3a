/*
 * Slides a RectTransform vertically by tweening its bottom and top offsets to the same y value
 * over 0.25 seconds, to ScrollDownPos or to ScrollUpPos.
 */
using DG.Tweening;
using UnityEngine;

public class BankDropdown : MonoBehaviour
{
    public RectTransform Target;
    public int ScrollDownPos;
    public int ScrollUpPos = 2400;

    public void ScrollDown()
    {
        // offsetMin is a struct, so the tween changes the y of a local copy and OnUpdate writes
        // the copy back, which leaves x unchanged; offsetMax follows the same pattern.
        Vector2 minPos = Target.offsetMin;
        DOTween.To(() => minPos.y, y => minPos.y = y, ScrollDownPos, 0.25f).OnUpdate(()=> {
            Target.offsetMin = minPos;
        });

        Vector2 maxPos = Target.offsetMax;
        DOTween.To(() => maxPos.y, y => maxPos.y = y, ScrollDownPos, 0.25f).OnUpdate(()=> {
            Target.offsetMax = maxPos;
        });
    }

    public void ScrollUp()
    {
        Vector2 scrollPos = Target.offsetMin;
        DOTween.To(() => scrollPos.y, y => scrollPos.y = y, ScrollUpPos, 0.25f).OnUpdate(()=> {
            Target.offsetMin = scrollPos;
        });

        Vector2 maxPos = Target.offsetMax;
        DOTween.To(() => maxPos.y, y => maxPos.y = y, ScrollUpPos, 0.25f).OnUpdate(()=> {
            Target.offsetMax = maxPos;
        });
    }
}
