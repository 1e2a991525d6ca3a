/*
 * Acts as the closed draw pile. OnAwake forces the slot, its layout element and its grid to a
 * 164x232 single-row stack, then sizes and hides a highlight image. Tapping the pile asks the
 * shared HandCardManager instance to draw a card. Every CardDesign under this transform counts as
 * part of the pile, and ResetGroup clears the highlight and those cards. OnAwake is a plain public
 * method that Unity does not call by itself, so it must run before AddCardToThisGroup, which
 * relies on the manager it caches.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TorriVik.JalmeLin
{
    public class ClosedDeckBehaviour : MonoBehaviour, IPointerDownHandler
    {
        private HandCardManager parentMainLayout;

        [SerializeField] private Image highlightImage;
        public void OnAwake()
        {
            // Caches the nearest HandCardManager above this object; it stays null if there is
            // none, and AddCardToThisGroup depends on it.
            parentMainLayout = transform.GetComponentInParent<HandCardManager>();

            // Update the RectTransform size for exact 164x232
            RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
            if (rectTransform != null)
            {
                rectTransform.sizeDelta = new Vector2(164f, 232f);
            }

            // Update LayoutElement if present
            LayoutElement layoutElement = gameObject.GetComponent<LayoutElement>();
            if (layoutElement != null)
            {
                layoutElement.preferredWidth = 164f;
                layoutElement.preferredHeight = 232f;
            }

            // Update GridLayoutGroup cell size
            GridLayoutGroup gridLayoutGroup = gameObject.GetComponent<GridLayoutGroup>();
            if (gridLayoutGroup != null)
            {
                gridLayoutGroup.cellSize = new Vector2(164f, 232f);
                // With 164-wide cells, a spacing of -163.2 moves each following card only 0.8
                // units to the right, so the pile looks like one stack with a faint edge.
                gridLayoutGroup.spacing = new Vector2(-163.2f, 0); // Card overlap
                gridLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedRowCount;
                gridLayoutGroup.constraintCount = 1; // Single row of cards
            }

            // Setup highlight image
            if (highlightImage != null)
            {
                RectTransform highlightRect = highlightImage.GetComponent<RectTransform>();
                if (rectTransform != null)
                {
                    highlightRect.sizeDelta = new Vector2(260f, 320f); // Slightly larger than card
                }

                highlightImage.gameObject.SetActive(false); // Initially hidden
                // Keeps the designed colour so each new pulse starts from its full alpha, even if
                // an earlier fade was stopped part way.
                _highlightColor = highlightImage.color;
            }

        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Goes through the singleton instance rather than the cached parentMainLayout.
            SingletonMonoBehaviour<HandCardManager>.Instance.GetCardFromClosedDeck();
        }
        public CardDesign[] GetCardsInThisGroup()
        {
            // Unity's default GetComponentsInChildren skips inactive objects, so only active cards
            // are returned.
            return GetComponentsInChildren<CardDesign>();
        }

        internal void AddCardToThisGroup(CardDesign pCards)
        {
            pCards.UpdateParentHolder(transform);
            parentMainLayout.UpdateGrpsHolder();
        }
        private Color _highlightColor = Color.white;
        public void HighlightThisGroup()
        {
            // Returning early while the highlight is visible keeps a running pulse from being
            // killed and restarted mid-fade.
            if (highlightImage.gameObject.activeSelf) return;
            highlightImage.DOKill();

            highlightImage.color = _highlightColor;
            highlightImage.gameObject.SetActive(true);
            // From() makes the tween start at alpha 0 and rise to the stored colour over 2
            // seconds; Yoyo with -1 loops makes it pulse until DisableHighlight kills it.
            highlightImage.DOFade(0, 2f).From().SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }

        public void DisableHighlight()
        {
            highlightImage.DOKill();
            highlightImage.gameObject.SetActive(false);
        }

        public void ResetGroup()
        {
            DisableHighlight();
            // The highlight is hidden before the cards are disabled.
            foreach (var item in GetCardsInThisGroup())
            {
                item.DisableThisCard();
            }
        }
    }
}
