using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TorriVik
{
    /// <summary>
    /// A card in the player's hand: it can be selected with a click and dragged between groups and
    /// onto the open and finish slots. The face is drawn by the CardDesign on the same object;
    /// selecting a card lifts that face to y = 32, which HandCardManager reads back.
    /// </summary>
    public class RummyCardBehaviour : BaseDraggable, IPointerClickHandler
    {
        public static event Action<RummyCardBehaviour> OnItemSelectEvent;
        public static event Action<RummyCardBehaviour> OnItemDeselectEvent;

        private const float SelectedFrontY = 32f;

        public bool CanCardSelectOrDrag;
        public CanvasGroup canvasGrp;
        /// <summary>
        /// How far above the pointer a dragged card is held. The slots halve it while the card is
        /// shrunk over them and double it again when it leaves.
        /// </summary>
        public float dragYMinOffset = 40f;

        private float startDragYMinOffset;
        private CardDesign cardDesign;
        private bool isSelected;
        /// <summary>
        /// The group the dragged card is over, if any.
        /// </summary>
        private Transform refHolder;

        private CardDesign Design
        {
            get
            {
                if (cardDesign == null)
                    cardDesign = GetComponent<CardDesign>();
                return cardDesign;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            startDragYMinOffset = dragYMinOffset;
            if (canvasGrp == null)
                canvasGrp = GetComponent<CanvasGroup>();
            if (canvasGrp == null)
                canvasGrp = gameObject.AddComponent<CanvasGroup>();
        }

        public CardData GetCardData()
        {
            return Design.GetCardData();
        }

        public void SetCardModel(CardData cardModel, bool canFlipAnimate = false, bool canShowCutJokerAtFlip = false)
        {
            Design.SetCardModel(cardModel, canFlipAnimate, canShowCutJokerAtFlip);
        }

        public void SetCardShadow(bool toShow)
        {
            Design.SetCardShadow(toShow);
        }

        public void ShowCutJoker()
        {
            Design.ShowCutJoker();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!CanCardSelectOrDrag || isDragging)
                return;
            if (isSelected)
                ResetSelection();
            else
                Select();
        }

        private void Select()
        {
            isSelected = true;
            SetFrontY(SelectedFrontY);
            OnItemSelectEvent?.Invoke(this);
        }

        /// <summary>
        /// Lowers a selected card and announces the deselection; an unselected card is left alone.
        /// </summary>
        public void ResetSelection()
        {
            if (!isSelected)
                return;
            isSelected = false;
            SetFrontY(0f);
            OnItemDeselectEvent?.Invoke(this);
        }

        private void SetFrontY(float y)
        {
            RectTransform front = Design.GetFrontCardRect();
            if (front != null)
                front.localPosition = new Vector3(front.localPosition.x, y, front.localPosition.z);
        }

        /// <summary>
        /// Called by a slot that took the dropped card: the drag leftovers (hover target, offset
        /// changes, the place it came from) are cleared, so ending the drag leaves the card where
        /// the slot put it.
        /// </summary>
        public void ResetDummyCards()
        {
            refHolder = null;
            parentBeforeDrag = null;
            dragYMinOffset = startDragYMinOffset;
        }

        /// <summary>
        /// Returns the card to the pool, dropping its selection and any running drag.
        /// </summary>
        public void DisableThisCard()
        {
            CancelDrag();
            if (isSelected)
            {
                isSelected = false;
                SetFrontY(0f);
            }
            ResetDummyCards();
            CanCardSelectOrDrag = false;
            if (canvasGrp != null)
                canvasGrp.blocksRaycasts = true;
            Design.DisableThisCard();
        }

        /// <summary>
        /// Moves the card into a group. A card just taken goes last; a card dropped from a drag
        /// goes in by its x position, so cards can be reordered by dragging; any other card is
        /// added at the end. A null parent takes the card out of every group, onto the canvas.
        /// </summary>
        public void UpdateParentHolder(Transform parent, bool isTakenCard)
        {
            refHolder = null;
            bool fromDrag = transform.parent != null && transform.parent == GetDraggingParent();
            if (parent == null)
            {
                Transform dragParent = GetDraggingParent();
                transform.SetParent(dragParent, true);
                return;
            }

            int index = parent.childCount;
            if (fromDrag && !isTakenCard)
            {
                index = 0;
                for (int i = 0; i < parent.childCount; i++)
                {
                    if (parent.GetChild(i).position.x < transform.position.x)
                        index++;
                }
            }
            transform.SetParent(parent, false);
            transform.localScale = Vector3.one;
            transform.localPosition = new Vector2(transform.localPosition.x, transform.localPosition.y);
            if (isTakenCard || index >= parent.childCount - 1)
                transform.SetAsLastSibling();
            else
                transform.SetSiblingIndex(index);
        }

        /// <summary>
        /// Records the group the dragged card is over (entered true) or leaves it (entered false).
        /// </summary>
        public void UpdateRefHolder(Transform holder, bool entered)
        {
            if (entered)
                refHolder = holder;
            else if (refHolder == holder)
                refHolder = null;
        }

        protected override bool CanDrag()
        {
            return CanCardSelectOrDrag;
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            if (isDragging && canvasGrp != null)
                canvasGrp.blocksRaycasts = false;
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            if (canvasGrp != null)
                canvasGrp.blocksRaycasts = true;
            base.OnEndDrag(eventData);
            refHolder = null;
        }

        protected override Vector3 GetDragPosition(PointerEventData eventData)
        {
            return new Vector3(eventData.position.x, eventData.position.y + dragYMinOffset, 0f);
        }

        /// <summary>
        /// A card let go outside any drop target joins the group it was last over, or else goes
        /// back to the group it came from.
        /// </summary>
        protected override void ReturnAfterMissedDrop(Transform previousParent)
        {
            Transform target = refHolder != null ? refHolder : previousParent;
            RummyGroupLayout group = target.GetComponent<RummyGroupLayout>();
            if (group != null)
                group.AddCardToThisGroup(this);
            else
                base.ReturnAfterMissedDrop(target);
        }
    }
}
