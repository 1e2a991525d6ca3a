/*
 * Runs endless horizontal sweep tweens on rect transforms for the game-mode shine effects. Start
 * launches three sweeps, and a looping scale shake is available for any target on request.
 */
using DG.Tweening;
using UnityEngine;

namespace TorriVik.JalmeLin
{
    public class DoTweenMoves : MonoBehaviour
    {
        public RectTransform dealRummyShine;
        public RectTransform poolRummyShine;
        public RectTransform pointRummyShine;

        public RectTransform pointRummyMode;
        public RectTransform dealRummyMode;
        public RectTransform poolRummyMode;

        /// <summary>
        /// Deal and pool shines start after 1 second and the point shine after 2.5 seconds, so the
        /// point sweep runs out of step with the other two.
        /// </summary>
        public void Start()
        {
            GameModeShine(dealRummyShine, 1);
            GameModeShine(poolRummyShine, 1);
            PointRummyshine(pointRummyShine, 2.5f);
        }

        /// <summary>
        /// Moves the target linearly to local x 250 over 4 seconds and repeats forever. With
        /// LoopType.Restart it jumps back to its starting x on each loop.
        /// </summary>
        public void GameModeShine(RectTransform target, float delay = 0f)
        {
            target.DOLocalMoveX(250, 4f).SetEase(Ease.Linear).SetDelay(delay).SetLoops(-1, LoopType.Restart);
        }
        /// <summary>
        /// Same as GameModeShine except that the sweep ends at local x 300.
        /// </summary>
        public void PointRummyshine(RectTransform target, float delay = 0f)
        {
            target.DOLocalMoveX(300, 4f).SetEase(Ease.Linear).SetDelay(delay).SetLoops(-1, LoopType.Restart);
        }

        public void ShakeGamemodes(RectTransform target, float delay = 0f)
        {
            // Shakes the scale for 6 seconds with strength 0.05, vibrato 5, randomness 0.05 and
            // fade-out, then loops forever.
            target.DOShakeScale(6, 0.05f, 5, 0.05f, true).SetDelay(delay).SetLoops(-1);
        }

    }
}
