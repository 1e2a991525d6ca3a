/*
 * Runs one on-screen group of rummy cards in the hand. It takes dropped cards in as children,
 * detaches cards on removal, and drives the info panel kept beside it. Each add or remove goes
 * through the card's UpdateParentHolder and then asks the parent HandCardManager, when Awake found
 * one, to refresh all groups. UpdateHolder starts a delayed coroutine that either disables an
 * empty group or, after pauses, shows the combination stored for groupIndex in HandCardManager's
 * group data. A drag start cancels that coroutine and hides the panel, so the label returns only
 * when UpdateHolder is called again.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;

namespace TorriVik
{
    /// <summary>
    /// Acts both as a drop target through BaseDroppable and OnDrop and as a hover target; the enter
    /// and exit handlers react only while something is being dragged.
    /// </summary>
    public class RummyGroupLayout : BaseDroppable, IPointerEnterHandler, IPointerExitHandler
    {
        // Script Refrences

        [SerializeField]
        internal RummyGroupInfoLayout rummyGroupInfoLayout;
        [SerializeField]
        private Image grpImage;
        [SerializeField]
        private Sprite newGrpSprite;
        [SerializeField]
        private Sprite blankGrpSprite;
        [SerializeField]
        private Sprite validGrpSprite;
        [SerializeField]
        private Sprite invalidGrpSprite;

        /// <summary>
        /// Key matched against groupId in HandCardManager.handCardsGroupData when the info label is
        /// refreshed.
        /// </summary>
        [SerializeField]
        public int groupIndex;
        private JalmeLin.HandCardManager parentMainLayout;
        private RummyRules rummyRules;
        /// <summary>
        /// Handle of the running HandleUpdateHolder coroutine, or null; keeping it lets each
        /// restart or cancel stop the previous run, so only one runs at a time.
        /// </summary>
        private Coroutine UpdateHandler;
        private PoolObjects poolObject;

        #region Unity Methods

        private void Awake()
        {
            rummyRules = new RummyRules();
            // parentMainLayout is only looked up in this game mode. In any other mode it stays
            // null, and the calls to UpdateGrpsHolder below are skipped.
            if (SingletonMonoBehaviour<CommonFunctions>.Instance.currentGame == EnumConstant.LudoGames.RUMMY000)
            {
                parentMainLayout = transform.GetComponentInParent<JalmeLin.HandCardManager>();
            }
            poolObject = GetComponent<PoolObjects>();
            // Gives the group the same 200x288 size that OnPointerEnter applies to a dragged card,
            // with the default -85 spacing.
            SetCardSize(200, 288);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // A re-enabled group goes to the end of its parent's children, and the info panel is
            // then moved after it so the panel follows the group in sibling order.
            transform.SetAsLastSibling();
            if(rummyGroupInfoLayout != null)
            {
                rummyGroupInfoLayout.transform.SetAsLastSibling();
                // An empty group shows no info and skips the groups refresh.
                if (transform.childCount == 0)
                {
                    rummyGroupInfoLayout.ToggleInfoOption(GrpInfoOptionEnum.HIDE_ALL);
                    return;
                }
                rummyGroupInfoLayout.ToggleInfoOption(GrpInfoOptionEnum.SHOW_INFO_OPTION);
                parentMainLayout?.UpdateGrpsHolder();
            }
        }


        protected override void OnDisable()
        {
            base.OnDisable();
            // Clearing the handle as well as stopping it keeps a later UpdateHolder or drag start
            // from stopping a coroutine that is already gone.
            if (UpdateHandler != null)
            {
                StopCoroutine(UpdateHandler);
                UpdateHandler = null;
            }
            rummyGroupInfoLayout?.transform.SetAsLastSibling();
            rummyGroupInfoLayout?.ToggleInfoOption(GrpInfoOptionEnum.HIDE_ALL);
        }


        public override void OnAnyItemDragStart(BaseDraggable item)
        {
            base.OnAnyItemDragStart(item);
            // The panel is hidden and any pending label update is dropped; it comes back only when
            // UpdateHolder runs again.
            rummyGroupInfoLayout?.ToggleInfoOption(GrpInfoOptionEnum.HIDE_ALL);
            if (UpdateHandler != null)
            {
                StopCoroutine(UpdateHandler);
                UpdateHandler = null;
            }
        }

        public override void OnAnyItemDragEnd(BaseDraggable item)
        {
            base.OnAnyItemDragEnd(item);
        }

        public override void OnDrop(PointerEventData eventData)
        {
            // Only dragged objects carrying a RummyCardBehaviour are accepted; any other dropped
            // object is ignored.
            RummyCardBehaviour pCards = eventData.pointerDrag.GetComponent<RummyCardBehaviour>();
            if (pCards != null)
            {
                AddCardToThisGroup(pCards);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // A plain hover with nothing being dragged does nothing.
            if(eventData.pointerDrag == null)
            {
                return;
            }
            var obj = eventData.pointerDrag;
            var rummyCard = obj.GetComponent<RummyCardBehaviour>();
            if(rummyCard != null)
            {
                // Marks this group as the card's reference holder while it hovers; OnPointerExit
                // clears it by passing false.
                rummyCard.UpdateRefHolder(transform,true);
                var rectTransform = obj.GetComponent<RectTransform>();
                if (rectTransform != null)
                {
                    // dragYMinOffset doubles on every enter and is halved again on exit.
                    // Repeated hovers in one drag do not keep growing it.
                    rummyCard.dragYMinOffset = rummyCard.dragYMinOffset*2;
                    // The dragged card takes the same 200x288 size the group set for itself in
                    // Awake.
                    rectTransform.sizeDelta = new Vector2(200,288);
                }
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (eventData.pointerDrag == null)
            {
                return;
            }
            var rummyCard = eventData.pointerDrag.GetComponent<RummyCardBehaviour>();
            if (rummyCard != null){
                rummyCard.UpdateRefHolder(transform, false);
                rummyCard.dragYMinOffset = rummyCard.dragYMinOffset/2;
            }
        }
        #endregion Unity Methods

        public void UpdateHolder()
        {
            // The info panel is hidden at once and comes back only from HandleUpdateHolder.
            rummyGroupInfoLayout.gameObject.SetActive(false);
            if (UpdateHandler != null)
            {
                StopCoroutine(UpdateHandler);
                UpdateHandler = null;
            }
            // Because the old run is stopped first, rapid repeated calls leave only the latest
            // coroutine, and its delays count from this call.
            UpdateHandler = StartCoroutine(HandleUpdateHolder());
        }

        #region Holder Methods

        internal void AddCardToThisGroup(RummyCardBehaviour pCards, bool isTakenCard = false)
        {
            // The group image switches to the blank sprite whenever a card lands here.
            grpImage.sprite = blankGrpSprite;
            pCards.SetCardShadow(true);
            pCards.CanCardSelectOrDrag = true;
            // Re-enabling selection, dragging and raycast blocking lets the card be picked up
            // again after the drop.
            pCards.canvasGrp.blocksRaycasts = true;
            pCards.UpdateParentHolder(transform,isTakenCard);
            parentMainLayout?.UpdateGrpsHolder();
            // A taken card resets the discard button through the HandCardManager singleton; this
            // call does not depend on parentMainLayout or the game mode.
            if (isTakenCard)
            {
                JalmeLin.HandCardManager.Instance.ReSetDiscardBut();
            }
        }

        public void AddAllCardsToThisGroup(List<RummyCardBehaviour> pCards)
        {
            // The caller's list ends up empty, and the loop walks this copy, so changes to the
            // passed list while cards move cannot disturb it; each card's selection is reset
            // before it is added.
            List<RummyCardBehaviour> temp = new List<RummyCardBehaviour>(pCards);
            pCards.Clear();
            foreach (var card in temp)
            {
                card.ResetSelection();
                AddCardToThisGroup(card);
            }
        }

        public void RemoveCardFromThisGroup(RummyCardBehaviour pCards)
        {
            // Passing null as the holder detaches the card from this group; the groups refresh
            // follows only when parentMainLayout was found.
            pCards.UpdateParentHolder(null,false);
            parentMainLayout?.UpdateGrpsHolder();
        }

        public void RemoveCardsFromThisGroup(List<RummyCardBehaviour> pCards)
        {
            // As in AddAllCardsToThisGroup, the caller's list is emptied and the loop works from
            // the copy.
            List<RummyCardBehaviour> temp = new List<RummyCardBehaviour>(pCards);
            pCards.Clear();
            foreach (var card in temp)
            {
                RemoveCardFromThisGroup(card);
            }
        }

        #endregion Holder Methods
        public RummyCardBehaviour[] GetCardsInThisGroup()
        {
            // GetComponentsInChildren also searches this object and nested children, and by
            // default it skips inactive objects, so disabled cards are not returned.
            return GetComponentsInChildren<RummyCardBehaviour>();
        }


        public CardDesign[] GetCardsDesign()
        {
            return GetComponentsInChildren<CardDesign>();
        }

        public void ResetGroup()
        {
            foreach (var card in GetCardsInThisGroup())
            {
                // Each card is disabled first, then the group itself is reset and hidden in
                // DisableGrp.
                card.DisableThisCard();
            }
            DisableGrp();
        }

        public RummyCardBehaviour GetTopCard()
        {
            if(transform.childCount == 0)
            {
                return null;
            }
            // The last child in sibling order is returned; if it lacks a RummyCardBehaviour the
            // result is null, just as for an empty group.
            return transform.GetChild(transform.childCount - 1).GetComponent<RummyCardBehaviour>();
        }

        public void SetCardSize(int width, int height, float spacing = -85f)
        {
            RectTransform rectObj = gameObject.GetComponent<RectTransform>();
            if (rectObj != null)
            {
                rectObj.sizeDelta = new Vector2(width, height);
            }

            LayoutElement layoutEle = gameObject.GetComponent<LayoutElement>();
            if (layoutEle != null)
            {
                layoutEle.preferredWidth = width;
                layoutEle.preferredHeight = height;
            }
            HorizontalLayoutGroup layoutGrp = gameObject.GetComponent<HorizontalLayoutGroup>();
            if(layoutGrp!= null)
            {
                // Negative spacing makes neighbouring cards overlap by that many units.
                layoutGrp.spacing = spacing;
            }
        }

        #region Private Methods
        private void DisableGrp()
        {
            RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
            if (rectTransform != null)
            {
                // The position is reset and the group moved to the end of its siblings, so when it
                // is enabled again it starts at the origin after the other groups.
                rectTransform.anchoredPosition = new Vector2(0,0);
            }
            gameObject.transform.SetAsLastSibling();
            rummyGroupInfoLayout?.transform.SetAsLastSibling();
            rummyGroupInfoLayout?.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }

        private IEnumerator HandleUpdateHolder()
        {
            // Waiting to the end of the frame lets card moves made this frame settle before
            // childCount is read; with no children left, the group disables itself.
            yield return new WaitForEndOfFrame();
            if (transform.childCount <= 0)
            {
                DisableGrp();
                yield break;
            } 
            rummyGroupInfoLayout.gameObject.SetActive(true);
            // The move options update one second after the panel is shown.
            yield return new WaitForSeconds(1.0f);
            rummyGroupInfoLayout.UpdateMoveOptions();
            // Only groups with more than two children get a combination label; two or fewer hide
            // the info.
            if (transform.childCount > 2)
            {
                // The combination is read from the HandCardManager entry whose groupId equals
                // groupIndex, not worked out from the cards here.
                TorriVik.CardsCombination cardComb = JalmeLin.HandCardManager.Instance.handCardsGroupData.Where(x => x.groupId == groupIndex).FirstOrDefault().cardsCombination;
                if (SingletonMonoBehaviour<CommonFunctions>.Instance.currentGame == EnumConstant.LudoGames.RUMMY000)
                {
                    cardComb = JalmeLin.HandCardManager.Instance.handCardsGroupData.Where(x => x.groupId == groupIndex).FirstOrDefault().cardsCombination;
                }
                // An ungrouped or joker-only result hides the panel; any other combination sets
                // the text and shows it one more second later, about two seconds after
                // UpdateHolder was called.
                if (cardComb == CardsCombination.NONE || cardComb == CardsCombination.JOKER_ONLY)
                {
                    rummyGroupInfoLayout.ToggleInfoOption(GrpInfoOptionEnum.HIDE_ALL);
                    yield break;
                }                
                else
                {
                    rummyGroupInfoLayout.SetInfoText(cardComb);
                    yield return new WaitForSeconds(1.0f);
                    rummyGroupInfoLayout.ToggleInfoOption(GrpInfoOptionEnum.SHOW_INFO_OPTION);
                }
            }
            else
            {
                rummyGroupInfoLayout.ToggleInfoOption(GrpInfoOptionEnum.HIDE_ALL);
            }
        }
        #endregion Private Methods
    }
}
