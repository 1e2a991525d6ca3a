/*
 * Drives the local player's rummy hand on screen: a fixed pool of card group layouts and their
 * info panels, the open, closed and finish deck slots, and the action buttons. Card selection and
 * drag events come in through static events and set which buttons and slots are usable. Discard,
 * finish, drop and declare actions go to GameManager, and the hand is updated again when
 * GameManager calls back. After any change to the groups, UpdateGrpsHolder runs
 * ValidateCardGroups, which scores the groups with RummyRules, shows the score and sends the
 * grouped deck to GameManager. rummyCardSelected is the selection state that the handlers share,
 * and Awake must finish before any toggle method runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TorriVik.JalmeLin
{
    /// <summary>
    /// Several methods reach their own fields through
    /// SingletonMonoBehaviour&lt;HandCardManager&gt;.Instance rather than through this, so they
    /// assume this component is that instance.
    /// </summary>
    public class HandCardManager : SingletonMonoBehaviour<HandCardManager>
    {
        [SerializeField]
        private RummyCardBehaviour cardPrefab;
        public Transform CardHolder;

        [SerializeField]
        private RummyGroupLayout groupLayoutPrefab;

        [SerializeField]
        private RummyGroupInfoLayout groupInfoLayoutPrefab;
        /// <summary>
        /// Shown next to the closed deck and tilted by 11 degrees in SortCardToGrpUIUpdate.
        /// HideJokerData straightens it, blanks its model and hides it.
        /// </summary>
        public CardDesign cutJokerCardDesign;


        public GameObject jokerSlotGo;
        public GameObject centerDeckSlotGo;
        /// <summary>
        /// Its CanvasGroup children become _cardsForAnim in Awake. The object itself is shown only
        /// through ToggleCardsForDealAnimation.
        /// </summary>
        public GameObject dummyGrpForAnimGo;

        // Slots
        [SerializeField]
        private OpenDeckSlotBehaviour openDeckSlot;

        [SerializeField]
        private FinishSlotBehaviour finishDeckSlot;

        [SerializeField]
        private ClosedDeckBehaviour closedDeck;

        // Buttons
        [SerializeField]
        private Button declareBtn;
        [SerializeField]
        private Button sortBtn;
        [SerializeField]
        private Button groupBtn;
        [SerializeField]
        private Button finishBtn;
        [SerializeField]
        private Button discardBtn;
        [SerializeField]
        private Button dropBtn;

        // Canvas Group to disable Slots
        [SerializeField]
        private CanvasGroup openDeckSlotCG;

        /// <summary>
        /// All three slot CanvasGroups are replaced in Awake by the CanvasGroup on each slot
        /// object, so a value assigned in the inspector is not kept.
        /// </summary>
        [SerializeField]
        private CanvasGroup finishDeckSlotCG;

        [SerializeField]
        private CanvasGroup closedDeckCG;

        // Canvas Group to disable Hand Card Group
        [SerializeField]
        private CanvasGroup handCardGrpCG;
        /// <summary>
        /// Shown by ToggleHandCardDisable only when toggleShowBlock is true, and then sized to
        /// cover the group area.
        /// </summary>
        [SerializeField]
        private RectTransform handCardGrpBlockerTrans;

        // discard Card position adjustment
        [SerializeField]
        private GameObject discardHereGO;

        [SerializeField]
        public Transform groupLayoutParentTrans;

        [SerializeField]
        private Transform groupInfoParentTrans;
        public JsonDataClass cardsData;
        /// <summary>
        /// Holds the result of RummyRules.IsValidDeclaredGroup and is replaced by every
        /// ValidateCardGroups call.
        /// </summary>
        public List<GroupCardData> handCardsGroupData = new List<GroupCardData>();

        /// <summary>
        /// Written through the out argument in ValidateCardGroups and then passed to the HUD score.
        /// </summary>
        public int myPlayerPoint = 0;

        private RummyRules _rules;
        /// <summary>
        /// Awake lowers this to 5 before it builds the layouts, so five group layouts exist.
        /// GetDeclareDeckCards sizes its array from this value but loops over groupLayouts.Count,
        /// so the two must stay equal.
        /// </summary>
        private int MaxGroupLayout = 6;

        /// <summary>
        /// These two lists are filled in pairs in Awake, and entry i of one is linked to entry i of
        /// the other. A layout counts as in use while its GameObject is active.
        /// </summary>
        private List<RummyGroupLayout> groupLayouts = new List<RummyGroupLayout>();
        private List<RummyGroupInfoLayout> groupInfoLayouts = new List<RummyGroupInfoLayout>();
        public GrpInfoShowEnum grpInfoShowOption = GrpInfoShowEnum.SHOW_ALL;

        /// <summary>
        /// AddSelectedItem keeps this list free of duplicates. Finish and discard need exactly one
        /// entry here, and grouping needs at least two.
        /// </summary>
        [SerializeField] private List<RummyCardBehaviour> rummyCardSelected = new List<RummyCardBehaviour>();

        public GameObject cardAnimParentGo;

        [SerializeField]
        private CanvasGroup[] _cardsForAnim;
        /// <summary>
        /// World position of the card last sent for discard or finish. It is recorded before the
        /// card is disabled.
        /// </summary>
        public Vector3 discardCardPos = Vector3.zero;

        /// <summary>
        /// Sets fixed slot sizes, links the deck slots and buttons, and builds the group layout
        /// pool. It ends with HideAllBtns, which needs the CanvasGroups and buttons prepared above.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // The center deck and joker slots are both forced to 164 by 232.
            RectTransform centerDeckSlotRt = centerDeckSlotGo.GetComponent<RectTransform>();
            if (centerDeckSlotRt != null)
                centerDeckSlotRt.sizeDelta = new Vector2(164, 232);
            RectTransform jokerSlotRt = jokerSlotGo.GetComponent<RectTransform>();
            if (jokerSlotRt != null)
                jokerSlotRt.sizeDelta = new Vector2(164, 232);
            LayoutElement centerLayout = centerDeckSlotGo.GetComponent<LayoutElement>();
            if (centerLayout != null)
            {
                centerLayout.preferredWidth = 164;
                centerLayout.preferredHeight = 232;
            }
            GridLayoutGroup centerGroup = centerDeckSlotGo.GetComponent<GridLayoutGroup>();
            if (centerGroup != null)
            {
                centerGroup.cellSize = new Vector2(164, 232);
                // With a cell width of 164 and an x spacing of -164, each cell advances 164 - 164
                // = 0 units, so all cards in the single row sit on the same spot.
                centerGroup.spacing = new Vector2(-164, 0);
                centerGroup.constraint = GridLayoutGroup.Constraint.FixedRowCount;
                centerGroup.constraintCount = 1;
            }

            // The slots get their OnAwake calls here, before the rest of the setup uses them.
            openDeckSlot.OnAwake();
            closedDeck.OnAwake();

            // These must be fetched before HideAllBtns runs at the end, because ToggleCardPicked
            // writes to all three.
            openDeckSlotCG = openDeckSlot.GetComponent<CanvasGroup>();
            finishDeckSlotCG = finishDeckSlot.GetComponent<CanvasGroup>();
            closedDeckCG = closedDeck.GetComponent<CanvasGroup>();

            // The declare button is wired to OnAutoDropBtnClicked, which calls
            // GameManager.VerifyAndDeclard.
            declareBtn?.onClick.AddListener(OnAutoDropBtnClicked);
            sortBtn?.onClick.AddListener(OnSortBtnClicked);
            groupBtn?.onClick.AddListener(OnGroupBtnClicked);
            finishBtn?.onClick.AddListener(OnFinishBtnClicked);
            discardBtn?.onClick.AddListener(OnDiscardBtnClicked);
            dropBtn?.onClick.AddListener(OnDropBtnClicked);
            // Set before the loop below, so exactly five layout and info pairs are created.
            MaxGroupLayout = 5;
            // Collected while the parent is still active. GetComponentsInChildren without
            // includeInactive skips inactive objects, so this call must stay before the
            // SetActive(false) on the next line.
            _cardsForAnim = dummyGrpForAnimGo.transform.GetComponentsInChildren<CanvasGroup>();
            dummyGrpForAnimGo.SetActive(false);
            for (int i = 0; i < _cardsForAnim.Length; i++)
            {
                // Each deal animation card is sized 200 by 288.
                _cardsForAnim[i].GetComponent<CardDesign>().SetCardSize(200, 288);
            }
            // Each pass creates a group layout and its info panel. It links them both ways, names
            // them by index and leaves both inactive. OnAnyItemSelected compares layouts by these
            // unique names.
            for (int index = 0; index < MaxGroupLayout; index++)
            {
                RummyGroupLayout groupGo = Instantiate(groupLayoutPrefab, groupLayoutParentTrans);
                RummyGroupInfoLayout groupInfoGo = Instantiate(groupInfoLayoutPrefab, groupInfoParentTrans);
                groupGo.GetComponent<PoolObjects>().tagNameForParent = string.Empty;
                groupInfoGo.ToggleInfoOption(GrpInfoOptionEnum.HIDE_ALL);
                groupGo.groupIndex = index;
                groupLayouts.Add(groupGo);
                groupInfoLayouts.Add(groupInfoGo);
                groupGo.rummyGroupInfoLayout = groupInfoGo;
                groupInfoGo.rummyGroupLayout = groupGo;
                groupGo.name = "groupLayout_" + index.ToString();
                groupInfoGo.name = "groupInfoLayout_" + index.ToString();
                groupGo.gameObject.SetActive(false);
                groupInfoGo.gameObject.SetActive(false);
            }
            // OnSortBtnClicked, GetDeclareDeckCards and ValidateCardGroups use _rules, so they
            // cannot work before Awake has run.
            _rules = new RummyRules();


            // HideAllBtns dereferences every button without a null check, even though the listener
            // lines above use ?.
            HideAllBtns();
        }

        public ClosedDeckBehaviour GetClosedDeckSlot() => closedDeck;
        public OpenDeckSlotBehaviour GetOpenDeckSlot() => openDeckSlot;
        public FinishSlotBehaviour GetFinishDeckSlot() => finishDeckSlot;

        /// <summary>
        /// Turns the group button off first. With two or more cards selected, it moves them into a
        /// new group. The null target asks for a new layout, and true places that layout first.
        /// </summary>
        private void OnGroupBtnClicked()
        {
            ToggleGroup(false);
            if (rummyCardSelected.Count > 1)
            {
                AddSelectedItemToGrp(null, true);
            }
        }
        /// <summary>
        /// The finish card must come from a hand that holds the drawn extra card. For example, with
        /// cardCount 13 the hand must hold 14 cards, and any other count calls ResetCards(true) and
        /// stops.
        /// </summary>
        private void OnFinishBtnClicked()
        {
            ToggleFinishNDiscard(false);


            if (rummyCardSelected.Count == 1)
            {

                int cCount = GetCardCountInHandCards();
                if (cCount != SingletonMonoBehaviour<GameController>.Instance.cardCount + 1)
                {
                    GameManager.instance.ResetCards(true);
                    return;
                }
                OnFinishBtnOrDroppedCard(rummyCardSelected.FirstOrDefault());
            }
        }

        /// <summary>
        /// p is the elapsed turn time divided by 40, in GetCurrentTime units, clamped to 0..1. An
        /// elapsed 20 gives p = 0.5, so a count other than cardCount + 1 resets the cards. An
        /// elapsed 45 clamps p to 1, and the discard then goes ahead whatever the count.
        /// </summary>
        private void OnDiscardBtnClicked()
        {
            ToggleFinishNDiscard(false);
            if (rummyCardSelected.Count == 1)
            {
                float p = (float)((GameManager.instance.GetCurrentTime() - GameManager.instance.myPlayerState.myTurnTime) / 40d);

                p = Mathf.Clamp(p, 0, 1);
                int cCount = GetCardCountInHandCards();

                if (cCount != SingletonMonoBehaviour<GameController>.Instance.cardCount + 1 && p < 1f)
                {
                    GameManager.instance.ResetCards(true);
                    return;
                }
                OnDiscardBtnOrDroppedCard(rummyCardSelected.FirstOrDefault());
            }
        }
        /// <summary>
        /// If no taken card is recorded, it polls once every 1000 ms while the hand holds fewer
        /// than cardCount cards or the taken card is not yet in any group. It then waits another
        /// 2000 ms and looks the card up again. Callers must not expect a result, since the method
        /// is async void.
        /// </summary>
        public async void OnDiscardBtnForce(int delay = 0)
        {
            ToggleFinishNDiscard(false);
            if (lastTakenCard == null)
            {
                while (GetCardCountInHandCards() < SingletonMonoBehaviour<GameController>.Instance.cardCount || FindRummyCardFromCardData(GameManager.instance.gameState.TakenCard) == null)
                {
                    await Task.Delay(1000);
                }
                await Task.Delay(2000);
                lastTakenCard = FindRummyCardFromCardData(GameManager.instance.gameState.TakenCard).gameObject;
            }
            // Here the expected count is cardCount + 1, the same as in the button
            // handlers.
            if (GetCardCountInHandCards() != SingletonMonoBehaviour<GameController>.Instance.cardCount + 1)
            {
                GameManager.instance.ResetCards(true);
                return;
            }
            // The caller's delay is passed through to GameManager.SetAsDiscardCard.
            OnDiscardBtnOrDroppedCard(lastTakenCard.GetComponent<RummyCardBehaviour>(), delay);

        }
        /// <summary>
        /// Only opens a confirmation dialog. The drop happens in DropConfirm, which runs when the
        /// player confirms.
        /// </summary>
        private void OnDropBtnClicked()
        {
            SingletonMonoBehaviour<GameController>.Instance.confirmWindow.ShowMessageWithAction("Are you sure you want to drop ?", DropConfirm, null, "ALERT");
        }

        /// <summary>
        /// The drop button is turned off at once. DullCards runs only when GameManager invokes the
        /// callback after marking the player as dropped.
        /// </summary>
        public void DropConfirm()
        {
            ToggleDrop(false);
            GameManager.instance.SetPlayerAsDrop(() => DullCards());
        }

        /// <summary>
        /// Locks every deck slot and the drop button, then disables the hand and shows the blocker
        /// over it.
        /// </summary>
        public void DullCards()
        {
            ToggleCardPicked(false);
            ToggleHandCardDisable(false, true);
        }

        private void OnSortBtnClicked()
        {
            // The hand's own cards are grouped by the rules, a group a suit in rank order. The same
            // cards move between the groups shown, so the hand keeps its count and its taken card.
            ResetSelection();
            // Cards are collected from every layout in groupLayouts, not only the visible ones.
            List<RummyCardBehaviour> cards = groupLayouts.SelectMany(x => x.GetCardsInThisGroup()).ToList();
            // Active layouts are taken in sibling order and reused first. GetNewGroup is called
            // only after they run out.
            List<RummyGroupLayout> grps = groupLayoutParentTrans.Cast<Transform>().Where(x => x.gameObject.activeSelf)
                .Select(x => x.GetComponent<RummyGroupLayout>()).ToList();
            foreach (List<CardData> suitCards in _rules.SortCardDataForGrps(ConvertRummyCardToCardData(cards)).Where(x => x.Count > 0))
            {
                RummyGroupLayout currentGrp = grps.Count > 0 ? grps[0] : GetNewGroup();
                grps.Remove(currentGrp);
                foreach (CardData card in suitCards)
                {
                    // Removing each matched card from the pool makes the next equal CardData match
                    // a different card object.
                    RummyCardBehaviour rummyCard = cards.First(x => x.GetCardData() == card);
                    cards.Remove(rummyCard);
                    currentGrp.AddCardToThisGroup(rummyCard);
                }
            }
        }

        private void OnAutoDropBtnClicked()
        {

            GameManager.instance.VerifyAndDeclard();
        }

        public void GetCardFromOpenDeck()
        {
            GameManager.instance.GetCardFromOpenDeck();
        }

        public void GetCardFromClosedDeck()
        {
            GameManager.instance.GetCardFromClosedDeck();
        }

        /// <summary>
        /// The card's position is recorded first. The card stays in the hand until GameManager runs
        /// the callback, which clears the selection, disables the card and revalidates the groups.
        /// </summary>
        public void OnDiscardBtnOrDroppedCard(RummyCardBehaviour discardCard, int delay = 0)
        {
            ToggleFinishNDiscard(false);
            var cardHeld = discardCard.GetCardData();
            discardCardPos = discardCard.transform.position;
            GameManager.instance.SetAsDiscardCard(cardHeld, () =>
            {
                ResetSelection();
                discardCard.DisableThisCard();
                UpdateGrpsHolder();
            }, delay);
        }
        /// <summary>
        /// Does the same local cleanup as a discard, but without any GameManager call, so the card
        /// leaves the hand with nothing sent.
        /// </summary>
        public void OnRemoveExtraCard(RummyCardBehaviour discardCard)
        {
            Debug.Log("<color=aqua>OnRemoveExtraCard called...........</color>");
            ToggleFinishNDiscard(false);
            var cardHeld = discardCard.GetCardData();
            ResetSelection();
            discardCard.DisableThisCard();
            UpdateGrpsHolder();
        }

        /// <summary>
        /// Matches the discard path, but goes through SetAsFinishCardAndDeclareCards and passes no
        /// delay.
        /// </summary>
        public void OnFinishBtnOrDroppedCard(RummyCardBehaviour finishCard)
        {
            ToggleFinishNDiscard(false);
            var cardHeld = finishCard.GetCardData();
            discardCardPos = finishCard.transform.position;
            GameManager.instance.SetAsFinishCardAndDeclareCards(cardHeld, () =>
            {
                ResetSelection();
                finishCard.DisableThisCard();
                UpdateGrpsHolder();
            });
        }

        /// <summary>
        /// The events are static, so every subscription here must be matched by the removal in
        /// OnDisable. Otherwise a disabled or destroyed manager would still receive drag and
        /// selection calls.
        /// </summary>
        public virtual void OnEnable()
        {
            BaseDraggable.OnItemDragStartEvent += OnAnyItemDragStart;
            BaseDraggable.OnItemDragEndEvent += OnAnyItemDragEnd;

            RummyCardBehaviour.OnItemSelectEvent += OnAnyItemSelected;
            RummyCardBehaviour.OnItemDeselectEvent += OnAnyItemDeselected;
        }

        public virtual void OnDisable()
        {
            BaseDraggable.OnItemDragStartEvent -= OnAnyItemDragStart;
            BaseDraggable.OnItemDragEndEvent -= OnAnyItemDragEnd;

            RummyCardBehaviour.OnItemSelectEvent -= OnAnyItemSelected;
            RummyCardBehaviour.OnItemDeselectEvent -= OnAnyItemDeselected;
        }

        /// <summary>
        /// The open and finish slots accept input only when a card has been taken and it is this
        /// player's turn. When something is being dragged and fewer than MaxGroupLayout info panels
        /// are active, one spare group layout is shown so the card can be dropped into a new group.
        /// </summary>
        public void OnAnyItemDragStart(BaseDraggable item)
        {
            openDeckSlotCG.interactable = GameManager.instance.gameState.isTakeCard && GameManager.instance.myPlayerState.isMyTurn;
            openDeckSlotCG.blocksRaycasts = GameManager.instance.gameState.isTakeCard && GameManager.instance.myPlayerState.isMyTurn;

            finishDeckSlotCG.interactable = GameManager.instance.gameState.isTakeCard && GameManager.instance.myPlayerState.isMyTurn;
            finishDeckSlotCG.blocksRaycasts = GameManager.instance.gameState.isTakeCard && GameManager.instance.myPlayerState.isMyTurn;

            ResetSelection();
            if (item.draggingHandlerParent.childCount < 1) return;
            if (!CanCreateGroup()) return;

            // This limit counts the active info panels, not the active group layouts.
            if (groupInfoLayouts.Where(x => x.gameObject.activeSelf).Count() >= MaxGroupLayout) return;

            RummyGroupLayout nextGroup = groupLayouts.Where(x => !x.gameObject.activeSelf).FirstOrDefault();
            if (nextGroup != null)
            {
                nextGroup.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Sets the two slots to the inverse of isTakeCard, still only on this player's turn. It
        /// undoes the settings made at drag start.
        /// </summary>
        public void OnAnyItemDragEnd(BaseDraggable item)
        {
            openDeckSlotCG.interactable = !GameManager.instance.gameState.isTakeCard && GameManager.instance.myPlayerState.isMyTurn;
            openDeckSlotCG.blocksRaycasts = !GameManager.instance.gameState.isTakeCard && GameManager.instance.myPlayerState.isMyTurn;

            finishDeckSlotCG.interactable = !GameManager.instance.gameState.isTakeCard && GameManager.instance.myPlayerState.isMyTurn;
            finishDeckSlotCG.blocksRaycasts = !GameManager.instance.gameState.isTakeCard && GameManager.instance.myPlayerState.isMyTurn;

        }

        /// <summary>
        /// Also greys or whitens the label to match the button's current interactable state.
        /// </summary>
        public bool IsDiscardButtonEnable()
        {
            discardBtn.GetComponentInChildren<TMP_Text>().color = discardBtn.interactable ? Color.white : new Color32(95, 95, 95, 255);
            return discardBtn.interactable;
        }
        public int lastSelectedCardCount = 0;
        RummyCardBehaviour lastSelectedCard;
        public GameObject lastTakenCard;
        /// <summary>
        /// Repeats the selection handling for the last selected card, then zeroes the stored count.
        /// </summary>
        public void RefreshItemSelection()
        {
            OnAnyItemSelected(lastSelectedCard);
            lastSelectedCardCount = 0;
        }
        /// <summary>
        /// Enables finish and discard when exactly one card is selected. It skips the turn and
        /// taken card checks that OnAnyItemSelected applies.
        /// </summary>
        public void ReSetDiscardBut()
        {
            ToggleFinishNDiscard(rummyCardSelected.Count == 1);
        }
        /// <summary>
        /// Finish and discard need exactly one selected card, a taken card and this player's turn.
        /// Grouping needs two or more cards. The card's own group hides its info panel, and every
        /// other active group offers "add here".
        /// </summary>
        public void OnAnyItemSelected(RummyCardBehaviour item)
        {
            AddSelectedItem(item);
            lastSelectedCardCount = rummyCardSelected.Count;
            lastSelectedCard = item;
            ToggleFinishNDiscard(GameManager.instance.gameState.isTakeCard && GameManager.instance.myPlayerState.isMyTurn && rummyCardSelected.Count == 1);
            ToggleGroup(rummyCardSelected.Count > 1);

            CheckSelectAllCardsInGroup();

            foreach (RummyGroupLayout group in groupLayouts)
            {
                if (item.gameObject.GetComponentInParent<RummyGroupLayout>()?.name == group.name)
                {
                    group.rummyGroupInfoLayout.ToggleInfoOption(GrpInfoOptionEnum.HIDE_ALL);
                }
                else if (group.gameObject.activeInHierarchy)
                {
                    group.rummyGroupInfoLayout.ToggleInfoOption(GrpInfoOptionEnum.SHOW_ADD_HERE);
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any layout, active or not, has every card at a front y position
        /// of 32. A layout with no cards also counts, so any empty layout makes the result true.
        /// </summary>
        public bool CheckSelectAllCardsInGroup()
        {
            foreach (RummyGroupLayout group in groupLayouts)
            {
                bool breakIt = true;
                foreach (var item in group.GetCardsDesign())
                {
                    if (item.GetCardFrontYPos() != 32f)
                    {
                        breakIt = false;
                    }
                }
                if (breakIt)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Once nothing is selected, the layouts are refreshed and revalidated through
        /// UpdateGrpsHolder.
        /// </summary>
        private void OnAnyItemDeselected(RummyCardBehaviour item)
        {
            RemoveSelectedItem(item);
            ToggleFinishNDiscard(GameManager.instance.gameState.isTakeCard && GameManager.instance.myPlayerState.isMyTurn && rummyCardSelected.Count == 1);
            ToggleGroup(rummyCardSelected.Count > 1);

            if (rummyCardSelected.Count <= 0)
                UpdateGrpsHolder();
        }

        /// <summary>
        /// Turns the joker card back to zero rotation over 0.1 s, gives it an empty CardData and
        /// hides it.
        /// </summary>
        public void HideJokerData()
        {
            SingletonMonoBehaviour<HandCardManager>.Instance.cutJokerCardDesign.transform.DORotate(new Vector3(0, 0, 0), 0.1f);
            SingletonMonoBehaviour<HandCardManager>.Instance.cutJokerCardDesign.SetCardModel(new CardData());
            SingletonMonoBehaviour<HandCardManager>.Instance.cutJokerCardDesign.gameObject.SetActive(false);
        }

        /// <summary>
        /// When toggleShowBlock is true, the blocker is sized to the group parent plus 64 on each
        /// axis. For example, 1200 by 300 becomes 1264 by 364.
        /// </summary>
        public void ToggleHandCardDisable(bool setActive, bool toggleShowBlock = false)
        {
            handCardGrpCG.interactable = setActive;
            handCardGrpCG.blocksRaycasts = setActive;

            handCardGrpBlockerTrans.gameObject.SetActive(toggleShowBlock);
            if (toggleShowBlock)
            {
                Vector2 adjustingSize = groupLayoutParentTrans.gameObject.GetComponent<RectTransform>().sizeDelta;
                adjustingSize.x += 64;
                adjustingSize.y += 64;
                handCardGrpBlockerTrans.sizeDelta = adjustingSize;
            }

        }

        /// <summary>
        /// Sets all three deck slots together. In deal rummy with two players, the drop button
        /// stays disabled whatever setActive is.
        /// </summary>
        public void ToggleCardPicked(bool setActive)
        {
            openDeckSlotCG.interactable = setActive;
            openDeckSlotCG.blocksRaycasts = setActive;
            closedDeckCG.interactable = setActive;
            closedDeckCG.blocksRaycasts = setActive;
            finishDeckSlotCG.interactable = setActive;
            finishDeckSlotCG.blocksRaycasts = setActive;
            if (SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode == GameMode.DEALRUMMY &&
                SingletonMonoBehaviour<GameController>.Instance.CurrentGamePlayerCount == 2)
            {
                ToggleDrop(false);
            }
            else
            {
                ToggleDrop(setActive);
            }
        }
        /// <summary>
        /// Finish and declare are never visible together. The declare label colour follows
        /// setActive, while the finish label follows the finish button's own interactable state.
        /// </summary>
        public void ToggleDeclareButton(bool setActive)
        {
            LoggerUtils.Log("declared but");
            finishBtn.gameObject.SetActive(!setActive);
            declareBtn.gameObject.SetActive(setActive);
            finishBtn.GetComponentInChildren<TMP_Text>().color = finishBtn.interactable ? Color.white : new Color32(95, 95, 95, 255);
            declareBtn.GetComponentInChildren<TMP_Text>().color = setActive ? Color.white : new Color32(95, 95, 95, 255);

        }

        public void ToggleDrop(bool setActive)
        {
            dropBtn.interactable = setActive;
            var tmps = dropBtn.GetComponentsInChildren<TMP_Text>();
            foreach (var item in tmps)
            {
                item.color = setActive ? Color.white : new Color32(95, 95, 95, 255);
            }
        }

        /// <summary>
        /// setActive is honoured only when currentState is 2. Any other state forces finish and
        /// discard off.
        /// </summary>
        public void ToggleFinishNDiscard(bool setActive)
        {
            if (GameManager.instance.gameState.currentState == 2)
            {
                finishBtn.interactable = setActive;
                discardBtn.interactable = setActive;
                finishBtn.GetComponentInChildren<TMP_Text>().color = setActive ? Color.white : new Color32(95, 95, 95, 255);
                discardBtn.GetComponentInChildren<TMP_Text>().color = setActive ? Color.white : new Color32(95, 95, 95, 255);
            }
            else
            {
                finishBtn.interactable = false;
                discardBtn.interactable = false;
                finishBtn.GetComponentInChildren<TMP_Text>().color = new Color32(95, 95, 95, 255);
                declareBtn.GetComponentInChildren<TMP_Text>().color = new Color32(95, 95, 95, 255);
            }
        }

        public void ToggleGroup(bool setActive)
        {
            groupBtn.interactable = setActive;
            groupBtn.GetComponentInChildren<TMP_Text>().color = setActive ? Color.white : new Color32(95, 95, 95, 255);
        }
        public void ToggleSort(bool setActive)
        {
            sortBtn.interactable = setActive;
        }

        /// <summary>
        /// Enabling the slots also shows the action buttons through EnableCardBtns. Disabling them
        /// leaves the buttons as they are.
        /// </summary>
        public void ToggleCardSlots(bool setActive)
        {
            jokerSlotGo.SetActive(setActive);
            openDeckSlot?.gameObject.SetActive(setActive);
            finishDeckSlot?.gameObject.SetActive(setActive);
            closedDeck?.gameObject.SetActive(setActive);
            ToggleHandCardDisable(setActive);
            if (setActive)
                EnableCardBtns();
        }

        /// <summary>
        /// Changes visibility only, so interactable state and label colours still come from the
        /// toggle methods. The drop button stays hidden in two player deal rummy.
        /// </summary>
        public void EnableCardBtns()
        {
            if (SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode == GameMode.DEALRUMMY &&
                SingletonMonoBehaviour<GameController>.Instance.CurrentGamePlayerCount == 2)
            {
                dropBtn?.gameObject.SetActive(false);
            }
            else
            {
                dropBtn?.gameObject.SetActive(true);
            }
            sortBtn?.gameObject.SetActive(true);
            groupBtn?.gameObject.SetActive(true);

            finishBtn?.gameObject.SetActive(true);
            discardBtn?.gameObject.SetActive(true);

        }

        /// <summary>
        /// Brings the table back to its idle look: slots off, every button hidden with grey labels,
        /// joker hidden and deal animation cards hidden. It runs from Awake and from
        /// ResetCardManager.
        /// </summary>
        public void HideAllBtns()
        {
            LoggerUtils.Log("hide all but");
            centerDeckSlotGo.SetActive(true);
            ToggleCardSlots(false);
            ToggleCardPicked(false);
            ToggleGroup(false);
            ToggleFinishNDiscard(false);
            ToggleDeclareButton(false);
            HideJokerData();
            if (declareBtn != null) declareBtn.gameObject.SetActive(false);
            if (dropBtn != null) dropBtn.gameObject.SetActive(false);

            if (sortBtn != null) sortBtn.gameObject.SetActive(false);
            if (groupBtn != null) groupBtn.gameObject.SetActive(false);

            if (finishBtn != null) finishBtn.gameObject.SetActive(false);
            if (discardBtn != null) discardBtn.gameObject.SetActive(false);

            declareBtn.GetComponentInChildren<TMP_Text>().color = new Color32(95, 95, 95, 255);
            var tmps = dropBtn.GetComponentsInChildren<TMP_Text>();
            foreach (var item in tmps)
            {
                item.color = new Color32(95, 95, 95, 255);
            }

            groupBtn.GetComponentInChildren<TMP_Text>().color = new Color32(95, 95, 95, 255);

            finishBtn.GetComponentInChildren<TMP_Text>().color = new Color32(95, 95, 95, 255);
            discardBtn.GetComponentInChildren<TMP_Text>().color = new Color32(95, 95, 95, 255);

            // The coroutine hides the discard data panel 0.1 s later if that panel is active then.
            StopCoroutine(DisableDiscardPanel());
            StartCoroutine(DisableDiscardPanel());

            ToggleCardsForDealAnimation(false);
        }
        IEnumerator DisableDiscardPanel()
        {
            yield return new WaitForSeconds(0.1f);
            if (GameHUD.instance.discarddata.gameObject.activeSelf)
            {
                GameHUD.instance.discarddata.HideMe();
            }
        }
        internal void AddSelectedItem(RummyCardBehaviour cardBehaviour)
        {
            if (!rummyCardSelected.Contains(cardBehaviour))
                rummyCardSelected.Add(cardBehaviour);
        }

        internal void RemoveSelectedItem(RummyCardBehaviour cardBehaviour)
        {
            if (rummyCardSelected.Contains(cardBehaviour))
                rummyCardSelected.Remove(cardBehaviour);
        }

        /// <summary>
        /// The loop runs over a copy, so the list is already empty when each card resets. Any
        /// change to rummyCardSelected during those calls cannot disturb the loop.
        /// </summary>
        internal void ResetSelection()
        {
            if (rummyCardSelected.Count > 0)
            {
                List<RummyCardBehaviour> resetCards = new List<RummyCardBehaviour>(rummyCardSelected);

                rummyCardSelected.Clear();
                foreach (var itemToReset in resetCards)
                    itemToReset.ResetSelection();
            }
        }

        /// <summary>
        /// Stores the info display option, then refreshes the groups, which also revalidates them.
        /// </summary>
        internal void SetGroInfoAs(GrpInfoShowEnum infoEnum)
        {
            grpInfoShowOption = infoEnum;
            UpdateGrpsHolder();
        }
        /// <summary>
        /// Coroutine that waits 0.5 s of scaled time before refreshing the groups.
        /// </summary>
        public IEnumerator ResetHandCardPositions()
        {
            yield return new WaitForSeconds(0.5f);
            UpdateGrpsHolder();
        }
        /// <summary>
        /// Validation runs first, which scores the groups, updates the HUD and sends the deck. Only
        /// the active layouts are redrawn after that.
        /// </summary>
        internal void UpdateGrpsHolder()
        {
            ValidateCardGroups();
            foreach (RummyGroupLayout group in groupLayouts)
            {
                if (group.gameObject.activeInHierarchy)
                    group.UpdateHolder();
            }
        }

        internal void UpdateGrpsMoveOption()
        {
            foreach (RummyGroupInfoLayout group in groupInfoLayouts)
            {
                if (group.gameObject.activeInHierarchy)
                    group.UpdateMoveOptions();
            }
        }

        /// <summary>
        /// With an empty selection nothing happens. A null group means the cards go into a new
        /// layout.
        /// </summary>
        internal void AddSelectedItemToGrp(RummyGroupLayout rummyGroupLayout, bool toMoveFirst = false)
        {
            if (rummyCardSelected.Count > 0)
            {
                StartCoroutine(DelayAddSelectedItemToGrp(rummyGroupLayout, toMoveFirst));
            }
        }

        /// <summary>
        /// Resets every layout and every deck slot and clears the selection, then calls
        /// HideAllBtns.
        /// </summary>
        public void ResetCardManager()
        {
            grpInfoShowOption = GrpInfoShowEnum.HIDE_ALL;
            foreach (var group in groupLayouts)
            {
                group.rummyGroupInfoLayout.ToggleInfoOption(GrpInfoOptionEnum.HIDE_ALL);
                group.ResetGroup();
            }
            rummyCardSelected.Clear();
            openDeckSlot.ResetGroup();
            finishDeckSlot.ResetGroup();
            closedDeck.ResetGroup();
            HideAllBtns();
        }
        public CanvasGroup[] GetDummyCardsForDealAnimation()
        {
            return _cardsForAnim;
        }
        /// <summary>
        /// Alpha and the parent's active state are switched together.
        /// </summary>
        public void ToggleCardsForDealAnimation(bool setActive)
        {
            foreach (var card in _cardsForAnim)
                card.alpha = setActive ? 1 : 0;
            dummyGrpForAnimGo.SetActive(setActive);
        }

        /// <summary>
        /// When all five layouts are in use, the cards of the last active layout, in sibling order,
        /// are moved into the one before it, and the last layout is then reset. For layouts A to E,
        /// E's cards join D and E is reset. It then waits 0.2 s before choosing the target.
        /// </summary>
        private IEnumerator DelayAddSelectedItemToGrp(RummyGroupLayout rummyGroupLayout, bool toMoveFirst = false)
        {
            if (!CanCreateGroup())
            {
                RummyGroupLayout group = GetLastGroup();
                var cards = group.GetCardsInThisGroup();
                groupLayoutParentTrans.transform.Cast<Transform>().Where(x => x.gameObject.activeSelf)
                               .Reverse().Skip(1).Take(1).FirstOrDefault().GetComponent<RummyGroupLayout>().AddAllCardsToThisGroup(new List<RummyCardBehaviour>(cards));
                group.ResetGroup();
            }
            yield return new WaitForSeconds(0.2f);
            if (rummyGroupLayout == null)
                rummyGroupLayout = GetNewGroup();

            // A copy is taken because the selection list is cleared before the cards are moved.
            List<RummyCardBehaviour> cardSelected = new List<RummyCardBehaviour>(rummyCardSelected);
            if (rummyGroupLayout == null)
            {
                rummyCardSelected.Clear();
                foreach (var item in cardSelected)
                    item.ResetSelection();
                yield break;
            }
            rummyGroupLayout.gameObject.SetActive(true);
            rummyCardSelected.Clear();
            foreach (var item in cardSelected)
            {
                item.ResetSelection();
                rummyGroupLayout.AddCardToThisGroup(item, false);
            }
            // Waits one frame, then moves the layout and its info panel to the front, so the pair
            // keeps the same order under both parents.
            if (toMoveFirst)
            {
                yield return new WaitForEndOfFrame();
                rummyGroupLayout.transform.SetAsFirstSibling();
                rummyGroupLayout.rummyGroupInfoLayout.transform.SetAsFirstSibling();
            }
            // The groups are refreshed one frame after the moves.
            yield return new WaitForEndOfFrame();
            UpdateGrpsHolder();
        }

        /// <summary>
        /// Resets every layout. Of any card still under the draggable canvas, only the first one
        /// found is disabled.
        /// </summary>
        public void ClearHandCards()
        {
            grpInfoShowOption = GrpInfoShowEnum.HIDE_ALL;
            foreach (var group in groupLayouts)
            {
                group.rummyGroupInfoLayout.ToggleInfoOption(GrpInfoOptionEnum.HIDE_ALL);
                group.ResetGroup();
            }
            if (BaseDraggable.canvas.gameObject.GetComponentInChildren<RummyCardBehaviour>() != null)
            {
                BaseDraggable.canvas.gameObject.GetComponentInChildren<RummyCardBehaviour>().DisableThisCard();
            }

            rummyCardSelected.Clear();
        }

        /// <summary>
        /// Rebuilds the whole table. It clears the old cards, waits 1 s of unscaled time, deals the
        /// player's cards into groups, then fills the closed, open and finish piles. If no card
        /// could be placed, it falls back to GameManager.ForceDealingCards.
        /// </summary>
        public IEnumerator SortCardToGrpUIUpdate()
        {
            Debug.Log("<color=aqua>Calling RemoveHandCards 1::::::</color>");
            GameHUD.instance.ShowGameHudOnStart();
            RemoveHandCards();
            ToggleCardSlots(true);
            Debug.Log("<color=aqua>Calling RemoveHandCards 2::::::</color>");
            yield return new WaitForSecondsRealtime(1f);
            Debug.Log("<color=aqua>Calling RemoveHandCards 3::::::</color>");
            RummyGroupLayout firstGrpLayout = GetGroupForDealing();
            var canvasGrp = firstGrpLayout.GetComponentInParent<CanvasGroup>();
            RummyRules _rummyRules = new RummyRules();
            // Cards already in the first active layout are saved as CardData before that layout is
            // reset.
            List<CardData> cardData = ConvertRummyCardToCardData(new List<RummyCardBehaviour>(firstGrpLayout.GetCardsInThisGroup()));
            firstGrpLayout.ResetGroup();
            int cardCount = 0;
            // One extra card is allowed when it is this player's turn and a card has been taken.
            int totalCardCount = SingletonMonoBehaviour<GameController>.Instance.cardCount;

            if (GameManager.instance.GetPlayerState().isMyTurn && GameManager.instance.gameState.isTakeCard)
                totalCardCount++;

            // A first declared group holding at least cardCount cards means the whole hand is in
            // one group. That hand is split into suit groups by the rules. Otherwise the saved
            // grouping is restored as it was.
            if (GameManager.instance.myPlayerState.declaredDeck[0].cardDataArray.Length >= SingletonMonoBehaviour<GameController>.Instance.cardCount)
            {
                if (cardData.Count == 0)
                {
                    cardData = GameManager.instance.myPlayerState.declaredDeck[0].cardDataArray.ToList();
                }
                foreach (List<CardData> card in _rummyRules.SortCardDataForGrps(cardData))
                {
                    RummyGroupLayout currentGrp = GetNewOrLastGroup();
                    // GetNewOrLastGroup activates the layout. This line hides it again when its
                    // list is empty.
                    currentGrp.gameObject.SetActive(card.Count > 0);
                    foreach (CardData _card in card)
                    {
                        // Entries with rank 0 are skipped. The check below runs before the
                        // increment, so with totalCardCount 13 cards are placed for cardCount 0
                        // through 13, which is 14 cards. The break leaves only the current group.
                        if (_card.rankCard != 0)
                        {
                            if (cardCount > totalCardCount) break;
                            cardCount++;
                            RummyCardBehaviour rummyCard = SingletonMonoBehaviour<PoolManager>.Instance.GetNewFromPool("Cards", cardAnimParentGo).GetComponent<RummyCardBehaviour>();
                            rummyCard.SetCardModel(_card, false);
                            currentGrp.AddCardToThisGroup(rummyCard, false);
                        }
                    }
                }

            }
            else
            {

                foreach (GroupCardData card in GameManager.instance.myPlayerState.declaredDeck)
                {
                    RummyGroupLayout currentGrp = GetNewOrLastGroup();
                    currentGrp.gameObject.SetActive(card.cardDataArray.Length != 0);
                    foreach (CardData _card in card.cardDataArray)
                    {
                        if (_card.rankCard != 0)
                        {
                            if (cardCount > totalCardCount) break;
                            cardCount++;
                            RummyCardBehaviour rummyCard = SingletonMonoBehaviour<PoolManager>.Instance.GetNewFromPool("Cards", cardAnimParentGo).GetComponent<RummyCardBehaviour>();
                            rummyCard.SetCardModel(_card, false);
                            currentGrp.AddCardToThisGroup(rummyCard, false);
                        }
                    }
                }
            }
            // Also triggers UpdateGrpsHolder, so the rebuilt groups are scored and sent.
            SetGroInfoAs(GrpInfoShowEnum.SHOW_INFO_ONLY);
            // If nothing was placed, it tries again straight from the declared groups.
            if (cardCount == 0)
            {
                foreach (GroupCardData groupCard in GameManager.instance.myPlayerState.declaredDeck)
                {
                    RummyGroupLayout currentGrp = GetNewOrLastGroup();
                    currentGrp.gameObject.SetActive(groupCard.cardDataArray.Length != 0);
                    foreach (CardData _card in groupCard.cardDataArray)
                    {
                        if (_card.rankCard != 0)
                        {
                            if (cardCount > totalCardCount) break;
                            cardCount++;
                            RummyCardBehaviour rummyCard = SingletonMonoBehaviour<PoolManager>.Instance.GetNewFromPool("Cards", cardAnimParentGo).GetComponent<RummyCardBehaviour>();
                            rummyCard.SetCardModel(_card, false);
                            currentGrp.AddCardToThisGroup(rummyCard, false);
                        }
                    }
                }
            }
            yield return new WaitForSecondsRealtime(0.25f);
            if (cardCount == 0)
            {
                Debug.Log("<color=orange>Call ForceDealingCards from SortCardToGrpUIUpdate in HandCardManager</color>");
                GameManager.instance.ForceDealingCards();
            }
            else
            {
                // The joker is placed at the closed deck's position, moved 82 units left and
                // tilted 11 degrees.
                var card = SingletonMonoBehaviour<HandCardManager>.Instance.cutJokerCardDesign;
                card.gameObject.SetActive(true);
                card.GetComponent<RectTransform>().sizeDelta = new Vector2(164, 232);
                card.SetCardModel(GameManager.instance.gameState.jockerCard, false, false);
                card.transform.position = SingletonMonoBehaviour<HandCardManager>.Instance.GetClosedDeckSlot().transform.position;
                card.transform.position = new Vector3(card.transform.position.x - 82, card.transform.position.y, card.transform.position.z);
                card.transform.DOLocalRotate(new Vector3(0, 0, 11), 0.01f);
                GameHUD.instance.closedCardListCardGo.Clear();

                // Old closed pile cards are disabled before the pile is rebuilt.
                SingletonMonoBehaviour<HandCardManager>.Instance.GetClosedDeckSlot().GetCardsInThisGroup().ToList().ForEach(x => x.DisableThisCard());
                yield return new WaitForEndOfFrame();

                int tmp = 0;
                // Set Closed Card Count
                for (int i = 0; i < (GameManager.instance.gameState.currentDeck.Count > 10 ? 10 : GameManager.instance.gameState.currentDeck.Count); i++)
                {
                    // The surrounding loop shows at most ten face-down cards. A deck of 37 shows
                    // 10, and a deck of 6 shows 6.
                    GameObject closedCardGo = SingletonMonoBehaviour<PoolManager>.Instance.GetNewFromPool("CardDesign", cardAnimParentGo);
                    closedCardGo.transform.SetParent(GetClosedDeckSlot().transform);
                    closedCardGo.transform.localPosition = centerDeckSlotGo.transform.localPosition;
                    CardDesign closedCardBehaviour = closedCardGo.GetComponent<CardDesign>();
                    closedCardBehaviour.SetCardModel(new CardData(), false);
                    closedCardBehaviour.ResetCard();
                    GameHUD.instance.closedCardListCardGo.Add(closedCardBehaviour);
                    tmp++;
                    yield return new WaitForEndOfFrame();
                }
                yield return new WaitForEndOfFrame();
                SingletonMonoBehaviour<HandCardManager>.Instance.GetOpenDeckSlot().GetCardsInThisGroup().ToList().ForEach(x => x.DisableThisCard());
                // Only the last five open cards are shown. With 8 open cards, i runs from 3 to 7,
                // and the second argument to AddCardToThisGroup is false only for the top card.
                for (int i = GameManager.instance.gameState.opencard.Count > 5 ? GameManager.instance.gameState.opencard.Count - 5 : 0; i < GameManager.instance.gameState.opencard.Count; i++)
                {
                    GameObject openCardGo = SingletonMonoBehaviour<PoolManager>.Instance.GetNewFromPool("CardDesign", SingletonMonoBehaviour<HandCardManager>.Instance.cardAnimParentGo);
                    CardDesign openCardBehaviour = openCardGo.GetComponent<CardDesign>();
                    openCardBehaviour.GetComponent<RectTransform>().sizeDelta = new Vector2(164, 232);
                    SingletonMonoBehaviour<HandCardManager>.Instance.GetOpenDeckSlot().AddCardToThisGroup(openCardBehaviour, i != GameManager.instance.gameState.opencard.Count - 1);
                    openCardBehaviour.SetCardModel(GameManager.instance.gameState.opencard[i], false);
                    tmp++;
                    yield return new WaitForEndOfFrame();
                }
                yield return new WaitForEndOfFrame();
                // A finish card is shown only when it has a nonzero rank and the state is 4 or 5.
                if (GameManager.instance.gameState.FinishCard != null && GameManager.instance.gameState.FinishCard.rankCard != 0)
                {
                    if (GameManager.instance.gameState.currentState == 5 || GameManager.instance.gameState.currentState == 4)
                    {
                        ShowFinishCard();
                    }
                }
                // Dealing is marked finished before the network update. CheckOpencard runs as a
                // coroutine on this component.
                GameManager.instance.isdealingCard = false;
                GameManager.instance.UpdateNetworkGame();
                StartCoroutine(GameManager.instance.CheckOpencard());
                canvasGrp.alpha = 1;
            }
            // Runs in both branches, including the force deal path.
            GameHUD.instance.DiscardBtnGo.SetActive(true);
        }

        /// <summary>
        /// Puts a fresh copy of GameState.FinishCard, built from its suit, rank and index, on the
        /// finish slot.
        /// </summary>
        private void ShowFinishCard()
        {
            GameObject closedCardGo = SingletonMonoBehaviour<PoolManager>.Instance.GetNewFromPool("CardDesign", cardAnimParentGo);
            closedCardGo.name = "Reconnection Shown Card";
            CardDesign card = closedCardGo.GetComponent<CardDesign>();
            CardData cardData = new CardData((int)GameManager.instance.gameState.FinishCard.suitCard, GameManager.instance.gameState.FinishCard.rankCard, false, GameManager.instance.gameState.FinishCard.cardIndex);
            card.SetCardModel(cardData, false);
            GetFinishDeckSlot().AddCardToThisGroup(card);
        }

        public void ToggleHighlightToTakeCards(bool setActive = true)
        {
            if (setActive)
            {
                openDeckSlot.HighlightThisGroup();
                closedDeck.HighlightThisGroup();
            }
            else
            {
                openDeckSlot.DisableHighlight();
                closedDeck.DisableHighlight();
            }
        }
        public void HighlightSlotToPutCards()
        {
        }

        /// <summary>
        /// ShowCutJoker is called on every card in every layout, so each card decides for itself
        /// whether it shows as a joker.
        /// </summary>
        public void HighlightAllJokerCardsInHand()
        {
            foreach (RummyGroupLayout group in groupLayouts)
            {
                var cards = group.GetCardsInThisGroup();
                foreach (var card in cards)
                {
                    card.ShowCutJoker();
                }
            }
        }

        /// <summary>
        /// Takes a card from the "Cards" pool under cardAnimParentGo and sets its model.
        /// </summary>
        public RummyCardBehaviour GetCardBehaviour(CardData cardModel, bool showFlipAnim, bool canShowCutJokerAtFlip = false)
        {
            RummyCardBehaviour rummyCard = SingletonMonoBehaviour<PoolManager>.Instance.GetNewFromPool("Cards", cardAnimParentGo).GetComponent<RummyCardBehaviour>();
            rummyCard.SetCardModel(cardModel, showFlipAnim, canShowCutJokerAtFlip);
            return rummyCard;
        }

        public void AddCardDataToNewOrLastGrp(RummyCardBehaviour rummyCard)
        {
            RummyGroupLayout currentGrp = GetNewOrLastGroup();
            currentGrp.AddCardToThisGroup(rummyCard, true);
        }

        /// <summary>
        /// Each entry is a rank number followed by a suit letter. For example, "12d" gives rank 12
        /// in Diamonds. An unknown letter keeps Spade, and int.Parse throws on a non-numeric rank.
        /// The first five cards each start a new group, and later cards join the last one.
        /// </summary>
        private void setCards(JsonDataClass cardsData)
        {
            for (int index = 0; index < cardsData.value.cards.Count; index++)
            {
                CardSuit suit = CardSuit.Spade;
                char[] sAr = cardsData.value.cards[index].ToCharArray();
                int rank = int.Parse(cardsData.value.cards[index].Substring(0, sAr.Length - 1));
                switch (sAr[sAr.Length - 1])
                {
                    case 's':
                        suit = CardSuit.Spade;
                        break;
                    case 'c':
                        suit = CardSuit.Clubs;
                        break;
                    case 'h':
                        suit = CardSuit.Hearts;
                        break;
                    case 'd':
                        suit = CardSuit.Diamonds;
                        break;

                }
                CardData card = new CardData((int)suit, rank, false);
                AddCardDataToNewOrLastGrp(GetCardBehaviour(card, false));
            }
        }

        /// <summary>
        /// Loads the text asset "StartingCards" from Resources. The callback runs only if that
        /// asset loads as a TextAsset.
        /// </summary>
        public static IEnumerator LoadCards(Action<JsonDataClass> callback)
        {
            ResourceRequest LoadRequest = Resources.LoadAsync("StartingCards");
            yield return LoadRequest;
            TextAsset txt = LoadRequest.asset as TextAsset;
            if (txt != null)
            {
                JsonDataClass _cardsData = JsonUtility.FromJson<JsonDataClass>(txt.text);
                callback(_cardsData);
            }
        }

        /// <summary>
        /// Hides the score panel, starts the pool card reset and clears the manager's state.
        /// </summary>
        public void RemoveHandCards()
        {
            Debug.Log("<color=aqua>Calling RemoveHandCards ::::::</color>");
            GameHUD.instance.scorePannel.SetActive(false);
            StartCoroutine(SingletonMonoBehaviour<PoolManager>.Instance.ResetPoolCards());
            ResetCardManager();
        }

        /// <summary>
        /// Takes the first inactive layout in list order. If all five are active, FirstOrDefault
        /// returns null and the next line throws.
        /// </summary>
        public Transform AddGroup()
        {
            RummyGroupLayout groupTrans = groupLayouts.Where(x => !x.gameObject.activeSelf).FirstOrDefault();
            groupTrans.gameObject.SetActive(true);
            return groupTrans.transform;
        }

        /// <summary>
        /// Same lookup as AddGroup, with the same throw when every layout is active.
        /// </summary>
        public RummyGroupLayout GetNewGroup()
        {
            RummyGroupLayout groupTrans = groupLayouts.Where(x => !x.gameObject.activeSelf).FirstOrDefault();
            groupTrans.gameObject.SetActive(true);
            return groupTrans;
        }

        /// <summary>
        /// A new layout is used while fewer than five are active. After that, cards go into the
        /// last active one.
        /// </summary>
        public RummyGroupLayout GetNewOrLastGroup()
        {
            if (CanCreateGroup())
            {
                RummyGroupLayout groupTrans = groupLayouts.Where(x => !x.gameObject.activeSelf).FirstOrDefault();
                groupTrans.gameObject.SetActive(true);
                return groupTrans;
            }
            else
            {
                return GetLastGroup();
            }
        }

        /// <summary>
        /// Uses sibling order, not list order, and the two differ after a group is moved to the
        /// front.
        /// </summary>
        public RummyGroupLayout GetLastGroup()
        {
            RummyGroupLayout groupTrans = groupLayoutParentTrans.transform.Cast<Transform>().Where(x => x.gameObject.activeSelf).LastOrDefault().GetComponent<RummyGroupLayout>();
            return groupTrans;
        }
        /// <summary>
        /// Uses the first active layout in list order, or activates layout 0 when none is active.
        /// </summary>
        public RummyGroupLayout GetGroupForDealing()
        {
            RummyGroupLayout groupTrans = groupLayouts.Where(x => x.gameObject.activeSelf).FirstOrDefault();
            if (groupTrans == null)
            {
                groupTrans = groupLayouts[0];
            }
            groupTrans.gameObject.SetActive(true);
            return groupTrans;
        }

        public int GetActiveGroupCount()
        {
            return groupLayouts.Where(x => x.gameObject.activeSelf).Count();
        }

        public bool CanCreateGroup()
        {
            return groupLayouts.Where(x => x.gameObject.activeSelf).Count() < MaxGroupLayout;
        }
        /// <summary>
        /// Returns a point 200 units right of the group's last card, or the group's own position
        /// when it is empty.
        /// </summary>
        public Vector3 GetNextPosForGrp(RummyGroupLayout groupLayout)
        {
            Vector3 pos = groupLayout.transform.position;
            var cards = groupLayout.GetCardsInThisGroup();
            if (cards.Length > 0)
            {
                pos = new Vector3(cards.Last().transform.position.x + 200, cards.Last().transform.position.y, cards.Last().transform.position.z);
            }
            return pos;
        }
        public List<CardData> ConvertRummyCardToCardData(List<RummyCardBehaviour> cardBehaviours)
        {
            List<CardData> cardDatas = new List<CardData>();
            cardBehaviours.ForEach(x => cardDatas.Add(x.GetCardData()));
            return cardDatas;
        }


        /// <summary>
        /// Array form that keeps the input order one for one.
        /// </summary>
        public CardData[] ConvertRummyCardToCardData(RummyCardBehaviour[] cardBehaviours)
        {
            CardData[] cardDatas = new CardData[cardBehaviours.Length];
            for (int i = 0; i < cardBehaviours.Length; i++)
                cardDatas[i] = cardBehaviours[i].GetCardData();
            return cardDatas;
        }
        /// <summary>
        /// One entry per layout in groupLayouts order, including inactive or empty ones. Each entry
        /// holds the cards, the combination from the rules and the layout's groupIndex.
        /// </summary>
        public GroupCardData[] GetDeclareDeckCards()
        {
            GroupCardData[] list = new GroupCardData[MaxGroupLayout];
            for (int index = 0; index < groupLayouts.Count; index++)
            {
                CardData[] cardDatas = ConvertRummyCardToCardData(groupLayouts[index].GetCardsInThisGroup());

                list[index].cardsCombination = _rules.findGroupCombination(cardDatas);

                list[index].cardDataArray = cardDatas;
                list[index].groupId = groupLayouts[index].groupIndex;
            }
            return list;
        }

        /// <summary>
        /// Builds the declare deck twice, once for scoring and once for the copy sent to
        /// GameManager. The score is written into myPlayerPoint through the out argument.
        /// </summary>
        public void ValidateCardGroups()
        {
            handCardsGroupData = _rules.IsValidDeclaredGroup(SingletonMonoBehaviour<HandCardManager>.Instance.GetDeclareDeckCards(), out SingletonMonoBehaviour<HandCardManager>.Instance.myPlayerPoint);
            GameHUD.instance.setPlayerScore(SingletonMonoBehaviour<HandCardManager>.Instance.myPlayerPoint);
            GameManager.instance.UpdatePlayerDeckCards(SingletonMonoBehaviour<HandCardManager>.Instance.GetDeclareDeckCards());
        }

        /// <summary>
        /// Counts cards across every layout in groupLayouts, visible or not.
        /// </summary>
        public int GetCardCountInHandCards()
        {
            int cardCountInHandGrps = 0;
            for (int index = 0; index < groupLayouts.Count; index++)
            {
                cardCountInHandGrps += groupLayouts[index].GetCardsInThisGroup().Length;
            }
            return cardCountInHandGrps;
        }

        /// <summary>
        /// Matches on rank and suit only and returns the first hit in list order. It returns null
        /// when no card matches.
        /// </summary>
        public RummyCardBehaviour FindRummyCardFromCardData(CardData data)
        {
            RummyCardBehaviour returnDATa = null;
            for (int index = 0; index < groupLayouts.Count; index++)
            {
                var cards = groupLayouts[index].GetCardsInThisGroup();
                for (int i = 0; i < cards.Length; i++)
                {
                    var carddata = cards[i].GetCardData();
                    if (carddata.rankCard == data.rankCard && carddata.suitCard == data.suitCard)
                    {
                        return cards[i];
                    }
                }
            }
            return returnDATa;
        }
    }
}
