/*
 * Acts as the open discard pile. Tapping it asks the HandCardManager instance to take a card from
 * this pile. Dropping a dragged card discards it, but only in the PlayerTurnStarted state, while
 * the turn checks pass and the hand count matches GameController's count. Cards are children of
 * this transform, and the last sibling is treated as the top card. _dragOffsetHalved pairs the
 * halving of a card's drag offset on enter with the doubling on exit. OnAwake is not called by
 * Unity and must run before drops or adds, which use the cached manager.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TorriVik.JalmeLin
{
    public class OpenDeckSlotBehaviour : BaseDroppable, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        private HandCardManager parentMainLayout;
        /// <summary>
        /// True between a halving in OnPointerEnter and the matching doubling in OnPointerExit; one
        /// flag is shared by whatever card is being dragged.
        /// </summary>
        private bool _dragOffsetHalved;

        [SerializeField] private Image highlightImage;
        public void OnAwake()
        {
            // Caches the nearest HandCardManager above this object for OnDrop and
            // AddCardToThisGroup.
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

            // Setup highlight image
            if (highlightImage != null)
            {
                RectTransform highlightRect = highlightImage.GetComponent<RectTransform>();
                if (rectTransform != null)
                {
                    highlightRect.sizeDelta = new Vector2(260f, 320f); // Slightly larger than card
                }

                highlightImage.gameObject.SetActive(false); // Initially hidden
                _highlightColor = highlightImage.color;
            }
        }
        public override void OnDrop(PointerEventData eventData)
        {
            if (eventData.pointerDrag == null) return;
            RummyCardBehaviour rummyCard = eventData.pointerDrag.GetComponent<RummyCardBehaviour>();
            // Uses the same 40-unit turn window as the finish slot, and also requires the
            // PlayerTurnStarted state.
            if (GameManager.instance.gameState.currentState == GameState.PlayerTurnStarted && rummyCard != null && GameManager.instance.gameState.isTakeCard && GameManager.instance.GetPlayerState().isMyTurn && GameManager.instance.GetPlayerState().myTurnTime + 40 - GameManager.instance.GetCurrentTime() >= 0)
            {
                // If the number of cards in hand differs from GameController.cardCount, the cards
                // are reset and the drop is dropped without discarding anything.
                if (SingletonMonoBehaviour<HandCardManager>.Instance.GetCardCountInHandCards() != SingletonMonoBehaviour<GameController>.Instance.cardCount)
                {
                    GameManager.instance.ResetCards(true);
                    LoggerUtils.LogError("error handle");
                    return;
                }
                // The order is: discard through the manager, clear the card's dummy cards, then
                // reposition the hand. The coroutine runs on this component, so Unity stops it if
                // this object is deactivated.
                parentMainLayout.OnDiscardBtnOrDroppedCard(rummyCard);
                rummyCard.ResetDummyCards();
                StartCoroutine(SingletonMonoBehaviour<HandCardManager>.Instance.ResetHandCardPositions());
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            LoggerUtils.LogError("open deck action");
            SingletonMonoBehaviour<HandCardManager>.Instance.GetCardFromOpenDeck();
        }
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (eventData.pointerDrag == null) return;
            var card = eventData.pointerDrag;
            RummyCardBehaviour rummyCard = card.GetComponent<RummyCardBehaviour>();

            if (rummyCard != null)
            {
                RectTransform image = card.GetComponent<RectTransform>();
                // Unlike the finish slot, shrinking only happens when a discard is currently
                // allowed, and OnPointerExit only doubles dragYMinOffset after a matching halve.
                if (image != null && GameManager.instance.gameState.isTakeCard && GameManager.instance.GetPlayerState().isMyTurn)
                {
                    LoggerUtils.LogError("open deck action");
                    rummyCard.dragYMinOffset = rummyCard.dragYMinOffset / 2;
                    _dragOffsetHalved = true;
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
                    // Doubling only after a recorded halving keeps an unmatched exit from
                    // inflating the offset; the size below is restored either way.
                    if (_dragOffsetHalved)
                    {
                        rummyCard.dragYMinOffset = rummyCard.dragYMinOffset * 2;
                        _dragOffsetHalved = false;
                    }
                    image.sizeDelta = new Vector2(200f, 288f);
                }
            }
        }
        public CardDesign[] GetCardsInThisGroup()
        {
            return GetComponentsInChildren<CardDesign>();
        }

        internal void AddCardToThisGroup(CardDesign pCards, bool isThrowCard = false)
        {
            pCards.SetCardShadow(false);
            pCards.UpdateParentHolder(transform);
            parentMainLayout.UpdateGrpsHolder();
            // Moving the card to the last sibling makes it the top card that GetTopCard returns.
            pCards.transform.SetAsLastSibling();
            // Unity's integer Random.Range excludes its upper bound, so a thrown card tilts
            // between -15 and 14 degrees; a card added any other way is set back to 0.
            int randomAxis = Random.Range(-15, 15);
            LoggerUtils.Log(isThrowCard + " random axis is " + randomAxis.ToString(), LogLevel.Verbose);
            pCards.transform.localEulerAngles = new Vector3(0, 0, isThrowCard? randomAxis : 0);
        }

        internal CardDesign GetTopCard()
        {
            if (transform.childCount == 0) return null;
            // The last child is the top card. This returns null if that child has no CardDesign.
            return transform.GetChild(transform.childCount - 1).GetComponent<CardDesign>();
        }
        internal CardDesign GetSecondTopCard()
        {
            // Needs at least two children and returns the card lying directly under the top one.
            if (transform.childCount < 2) return null;
            return transform.GetChild(transform.childCount - 2).GetComponent<CardDesign>();
        }

        /// <summary>
        /// Keeps the designed colour so each pulse restarts from its full alpha.
        /// </summary>
        Color _highlightColor = Color.white;
        public void HighlightThisGroup()
        {
            // Returning while the highlight is visible avoids restarting a pulse that is already
            // running.
            if (highlightImage.gameObject.activeSelf) return;
            highlightImage.DOKill();

            highlightImage.color = _highlightColor;
            highlightImage.gameObject.SetActive(true);
            // Fades in from alpha 0 over 2 seconds and then loops back and forth until
            // DisableHighlight kills the tween.
            highlightImage.DOFade(0, 2f).From().SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }

        public void DisableHighlight()
        {
            highlightImage.DOKill();
            highlightImage.gameObject.SetActive(false);
        }

        public void ResetGroup()
        {
            // Hides the highlight, then disables every active card found under the pile.
            DisableHighlight();
            foreach (var item in GetCardsInThisGroup())
            {
                item.DisableThisCard();
            }
        }
    }
}
