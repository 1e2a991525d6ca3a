/*
 * Drives the in-game rummy table display for the local player: the turn prompts, the timed table
 * notification, the drop value label, exit handling, per-seat player panels and the deck shuffle
 * animation. Most methods read shared state from the GameManager, GameController and
 * HandCardManager singletons and push it into UI objects. The static instance is set in Awake, and
 * other code, including this class's own coroutine, reaches the HUD through it. Resets run in
 * layers: ResetPopups calls ClearAllUI, which calls HideHud and clears each PlayerUI. The
 * notification methods share one pending Invoke of HideTableNotification, which each show or hide
 * cancels first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
namespace TorriVik.JalmeLin
{
    //
    //  GameHUD contains all innerGame Objects and methods
    //

    public class GameHUD : MonoBehaviour
    {
        [Header("Testing Purpose Remove All this while project in live........  start")]
        public TestingCardDetailsPannel testingPannel;
        [Header("Testing Purpose Remove All this while project in live........  end")]
        public SplitScreen poolSplitScreen;
        public Sprite cash;
        public Sprite chip;
        public Sprite defaultProfile;
        public Image gameModeTableImage;
        public Image gameModeBGImage;
        public RejoinPopup rejoinPopup;
        public Image[] PingMeter;
        public TextMeshProUGUI PingTxt;

        /// <summary>
        /// Reused buffers for openDeckCardConcat, one per output line. Both are cleared at the
        /// start of each call, so earlier text never leaks into a new result.
        /// </summary>
        private readonly StringBuilder sbEven = new StringBuilder();
        private readonly StringBuilder sbOdd = new StringBuilder();


        /// <summary>
        /// Set in Awake to the most recently awakened HUD. OnEnable and SuffelCard go through this
        /// reference rather than this.
        /// </summary>
        public static GameHUD instance;
        public List<PlayerUI> playerUIDetails;


        public GameObject tableNoti;

        public Transform BotcardHolder;

        public TextMeshProUGUI tableNotiText;


        // score & declaration
        public GameObject scorePannel;
        public GameObject scoreContent;
        public RectTransform scoreView;

        public RectTransform rejoinView;

        public GameObject declarePannel;

        public Sprite defaultUser;

        public TextMeshProUGUI declareSecText;

        public TextMeshProUGUI declareMessageText;

        public TextMeshProUGUI scoreTimer;
        public TextMeshProUGUI myPoint;
        public GameObject myPointGo;

        public GameObject DiscardBtnGo;
        public TextMeshProUGUI dropValueTxt;
        public TextMeshProUGUI heartDiscardTxt;
        public TextMeshProUGUI clubDiscardTxt;
        public TextMeshProUGUI spadeDiscardTxt;
        public TextMeshProUGUI diamondDiscardTxt;

        public Button exitButton;
        public Button leaveButton_ScoreBoard;
        RummyRules rummyRules;

        public bool isAllowExit = true;

        public TextMeshProUGUI matchAmountInfoTxt;
        public TextMeshProUGUI matchAmountTxt;
        public List<GameObject> inGamePanels;
        public GameShortDetails gameInfo;

        public TextMeshProUGUI matchNameTxt;

        public DiscardCardList discarddata;

        public List<GameObject> scoreBoardAdditionalHeader;
        public GameObject rupeeIcon;
        public GameObject chipIcon;
        public Scrollbar resultScreenScrollBar;
        public UIHandler GameInfoHandler;
        public double lastCardPickTime;
        public double lastCardDiscardTime;

        /// <summary>
        /// Creates the RummyRules helper and publishes this object as the static instance before
        /// any OnEnable or Start code reads it.
        /// </summary>
        private void Awake()
        {
            instance = this;
            rummyRules = new RummyRules();
        }

        /// <summary>
        /// Hiding the HUD also tears down its score, declare, split-screen, discard and
        /// notification popups, so none of them are still showing when it is re-enabled.
        /// </summary>
        private void OnDisable()
        {
            ResetPopups();
        }

        public void OpenTestCardsPannel()
        {
            // Opens the testing panel only while the game state's currentState is 2. With no
            // GameManager, the call does nothing.
            if (GameManager.instance != null && GameManager.instance.gameState.currentState == 2)
            {
                testingPannel.gameObject.SetActive(true);
            }
        }

        private void OnEnable()
        {
            // The testing panel always starts hidden whenever the HUD is enabled.
            if(testingPannel != null)
            {
                testingPannel.gameObject.SetActive(false);
            }
            
            // For a two-player game only seats 0 and 3 are shown, so the two players sit at those
            // positions in playerUIDetails. Any other count shows every seat.
            if (SingletonMonoBehaviour<GameController>.Instance.CurrentGamePlayerCount == 2)
            {
                foreach (var ui in instance.playerUIDetails)
                {
                    ui.gameObject.SetActive(false);
                }

                instance.playerUIDetails[0].gameObject.SetActive(true);
                instance.playerUIDetails[3].gameObject.SetActive(true);
            }
            else
            {
                foreach (var ui in instance.playerUIDetails)
                {
                    ui.gameObject.SetActive(true);
                }
            }
        }

        [ContextMenu("TestServer")]
        public void TestServer()
        {
            PlayerManager.localPlayer.cmd_TestServer();
        }


        /// <summary>
        /// Full popup teardown. It clears the player panels first, then hides each popup and puts
        /// the result scroll bar back to its start value of 0.
        /// </summary>
        public void ResetPopups()
        {
            ClearAllUI();
            scorePannel.SetActive(false);
            poolSplitScreen.HideSplitScreen();
            declarePannel.SetActive(false);

            discarddata.gameObject.SetActive(false);

            if (resultScreenScrollBar != null)
                resultScreenScrollBar.value = 0f;

            DisableTableNotification();
        }

        /// <summary>
        /// Shows or hides every extra score-board header together. A null or empty list is skipped.
        /// </summary>
        public void SetScorredBoardAdditionalHeader(bool visable)
        {
            if (scoreBoardAdditionalHeader != null && scoreBoardAdditionalHeader.Count != 0)
                foreach (var scoreBoardAdditionalHeaderitem in scoreBoardAdditionalHeader)
                {
                    scoreBoardAdditionalHeaderitem.SetActive(visable);
                }
        }


        public void ShowHud()
        {
            // Returns with no change to the HUD when CheckForAniminateCards reports false.
            if (!GameManager.instance.CheckForAniminateCards())
            {
                return;
            }

            // isTakeCard true means the local player has already drawn this turn. The prompt is to
            // discard, dropping and picking are disabled, and the slots that can receive a card
            // are highlighted. Otherwise the player is asked to pick, and the pick targets are
            // highlighted.
            if (GameManager.instance.gameState.isTakeCard)
            {
                if (HandCardManager.Instance != null)
                {
                    // A delay of 0 keeps the prompt up until something else replaces or clears it.
                    setTableNotification("Please discard a card", 0f);
                    HandCardManager.Instance.ToggleDrop(false);
                    HandCardManager.Instance.ToggleCardPicked(false);
                    HandCardManager.Instance.HighlightSlotToPutCards();
                }
            }
            else
            {
                setTableNotification("Your turn to pick a card", 0f);
                if (HandCardManager.Instance != null)
                {
                    HandCardManager.Instance.ToggleCardPicked(true);
                    HandCardManager.Instance.ToggleHighlightToTakeCards(true);
                }
            }
        }

       

        

        public void SwithTable()
        {
            if (PlayerManager.localPlayer != null)
            {
              PlayerManager.localPlayer.SwitchTable();
            }
           
        }

        public void setPing(int strength)
        {
        }

        /// <summary>
        /// Undoes the pick state that ShowHud sets: picking is turned off and the take highlights
        /// are removed.
        /// </summary>
        public void HideHud()
        {
            if (HandCardManager.Instance != null)
            {
                HandCardManager.Instance.ToggleCardPicked(false);
                HandCardManager.Instance.ToggleHighlightToTakeCards(false);
            }
        }

        public void OnFold()
        {
        }

        public void ExitGame()
        {
            // Exit goes ahead only when exit is allowed and no reconnect is in progress. With a
            // GameManager present, the exit goes through it. Without one, the view falls back to
            // the main menu and shows the blur loader if one exists.
            if (isAllowExit && !SingletonMonoBehaviour<GameController>.Instance.isAttemptingToReconnect)
            {
                if (GameManager.instance)
                {
                    GameManager.instance.Exit(true);
                }
                else
                {
                    if (SingletonMonoBehaviour<UIController>.Instance.BlurLoad != null)
                    {
                        SingletonMonoBehaviour<UIController>.Instance.BlurLoad.ShowMe();
                    }

                    SingletonMonoBehaviour<UIController>.Instance.ShowMainMenu();
                }
            }
            else
            {
                // The reconnect check comes first, so while reconnecting the player sees the
                // reconnect message even when exit is also locked.
                if (SingletonMonoBehaviour<GameController>.Instance.isAttemptingToReconnect)
                {
                    SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage(
                        "Trying to reconnect with server, try again");

                }
                else
                {
                    SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage(
                        "Unfortunately you cannot exit the table as your buy-in amount has been locked for this round.");

                }
            }
        }


        #region Reset Game Details for restart

        /// <summary>
        /// Clears the per-seat UI and hides the game info panel and the discard list. Table
        /// notifications are left alone.
        /// </summary>
        public void ClearAllUI()
        {
            HideHud();
            GameInfoHandler.HideMe();
            discarddata.gameObject.SetActive(false);

            foreach (var playerUI in playerUIDetails)
            {
                playerUI.ClearUI();
            }
        }

        /// <summary>
        /// Puts the local HUD back to its round-start values: points hidden and set to 0, card
        /// manager reset, and the drop label recomputed with the default value 0.
        /// </summary>
        public void ResetHud()
        {
            myPointGo.SetActive(false);
            if (HandCardManager.Instance != null)
            {
                HandCardManager.Instance.ResetCardManager();
            }

            setPlayerScore(0);
            SetDropValueOnBtnTxt();
        }


        public void ResetInGamePanels()
        {
            foreach (var itemPanel in inGamePanels)
            {
                itemPanel.SetActive(false);
            }
        }

        public void EnableIcons()
        {
            // Each icon is shown only for its own currency: chips for SILVER, rupee for CASH. Any
            // other type hides both.
            chipIcon.SetActive(SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType == CashType.SILVER);
            rupeeIcon.SetActive(SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType == CashType.CASH);
        }

        #endregion

        public void ShowGameHudOnStart()
        {
            myPointGo.SetActive(true);
        }

        public void ShowResultBtn()
        {
            // The extra score-board headers are shown for every mode except point rummy.
            SetScorredBoardAdditionalHeader(SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode !=
                                     GameMode.POINTRUMMY);
        }
        public void activateExitButton(bool exit)
        {
            isAllowExit = exit;
        }

        public void setPlayerScore(int score)
        {
            myPoint.text = score.ToString();
        }

        /// <summary>
        /// Searches every seat without stopping early, so if several seats share the ID, the last
        /// match is returned.
        /// </summary>
        public PlayerUI GetPlayerUI(string playerID)
        {
            PlayerUI p = new PlayerUI();
            foreach (var ui in playerUIDetails)
            {
                if (ui.playerID == playerID)
                {
                    p = ui;
                }
            }

            return p;
        }

        public void UpdateOpenDeckCardsList()
        {
        }

        /// <summary>
        /// Splits the card values into two lines. Values at even indices go on the first line and
        /// values at odd indices on the second, each followed by spacing (two spaces after value
        /// 10, four after any other value). For example, [1, 5, 10] puts the texts for 1 and 10 on
        /// line one and the text for 5 on line two. Trim then removes the spaces at the end of the
        /// last line.
        /// </summary>
        private string openDeckCardConcat(List<int> value)
        {
            sbEven.Clear();
            sbOdd.Clear();
            for (int i = 0; i < value.Count; i++)
            {
                if (i % 2 == 0)
                {
                    sbEven.Append(SingletonMonoBehaviour<CommonFunctions>.Instance.currentPlayingCards
                            .GetCardRanktext(value[i]))
                        .Append(value[i] == 10 ? "  " : "    ");
                }
                else
                {
                    sbOdd.Append(SingletonMonoBehaviour<CommonFunctions>.Instance.currentPlayingCards
                            .GetCardRanktext(value[i]))
                        .Append(value[i] == 10 ? "  " : "    ");
                }
            }

            return new StringBuilder(sbEven.Append("\n").Append(sbOdd).ToString().Trim()).ToString();
        }

        public void SetDropValueOnBtnTxt(int value = 0)
        {
            // In two-player deal rummy the drop value is not shown, and the label is set to a
            // dash.
            if (SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode == GameMode.DEALRUMMY &&
                SingletonMonoBehaviour<GameController>.Instance.CurrentGamePlayerCount == 2)
            {
                dropValueTxt.text = "-";
                return;
            }

            if (SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode != GameMode.POINTRUMMY)
            {
                try
                {
                    // Outside point rummy the label is a fixed penalty based on the local player's
                    // turn count. A count below 2 gives 20, and 2 or more gives 40. turnCount goes
                    // up by one each time SetMyTurn(true) runs.
                    dropValueTxt.text = GameManager.instance.gameState
                        .players[GameManager.instance.GetMyPlayerIndex()].turnCount >= 2
                        ? "40"
                        : "20";
                }
                catch
                {
                    // If the game state or the local player's entry cannot be read, the label
                    // falls back to the first-turn value, 20.
                    dropValueTxt.text = "20";
                }
            }
            else
            {
                // In point rummy the label shows the value passed in, abbreviated by
                // CommonFunctions. The default of 0 is used on reset.
                dropValueTxt.text =
                    SingletonMonoBehaviour<CommonFunctions>.Instance.GetAmountAbreviation(value, true);
            }
        }

        /// <summary>
        /// Shows msg on the table banner. An empty msg hides the banner instead. Any pending
        /// auto-hide is cancelled first, so an older timer cannot remove the new message early. A
        /// nonzero delay schedules a hide after that many seconds. A delay of 0 leaves the banner
        /// up until it is cleared.
        /// </summary>
        public void setTableNotification(string msg, float delay = 3f)
        {
            if (msg == "")
            {
                DisableTableNotification();
                return;
            }

            CancelInvoke(nameof(HideTableNotification));
            tableNotiText.text = msg;
            tableNoti.SetActive(true);
            if (delay != 0f)
            {
                Invoke(nameof(HideTableNotification), delay);
            }
        }

        /// <summary>
        /// Parameterless target for Invoke, which cannot pass DisableTableNotification's optional
        /// hint.
        /// </summary>
        private void HideTableNotification()
        {
            DisableTableNotification();
        }

        [ContextMenu("Previous Game")]
        public void GetPreviousGameData()
        {
            PlayerManager.localPlayer.GetPreviousMatchDetails();
        }

        #region Discard Btn

        public void DiscardButtonClick()
        {
            discarddata.gameObject.SetActive(true);
        }

        #endregion

        #region OnClick Btn EVENTS

        /// <summary>
        /// With no hint, the banner is always cleared. With a hint, the banner is cleared only if
        /// it still shows that exact text, so a caller can remove its own message without removing
        /// a newer one. Clearing also cancels any scheduled auto-hide.
        /// </summary>
        public void DisableTableNotification(string hint = "")
        {
            if (hint == "" || hint == tableNotiText.text)
            {
                CancelInvoke(nameof(HideTableNotification));
                tableNotiText.text = "";
                tableNoti.SetActive(false);
            }
        }

        public void OnClickSplitPrize()
        {
            GameManager.instance.SplitPriceAccept();
        }

        #endregion

        #region Shuffle Cards

        /// <summary>
        /// Picks a random point within 100 units of the open deck slot in x and y, with z fixed at
        /// 1.
        /// </summary>
        private Vector3 GetRandomPosForSuffling()
        {
            var rnd = UnityEngine.Random.insideUnitCircle * 100f + new Vector2(
                SingletonMonoBehaviour<HandCardManager>.Instance.GetOpenDeckSlot()
                    .transform.position.x, SingletonMonoBehaviour<HandCardManager>.Instance.GetOpenDeckSlot()
                    .transform.position.y);
            return new Vector3(rnd.x, rnd.y, 1);
        }

        /// <summary>
        /// Moves the card to the open deck slot, then plays five half-second hops to random nearby
        /// points, each joined with a random spin of 0 to 358 degrees. A sixth step returns it to
        /// the slot, giving 3 seconds in all. SuffelCard's 3-second wait is timed to match. Once
        /// the sequence finishes, a 0.2-second tween sets the rotation back to zero.
        /// </summary>
        private void SuffleAnimination(Transform cardTrans)
        {
            Transform startPos = SingletonMonoBehaviour<HandCardManager>
                .Instance.GetOpenDeckSlot().transform;

            cardTrans.position = startPos.position;
            DOTween.Sequence().Append(cardTrans.DOMove(GetRandomPosForSuffling(), 0.5f))
                .Join(cardTrans.DORotate(new Vector3(0, 0,
                        UnityEngine.Random.Range(0, 359)),
                    0.5f, RotateMode.FastBeyond360)
                ).Append(cardTrans.DOMove(GetRandomPosForSuffling(), 0.5f))
                .Join(cardTrans.DORotate(new Vector3(0, 0,
                        UnityEngine.Random.Range(0, 359)),
                    0.5f, RotateMode.FastBeyond360)
                ).Append(cardTrans.DOMove(GetRandomPosForSuffling(), 0.5f))
                .Join(cardTrans.DORotate(new Vector3(0, 0,
                        UnityEngine.Random.Range(0, 359)),
                    0.5f, RotateMode.FastBeyond360)
                ).Append(cardTrans.DOMove(GetRandomPosForSuffling(), 0.5f))
                .Join(cardTrans.DORotate(new Vector3(0, 0,
                        UnityEngine.Random.Range(0, 359)),
                    0.5f, RotateMode.FastBeyond360)
                ).Append(cardTrans.DOMove(GetRandomPosForSuffling(), 0.5f))
                .Join(cardTrans.DORotate(new Vector3(0, 0,
                        UnityEngine.Random.Range(0, 359)),
                    0.5f, RotateMode.FastBeyond360)
                ).Append(cardTrans.DOMove(startPos.position, 0.5f))
                .Join(cardTrans.DORotate(
                    new Vector3(0, 0, UnityEngine.Random.Range(0, 359)),
                    0.5f, RotateMode.FastBeyond360)
                ).OnComplete(() =>
                {
                    // startPos was captured as a Transform, so this targets the slot's position as
                    // it is at completion.
                    cardTrans.DOMove(startPos.position, 0.2f);
                    cardTrans.DORotate(
                        Vector3.zero,
                        0.2f, RotateMode.Fast);
                });
        }

        public void SuffleCards()
        {
            StartCoroutine(SuffelCard());
        }

        /// <summary>
        /// The reshuffle runs in order over several frames. First the notice is shown; after half a
        /// second each open-deck card is blanked and spun; after 3 seconds the spun cards are
        /// disabled; then up to 10 face-down cards are built on the center slot and moved to the
        /// closed deck slot. Last, the current top open card is placed back on the open deck slot.
        /// </summary>
        IEnumerator SuffelCard()
        {
            // Uses the default 3-second delay, so this notice hides itself.
            instance.setTableNotification("Shuffling cards");
            yield return new WaitForSeconds(0.5f);
            SingletonMonoBehaviour<HandCardManager>.Instance.centerDeckSlotGo.SetActive(true);
            // The center slot's original position is saved so it can be put back once it has
            // carried the new closed cards over.
            var _tempCenterPos = SingletonMonoBehaviour<HandCardManager>.Instance.centerDeckSlotGo.transform
                .position;
            SingletonMonoBehaviour<HandCardManager>.Instance.centerDeckSlotGo.transform.position = SingletonMonoBehaviour<HandCardManager>.Instance.GetOpenDeckSlot()
                .transform.position;

            foreach (var cardDesign in SingletonMonoBehaviour<HandCardManager>.Instance.GetOpenDeckSlot()
                .GetCardsInThisGroup())
            {
                // Each card gets an empty CardData before it is animated, so the cards that spin
                // carry no card data.
                cardDesign.SetCardModel(new CardData());
                SuffleAnimination(cardDesign.transform);
            }

            yield return new WaitForSeconds(3);

            // Cards are disabled five per frame. The counter is not reset before the next loop, so
            // batching carries across both loops.
            var count = 0;
            foreach (var cardDesign in SingletonMonoBehaviour<HandCardManager>.Instance.GetOpenDeckSlot()
                .GetCardsInThisGroup())
            {
                cardDesign.DisableThisCard();
                count++;

                if (count == 5)
                {
                    
                    count = 0;
                    yield return new WaitForEndOfFrame();
                }
            }

            // Builds at most 10 visual cards, or fewer when the deck holds fewer. For example, a
            // 40-card deck gives 10, and a 6-card deck gives 6.
            for (int i = 0; i < (GameManager.instance.gameState.currentDeck.Count > 10
                ? 10
                : GameManager.instance.gameState.currentDeck.Count); i++)
            {
                var cardDesignGO = SingletonMonoBehaviour<PoolManager>.Instance.GetNewFromPool("CardDesign",
                                   SingletonMonoBehaviour<HandCardManager>.Instance.cardAnimParentGo);
                // Each card is parented to the center slot so that moving the slot carries all of
                // them at once.
                cardDesignGO.transform.SetParent(SingletonMonoBehaviour<HandCardManager>.Instance.centerDeckSlotGo
                    .transform);
                cardDesignGO.transform.localPosition = SingletonMonoBehaviour<HandCardManager>.Instance
                    .centerDeckSlotGo
                    .transform.localPosition;
                var cardDesign = cardDesignGO.GetComponent<CardDesign>();
                cardDesign.SetCardModel(new CardData());
                cardDesign.ResetCard();
                // These cards are added to closedCardListCardGo, and this method never clears the
                // list. The completion callback below reparents every card the list holds.
                closedCardListCardGo.Add(cardDesign);
                count++;

                if (count == 5)
                {
                    
                    count = 0;
                    yield return new WaitForEndOfFrame();
                }
            }

            // A 1-second move with snapping on. When it completes, the cards are handed to the
            // closed deck slot, then the center slot goes back to its saved position and is
            // hidden.
            SingletonMonoBehaviour<HandCardManager>.Instance.centerDeckSlotGo.transform.DOMove(
                SingletonMonoBehaviour<HandCardManager>.Instance.GetClosedDeckSlot().transform.position, 1, true)
                .OnComplete(() =>
                {
                    closedCardListCardGo.ForEach(x =>
                    {
                        x.transform.SetParent(SingletonMonoBehaviour<HandCardManager>.Instance
                            .GetClosedDeckSlot().transform);
                    });
                    SingletonMonoBehaviour<HandCardManager>.Instance.centerDeckSlotGo.transform.position =
                        _tempCenterPos;
                    SingletonMonoBehaviour<HandCardManager>.Instance.centerDeckSlotGo.SetActive(false);
                });


            // Runs right away, without waiting for the move above to finish. It builds a visual
            // for the state's top open card and places it on the open deck slot.
            var openCard = GameManager.instance.GetCardDataFor(
                (int)GameManager.instance.gameState.GetOpenCard().suitCard,
                GameManager.instance.gameState.GetOpenCard().rankCard);
            var opencardD = SingletonMonoBehaviour<PoolManager>.Instance
                .GetNewFromPool("CardDesign", SingletonMonoBehaviour<HandCardManager>.Instance.cardAnimParentGo)
                .GetComponent<CardDesign>();
            opencardD.SetCardModel(openCard);
            SingletonMonoBehaviour<HandCardManager>.Instance.GetOpenDeckSlot()
                .AddCardToThisGroup(opencardD, false);
        }

        public List<CardDesign> closedCardListCardGo = new List<CardDesign>();

        #endregion

        public void OnClickRejoinYes()
        {
            GameManager.instance.RejoinYes();
        }

        public void OnClickRejoinNo()
        {
            GameManager.instance.RejoinNo();
        }
    }
}
