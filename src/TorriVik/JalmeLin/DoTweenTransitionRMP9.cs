/*
 * Slides the given RectTransform to world Y 1000 over half a second with DOTween.
 */
using DG.Tweening;
using UnityEngine;

namespace TorriVik.JalmeLin
{
    public class DoTweenTransitionRMP9 : MonoBehaviour
    {
        public void panelMoves(RectTransform target)
        {
           
            target.DOMoveY(1000,.5f);
        }
    }
}
