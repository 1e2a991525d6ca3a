/*
 * Acts as a drop target for finishing a turn with one dragged card. A card is passed to
 * HandCardManager only when the slot is empty and the player's turn checks pass. Awake sizes the
 * slot like the deck slots and gives the grid a full -164 overlap, so any cards placed here sit
 * exactly on top of each other. While a card is dragged over the slot, entering shrinks it to slot
 * size and halves its drag offset, and leaving restores both. rummyCardInGroup records the held
 * card: AddCardToThisGroup sets it, and ResetGroup clears it so the slot accepts drops again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TorriVik.JalmeLin
{
    public class FinishSlotBehaviour : BaseDroppable, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Serialized, so it can be set in the inspector; while it is non-null, OnDrop ignores new
        /// cards.
        /// </summary>
        [SerializeField]
        private CardDesign rummyCardInGroup;
        private HandCardManager parentMainLayout;

        [SerializeField] Image highlightImage;
        private Color _highlightColor;

        private void Awake()
        {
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
                gridLayoutGroup.spacing = new Vector2(-164f, 0); // Card overlap
                gridLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedRowCount;
                gridLayoutGroup.constraintCount = 1; // Single row of cards
            }

            if (highlightImage != null)
            {
                RectTransform highlightRect = highlightImage.GetComponent<RectTransform>();
                if (rectTransform != null)
                {
                    highlightRect.sizeDelta = new Vector2(260f, 328f); // Slightly larger than card
                }

                highlightImage.gameObject.SetActive(false); // Initially hidden
                _highlightColor = highlightImage.color;
            }
        }

        public override void OnDrop(PointerEventData eventData)
        {
            if (eventData.pointerDrag == null) return;
            RummyCardBehaviour rummyCard = eventData.pointerDrag.GetComponent<RummyCardBehaviour>();

            // The last test is a 40-unit window on the game clock. For example, with myTurnTime
            // 100, a drop at time 135 gives 5 and is accepted, time 140 gives 0 and is still
            // accepted, and time 141 gives -1 and is rejected.
            if (rummyCard != null && rummyCardInGroup == null && GameManager.instance.gameState.isTakeCard && GameManager.instance.GetPlayerState().isMyTurn && GameManager.instance.GetPlayerState().myTurnTime + 40 - GameManager.instance.GetCurrentTime() >= 0)
            {
                // Only the manager is told here; the card is stored in this slot when
                // AddCardToThisGroup is called.
                parentMainLayout.OnFinishBtnOrDroppedCard(rummyCard);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (eventData.pointerDrag == null) return;
            var card = eventData.pointerDrag;
            RummyCardBehaviour rummyCard = card.GetComponent<RummyCardBehaviour>();

            if (rummyCard != null)
            {
                RectTransform image = card.GetComponent<RectTransform>();
                if (image != null)
                {
                    // Halving here and doubling in OnPointerExit gives back the starting offset
                    // only when each enter is matched by an exit for the same card.
                    rummyCard.dragYMinOffset = rummyCard.dragYMinOffset / 2;
                    // Shrinks the dragged card to the slot's 164x232 cell while it hovers.
                    image.sizeDelta = new Vector2(164f, 232f);
                }
            }
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            if (eventData.pointerDrag == null) return;
            var card = eventData.pointerDrag;
            RummyCardBehaviour rummyCard = card.GetComponent<RummyCardBehaviour>();
            if (rummyCard != null)
            {
                RectTransform image = card.GetComponent<RectTransform>();
                if (image != null)
                {
                    rummyCard.dragYMinOffset = rummyCard.dragYMinOffset * 2;
                    // 200x288 is the size a dragged card returns to after leaving the slot.
                    image.sizeDelta = new Vector2(200f, 288f);
                }
            }
        }

        internal void AddCardToThisGroup(CardDesign pCards)
        {
            rummyCardInGroup = pCards;
            // The card's shadow is turned off before it is reparented under this slot and the
            // manager refreshes its holders.
            pCards.SetCardShadow(false);
            pCards.UpdateParentHolder(transform);
            parentMainLayout.UpdateGrpsHolder();
        }
        public void HighlightThisGroup()
        {
            if (highlightImage.gameObject.activeSelf) return;
            highlightImage.DOKill();

            highlightImage.color = _highlightColor;
            highlightImage.gameObject.SetActive(true);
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
            // Clearing the reference lets OnDrop accept a card again.
            if (rummyCardInGroup != null)
            {
                rummyCardInGroup.DisableThisCard();
                rummyCardInGroup = null;
            }
        }
    }
}
