/*
 * Drives one seat's panel in a multiplayer card game: name, avatar, money, score, status label,
 * turn-timer ring, chat bubble, win and lose banners, and the chip and card animations that start
 * or end at the seat. UpdateStatus is the main entry point. It stores the incoming PlayerState,
 * starts or stops the turn timer, refreshes the score, runs the one-time profile setup and then
 * lets SetInfoText pick the status label. ClearUI empties the seat and resets IsInitialized, so
 * the next filled state runs InitUI again. The card methods take pooled card objects and move them
 * with DOTween between HandCardManager's deck slots and this seat's cached world positions, which
 * Awake captures and ResetCardPos refreshes. The turn timer reads GameManager's shared game state
 * and Mirror's NetworkTime.
 */
namespace TorriVik.JalmeLin
{
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

        /// <summary>
        /// One instance per seat. isMine switches most methods between local-player behaviour
        /// (money text, vibration, timer sound, cards flying into the hand) and the smaller
        /// animations that end at the profile.
        /// </summary>
        public class PlayerUI : MonoBehaviour
        {
                public TextMeshProUGUI scoreTxt;
                public GameObject scoreTxtObj;
                public TextMeshProUGUI playerNameTxt;
                public TextMeshProUGUI playerStatusTxt;

                /// <summary>
                /// Last state passed to UpdateStatus. ClearUI sets it to null, so SetInfoText,
                /// SetDisconnected, InitUI and ShowMessage expect a filled seat.
                /// </summary>
                public PlayerState myPlayerState;

                /// <summary>
                /// Guards InitUI so profile setup runs once per occupant. It stays false if InitUI
                /// returns early on a blank ID, and ClearUI clears it again.
                /// </summary>
                [SerializeField] bool IsInitialized;
                /// <summary>
                /// Chooses the local-player branches throughout; it is only read in this class,
                /// never assigned.
                /// </summary>
                public bool isMine;

                public Image profileImage;
                public Image playerstatus;
                /// <summary>
                /// Radial ring whose fillAmount falls from 1 toward 0 as the turn runs out, with
                /// its colour shifting from green toward red.
                /// </summary>
                [SerializeField] public Image avatharTimer;
                [SerializeField] private GameObject winnerBanner;

                [SerializeField] private GameObject _playerPointGrp;
                [SerializeField] private TextMeshProUGUI _playerPointTxt;
                [SerializeField] private TextMeshProUGUI _playerAmuontTxt;
                [SerializeField] private TextMeshProUGUI _dropAmtTxt;
                [SerializeField] private TextMeshProUGUI _betAmtTxt;
                [SerializeField] private TMP_Text _chat;
                [SerializeField] private GameObject _chatContainer;
                [SerializeField] private GameObject _crownImg;
                [SerializeField] private GameObject dealCard;
                /// <summary>
                /// World position of dealCard. Opponent card animations and the toss card fly here,
                /// and PutCardToOpenDeck starts opponent discards here.
                /// </summary>
                [SerializeField] private Vector3 profileCardPos;
                [SerializeField] private Transform potAmount;
                [SerializeField] private Transform betAmount;

                /// <summary>
                /// World position of the pot, where PlayerBetAmountMovement sends chips.
                /// </summary>
                [SerializeField] private Vector3 potAmountPos;
                /// <summary>
                /// Taken from profileImage, not from betAmount. PlayerPotAmountMovement uses it as
                /// the landing point for chips paid out of the pot.
                /// </summary>
                [SerializeField] private Vector3 betAmountPos;

                [SerializeField] private GameObject _playerWinnerGo;
                [SerializeField] private GameObject _playerLosserGo;
                [SerializeField] private TextMeshProUGUI _playerLosserTxt;
                [SerializeField] private Image betContainerIconImg;
                [SerializeField] private Image profileAmountImg;
                [SerializeField] private GameObject invite;
                [SerializeField] private GameObject giftIcon;
                [SerializeField] private GameObject profileStatusPannel;
                /// <summary>
                /// An empty string marks an empty seat (see IsFull). UpdateStatus sets it only from
                /// an ID that passed the blank check, and ClearUI resets it to empty.
                /// </summary>
                public string playerID = "";

                /// <summary>
                /// Pooled cards spawned by ShowCardDealAnimation1. They are kept so they can be
                /// returned together after the deal, or by ClearUI if the seat is cleared mid-deal.
                /// </summary>
                List<PoolObjects> animatedCardsGO = new List<PoolObjects>();

                [SerializeField] private Vector2 betamountFinalPositionPosition;
                [SerializeField] private Vector2 dealermountFinalPositionPosition;

                /// <summary>
                /// Pooled card placed by PutTossCard. HideTossCard returns it to the pool and nulls
                /// the reference, so a second HideTossCard call does nothing to it.
                /// </summary>
                public GameObject _tempDealCard;

                #region set Profile
                [Header("Rummy Blue Variables")]
           
                public GameObject ProfileBG;
                /// <summary>
                /// Name container that InitUI shows and ClearUI hides.
                /// </summary>
                public GameObject playerName;               
                public GameObject PlayerAmountBG;
                #endregion

                #region set Profile
                /// <summary>
                /// PlayerStatusimg is indexed by the status setters: 0 goes with the waiting label,
                /// 1 with OFFLINE and 2 with Wrong Declare. It needs at least three entries before
                /// those paths run.
                /// </summary>
                [Header("Rummy Knight Variables")]                
                // Player Statues Imgs
                public Sprite[] PlayerStatusimg;
                #endregion
                
                /// <summary>
                /// Caches the world positions the animations aim at. Only dealCard is null-checked,
                /// so potAmount and profileImage must be assigned in the inspector or Awake throws.
                /// </summary>
                void Awake()
                {
                        if (dealCard != null)
                        {
                                profileCardPos = dealCard.transform.position;
                        }

                        potAmountPos = potAmount.transform.position;
                        betAmountPos = profileImage.transform.position;
                        // Refreshes the cached positions first after 2 seconds and then every 5
                        // seconds, so if the panels move after Awake, the targets catch up within
                        // five seconds. The call is made by method name, so renaming ResetCardPos
                        // silently stops the refresh.
                        InvokeRepeating("ResetCardPos", 2f, 5f);
                }

                /// <summary>
                /// Repeats Awake's captures. It is called only through InvokeRepeating.
                /// </summary>
                void ResetCardPos()
                {
                        if (dealCard != null)
                        {
                                profileCardPos = dealCard.transform.position;
                        }

                        potAmountPos = potAmount.transform.position;
                        betAmountPos = profileImage.transform.position;
                }

                /// <summary>
                /// The ??= starts the timer only when no handle is held, so repeated UpdateStatus
                /// calls during one turn do not restart the countdown. It is started by name so
                /// that EndTurn can stop it by name.
                /// </summary>
                public void StartTurn()
                {
                        timerCoroutine ??= StartCoroutine(nameof(StartTimer));
                }

                public void SetAvatharTimer(bool isActive)
                {
                        avatharTimer.enabled = isActive;
                }

                /// <summary>
                /// Clears the handle first so the next StartTurn can start a fresh timer, then
                /// stops every StartTimer run that was started by name on this component. In game
                /// state 4 the ring stays visible unless isForce is true, so the final ring can
                /// remain on screen.
                /// </summary>
                public void EndTurn(bool isForce = false)
                {
                        timerCoroutine = null;
                        StopCoroutine(nameof(StartTimer));
                        if (GameManager.instance.gameState.currentState != 4 || isForce)
                        {
                                SetAvatharTimer(false);
                        }
                }

                /// <summary>
                /// Non-null from StartTurn until EndTurn. StartTimer never clears it when it
                /// finishes by itself, so after a natural finish StartTurn does nothing until
                /// EndTurn has run.
                /// </summary>
                Coroutine timerCoroutine;

                /// <summary>
                /// Turn countdown that ticks every 0.2 seconds while game state is 2. Progress is
                /// (NetworkTime.time - myTurnTime) / 40, clamped to 0..1, so a turn lasts 40
                /// seconds of network time. With 30 seconds elapsed the progress is 0.75, the ring
                /// fill is 0.25 and the loop continues. The countdown ends once progress reaches 1
                /// or the state leaves 2.
                /// </summary>
                IEnumerator StartTimer()
                {
                        if (isMine)
                        {
                                // Vibrates the local device once when the local player's turn
                                // begins.
                                SingletonMonoBehaviour<GameController>.Instance.Vibrate();
                        }

                        SetAvatharTimer(true);
                        double myTurnTime = myPlayerState.myTurnTime;
                        float timerVal = 0;
                        int count = 0;
                        while (timerVal < 1 && GameManager.instance.gameState.currentState == 2)
                        {
                                // Polls every 0.02 seconds while the turn start and the network
                                // clock are more than 10000 seconds apart. For example, with
                                // myTurnTime 0 and NetworkTime.time 20000 it keeps waiting. The
                                // game state is not rechecked inside this wait.
                                while (Mathf.Abs((int)(myTurnTime - NetworkTime.time)) > 10000)
                                {
                                        yield return new WaitForSeconds(0.02f);
                                }

                                timerVal = (float)((NetworkTime.time - myTurnTime) / 40);
                                timerVal = Mathf.Clamp(timerVal, 0f, 1f);
                                
                                // Past half the turn (20 seconds) on the local seat, every 7th
                                // tick plays the timer sound, which is about every 1.4 seconds at
                                // 0.2 seconds per tick.
                                if (timerVal > 0.5f && isMine)
                                {
                                        count++;
                                        if (count == 7)
                                        {
                                                SingletonMonoBehaviour<AudioManager>.Instance.PlayAudio(Audio.PLAYERTIMER);
                                                count = 0;
                                        }
                                }

                                SetAvatharTimer(true);
                                avatharTimer.fillAmount = 1 - timerVal;
                                // ReMapColor receives the thresholds 0.5 and 0.8, green, red and
                                // the progress value. The resulting colour tints the ring.
                                Color resColor = SingletonMonoBehaviour<CommonFunctions>.Instance.ReMapColor(.5f, .8f, Color.green, Color.red, timerVal);
                                avatharTimer.color = resColor;
                                yield return new WaitForSeconds(0.2f);
                        }

                        // Runs however the loop ended, for the local seat and for other seats
                        // alike.
                        SingletonMonoBehaviour<HandCardManager>.Instance.ToggleFinishNDiscard(false);

                        // Same rule as EndTurn: in game state 4 the ring is left visible.
                        if (GameManager.instance.gameState.currentState != 4)
                        {
                                SetAvatharTimer(false);
                        }

                        yield return new WaitForSeconds(2f);
                }

                /// <summary>
                /// One-time profile setup for a new occupant. A blank player ID returns before
                /// IsInitialized is set, so the next UpdateStatus tries again.
                /// </summary>
                public void InitUI()
                {
                        if (string.IsNullOrWhiteSpace(myPlayerState.playerData.playerID))
                        {
                                return;
                        }

                        Debug.Log("current amount type is ::::  " + SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType);
                        // The chip sprite is used when CurrentAmountType is SILVER; any other type
                        // shows the cash sprite. profileAmountImg may be absent,
                        // betContainerIconImg may not.
                        betContainerIconImg.sprite = SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType == CashType.SILVER ? GameHUD.instance.chip : GameHUD.instance.cash;
                        if (profileAmountImg != null)
                        {
                                profileAmountImg.sprite = SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType == CashType.SILVER ? GameHUD.instance.chip : GameHUD.instance.cash;
                        }

                        playerName.SetActive(true);
                        // The name is passed to GetTruncatedPlayerName with a limit of 10;
                        // ShowMessage uses 5 for the chat log.
                        playerNameTxt.text = SingletonMonoBehaviour<CommonFunctions>.Instance.GetTruncatedPlayerName(myPlayerState.playerData.playerName, 10);
                        profileImage.gameObject.SetActive(true);
                        profileImage.sprite = SingletonMonoBehaviour<CommonFunctions>.Instance.GetProfilePicture(myPlayerState.playerData.avatarIndex, myPlayerState.playerData.profilePicURL);
                        // GetChild(0) throws if playerstatus has no child, so the status icon must
                        // be its first child. A missing Image component only skips the sprite
                        // change.
                        if(playerstatus!=null && playerstatus.transform.GetChild(0).GetComponent<Image>()!=null)
                        { 
                             playerstatus.transform.GetChild(0).GetComponent<Image>().sprite = PlayerStatusimg[0];
                        }

                        profileStatusPannel.SetActive(true);
                        // UpdateStatus calls SetInfoText right after InitUI, so this label usually
                        // lasts only until that call.
                        playerStatusTxt.text = "WAITING";

                        // The invite control is hidden only on other players' seats; the local
                        // seat leaves it as set in the scene.
                        if (!isMine)
                        {
                                invite.SetActive(false);
                        }

                        if (isMine)
                        {
                                _playerAmuontTxt.text = SingletonMonoBehaviour<CommonFunctions>.Instance.GetAmountAbreviation(myPlayerState.playerData.money);
                        }
                        
                        IsInitialized = true;
                }

                /// <summary>
                /// Applies a fresh PlayerState. A blank player ID empties the seat and returns,
                /// leaving myPlayerState null. Otherwise the steps run in order: store the state
                /// and ID, refresh money, start or end the timer, refresh the score, initialise
                /// once, and set the status label.
                /// </summary>
                public void UpdateStatus(PlayerState ps, bool check = false)
                {
                        if (string.IsNullOrWhiteSpace(ps.playerData.playerID))
                        {
                                ClearUI();
                                return;
                        }

                        myPlayerState = ps;
                        playerID = myPlayerState.playerData.playerID;

                        // Only the local seat shows a balance; other seats' money text is not
                        // written here.
                        if (isMine)
                        {
                                _playerAmuontTxt.text = SingletonMonoBehaviour<CommonFunctions>.Instance.GetAmountAbreviation(myPlayerState.playerData.money);
                        }

                        // The timer runs only when this seat has the turn and game state is 2.
                        // Every other case ends the turn, which in state 4 leaves the ring
                        // visible.
                        if (ps.isMyTurn && GameManager.instance.gameState.currentState == 2)
                        {
                                StartTurn();
                        }
                        else
                        {
                                EndTurn();
                        }

                        // The score is shown in game modes other than POINTRUMMY during state 2.
                        // It is read from GameManager's copy of the player state, not from ps.
                        if (SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode != GameMode.POINTRUMMY && GameManager.instance.gameState.currentState == 2)
                        {
                                scoreTxtObj.SetActive(true);
                                scoreTxt.text = GameManager.instance.GetPlayerState(playerID).totalPoints.ToString();
                        }

                        // InitUI runs after myPlayerState is stored because it reads the name,
                        // avatar and money from it.
                        if (!IsInitialized)
                        {
                                InitUI();
                        }

                        // Runs last so its label overrides the WAITING text that InitUI sets.
                        SetInfoText();
                }



                /// <summary>
                /// Bots are never marked offline. The null check guards only the sprite swap;
                /// playerstatus itself must be assigned for the following SetActive call.
                /// </summary>
                public void SetDisconnected()
                {
                        if (!myPlayerState.playerData.isBot)
                        {
                            if (playerstatus != null && playerstatus.transform.GetChild(0).GetComponent<Image>() != null)
                            {
                                  playerstatus.transform.GetChild(0).GetComponent<Image>().sprite = PlayerStatusimg[1];
                            }

                            playerstatus.gameObject.SetActive(true);
                            playerStatusTxt.text = "OFFLINE";
                        }
                }
                /// <summary>
                /// A seat counts as occupied whenever playerID is non-empty. UpdateStatus and
                /// ClearUI keep this field in step with the seat.
                /// </summary>
                public bool IsFull()
                {
                        if (playerID == "")
                                return false;
                        else
                                return true;
                }
                /// <summary>
                /// Shows or hides the end-of-round banners. Hiding turns both off regardless of
                /// isWinner. The win or lose sound plays only when this seat's player ID matches
                /// the current player's ID from GetPlayfabID, not when isMine is set.
                /// </summary>
                public void ToggleWinLoseBanner(bool setActive, bool isWinner = false, int lostPoint = 0)
                {
                        if (setActive)
                        {
                                if (isWinner)
                                {
                                        winnerBanner.SetActive(true);
                                        if (playerID == SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetPlayfabID())
                                        {
                                                SingletonMonoBehaviour<AudioManager>.Instance.PlayAudio(Audio.WINNER);
                                        }
                                }
                                else
                                {
                                        // For example, lostPoint 80 gives the text "Lost at 80".
                                        _playerLosserTxt.text = "Lost at " + lostPoint;
                                        _playerLosserGo.SetActive(true);
                                        if (playerID == SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetPlayfabID())
                                        {
                                                SingletonMonoBehaviour<AudioManager>.Instance.PlayAudio(Audio.LOOSER);
                                        }
                                }
                                // Empties the timer ring when a result is shown. Hiding the
                                // banners leaves the ring untouched.
                                avatharTimer.fillAmount = 0f;
                        }
                        else
                        {
                                winnerBanner.SetActive(false);
                                _playerLosserGo.SetActive(false);
                        }
                }

                /// <summary>
                /// Picks the status label through checks in sequence, where each later match
                /// overrides earlier ones. It hides the label for players not in the waiting list
                /// and shows Waiting for those in it. Any game state other than 0 hides it again,
                /// so Waiting appears only in state 0. A dropped player in player state 8 or 9 gets
                /// Dropped, a dropped player in state 10 gets Wrong Declare, and a positive
                /// disconnectTime finally switches to OFFLINE.
                /// </summary>
                public void SetInfoText()
                {
                        // This check and the next one each scan waitingPlayers, matching by player
                        // ID.
                        if (GameManager.instance.gameState.waitingPlayers.Exists(x => x.playerData.playerID == playerID) == false)
                        {
                                playerstatus.gameObject.SetActive(false);
                                playerStatusTxt.text = "";
                        }

                        #region set Profile
                        if (GameManager.instance.gameState.waitingPlayers.Exists(x => x.playerData.playerID == playerID))
                        {
                            if (playerstatus != null && playerstatus.transform.GetChild(0).GetComponent<Image>() != null)
                            {
                                  playerstatus.transform.GetChild(0).GetComponent<Image>().sprite = PlayerStatusimg[0];
                            }
                            playerstatus.gameObject.SetActive(true);
                            playerStatusTxt.text = "Waiting";
                        }

                        if (GameManager.instance.gameState.currentState != 0)
                        {
                                playerstatus.gameObject.SetActive(false);
                                playerStatusTxt.text = "";
                        }
                        #endregion

                        // The Dropped label keeps whatever icon sprite was last set, because only
                        // the text changes here.
                        if (myPlayerState.hasDrop)
                        {
                            if (myPlayerState.currentState == 8 || myPlayerState.currentState == 9)
                            {
                                    playerstatus.gameObject.SetActive(true);
                                    playerStatusTxt.text = "Dropped";
                            }
                        }

                        if (myPlayerState.hasDrop && myPlayerState.currentState == 10)
                        {
                            if (playerstatus != null && playerstatus.transform.GetChild(0).GetComponent<Image>() != null)
                            {
                                  playerstatus.transform.GetChild(0).GetComponent<Image>().sprite = PlayerStatusimg[2];
                            }
                            playerstatus.gameObject.SetActive(true);
                            playerStatusTxt.text = "Wrong Declare";
                        }


                        // Example: a waiting human player in game state 0 with disconnectTime 5
                        // first gets Waiting, and then ends on OFFLINE with icon 1.
                        if (myPlayerState.disconnectTime > 0)
                        {
                                SetDisconnected();
                        }
                }

                /// <summary>
                /// Removes the toss card: it hides the scene's deal card and returns the pooled
                /// card from PutTossCard to the pool.
                /// </summary>
                public void HideTossCard()
                {
                        dealCard?.SetActive(false);

                        if (_tempDealCard != null)
                        {
                                _tempDealCard.GetComponent<PoolObjects>().DisablePoolObject();
                                _tempDealCard = null;
                        }
                }

                /// <summary>
                /// Resets the seat to empty. The local seat falls back to the logged-in player's
                /// avatar, and other seats show the default avatar.
                /// </summary>
                public void ClearUI()
                {
                        if (isMine)
                        {
                                playerNameTxt.text = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetNickName();
                                profileImage.sprite = SingletonMonoBehaviour<CommonFunctions>.Instance.GetProfilePicture(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAvatarIndex(),
                                        SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData
                                                .GetAvatarUrl());
                                profileImage.gameObject.SetActive(true);
                        }
                        else

                        {
                                profileImage.gameObject.SetActive(true);
                                profileImage.sprite = GameHUD.instance.defaultUser;
                                playerNameTxt.text = string.Empty;
                        }

                        ToggleWinLoseBanner(false);
                        // playerID and IsInitialized are reset together so IsFull reports the seat
                        // as free and the next occupant goes through InitUI again.
                        playerID = "";
                        playerName.SetActive(false);
                        myPlayerState = null;
                        IsInitialized = false;
                        HideTossCard();
                        // EndTurn clears the timer handle, so a later StartTurn on this seat can
                        // start a new countdown.
                        EndTurn();
                        betAmount.gameObject.SetActive(false);
                        giftIcon.SetActive(false);
                        profileStatusPannel.SetActive(false);
                        clearChatPopup();

                        playerNameTxt.text = string.Empty;

                        scoreTxtObj.SetActive(false);
                        playerStatusTxt.text = "";
         
               playerstatus.gameObject.SetActive(false);
                        potAmount.gameObject.SetActive(false);

                        // Returns any cards from an interrupted ShowCardDealAnimation1 to the pool
                        // before the list is emptied.
                        foreach (PoolObjects go in animatedCardsGO)
                        {
                                go.DisablePoolObject();
                        }

                        animatedCardsGO.Clear();

                        // Kills tweens whose target or id is this component, then stops every
                        // coroutine started on it, including the turn timer and the chat
                        // auto-hide.
                        DOTween.Kill(this);
                        StopAllCoroutines();
                }

                /// <summary>
                /// Shows the chip stack with the amount and slides it to the pot over 0.5 seconds.
                /// The local seat's balance is re-read from GameManager before the move starts. On
                /// completion the stack is hidden and moved back to the seat's own transform
                /// position.
                /// </summary>
                public void PlayerBetAmountMovement(double amount)
                {
                        betAmount.gameObject.SetActive(true);
                        _betAmtTxt.text = "";
                        _betAmtTxt.text = SingletonMonoBehaviour<CommonFunctions>.Instance.GetAmountAbreviation(amount);
                        if (isMine)
                        {
                                _playerAmuontTxt.text = SingletonMonoBehaviour<CommonFunctions>.Instance.GetAmountAbreviation(GameManager.instance.GetPlayerState(playerID).playerData.money);
                        }

                        SingletonMonoBehaviour<AudioManager>.Instance.PlayAudio(Audio.CHPIMOVEMENT);
                        betAmount.DOMove(potAmountPos, 0.5f).OnComplete(() =>
                        {
                                betAmount.gameObject.SetActive(false);
                                betAmount.transform.position = gameObject.transform.position;
                        });
                }

                /// <summary>
                /// Pays chips from the pot to the profile image over 0.5 seconds. An amount of zero
                /// or less returns at once with no animation and no balance refresh. The local
                /// balance updates only when the chips arrive, in the OnComplete callback.
                /// </summary>
                public void PlayerPotAmountMovement(double amount)
                {
                        if (amount <= 0)
                        {
                                return;
                        }

                        betAmount.gameObject.SetActive(true);
                        _betAmtTxt.text = SingletonMonoBehaviour<CommonFunctions>.Instance.GetAmountAbreviation(amount);
                        // The stack is placed on the pot first because the bet animation leaves it
                        // at the seat position.
                        betAmount.transform.position = potAmount.position;
                        SingletonMonoBehaviour<AudioManager>.Instance.PlayAudio(Audio.CHPIMOVEMENT);
                        betAmount.DOMove(betAmountPos, 0.5f).OnComplete(() =>
                        {
                                betAmount.gameObject.SetActive(false);
                                if (isMine)
                                {
                                        _playerAmuontTxt.text = SingletonMonoBehaviour<CommonFunctions>.Instance.GetAmountAbreviation(GameManager.instance.GetPlayerState(playerID).playerData.money);
                                }
                        });
                }

               /// <summary>
               /// Animates a player taking the open-deck top card. It runs only when GameManager
               /// exists and CheckForAniminateCards allows it. A new card behaviour is created on
               /// the open-deck slot at deck size, then sent either into the local hand or to the
               /// opponent's profile.
               /// </summary>
               public void GetCardFromOpenDeck(int mySuit, int rank, CardData nextCard)
                {
                        if (GameManager.instance != null)
                        {
                                if (!GameManager.instance.CheckForAniminateCards())
                                { return; }
                        }
                        else
                        { return; }

                        var _cardData = GameManager.instance.GetCardDataFor(mySuit, rank);
                        var _card = SingletonMonoBehaviour<HandCardManager>.Instance.GetCardBehaviour(_cardData, false, false);
                        // 164 by 232 is the deck-slot card size used throughout this class; 200 by
                        // 288 is the hand size and 80 by 112 the profile size.
                        _card.GetComponent<RectTransform>().sizeDelta = new Vector2(164, 232);
                        _card.transform.position = SingletonMonoBehaviour<HandCardManager>.Instance.GetOpenDeckSlot().gameObject
                                .transform.position;

                        // The current top card is the one being taken, so it is disabled if the
                        // slot holds any card.
                        if (SingletonMonoBehaviour<HandCardManager>.Instance.GetOpenDeckSlot().transform.childCount > 0)
                        {
                              SingletonMonoBehaviour<HandCardManager>.Instance.GetOpenDeckSlot().GetTopCard().DisableThisCard();
                        }

                        // nextCard is what should now lie on the open deck. A None suit or a rank
                        // of 0 means the pile is empty, so every card in the slot is disabled.
                        // Otherwise the top card is repainted only when its rank or suit differs
                        // from nextCard.
                        if (nextCard.suitCard == CardSuit.None || nextCard.rankCard == 0)
                        {
                                SingletonMonoBehaviour<HandCardManager>.Instance.GetOpenDeckSlot().GetCardsInThisGroup().ToList().ForEach(x => x.DisableThisCard());
                        }
                        else
                        {
                                if (SingletonMonoBehaviour<HandCardManager>.Instance.GetOpenDeckSlot().GetTopCard() != null && nextCard.suitCard != CardSuit.None)
                                {
                                        var _card2 = SingletonMonoBehaviour<HandCardManager>.Instance.GetOpenDeckSlot().GetTopCard();
                                        if (_card2.GetCardData().rankCard != nextCard.rankCard || _card2.GetCardData().suitCard != nextCard.suitCard)
                                        {
                                                _card2.SetCardModel(nextCard);
                                        }
                                }
                        }

                        if (isMine)
                        {
                                // lastTakenCard is set before the move starts, while the card
                                // joins a hand group only when the tween completes.
                                SingletonMonoBehaviour<HandCardManager>.Instance.lastTakenCard = _card.gameObject;
                                Vector3 nextPosForGrp = SingletonMonoBehaviour<HandCardManager>.Instance.GetNextPosForGrp(SingletonMonoBehaviour<HandCardManager>.Instance.GetLastGroup());
                                SingletonMonoBehaviour<AudioManager>.Instance.PlayAudio(Audio.DEALINGCARD);
                                DG.Tweening.Sequence seq = DOTween.Sequence();
                                // Flies to the next free position in the last hand group over 0.25
                                // seconds, snapping to whole pixels, and grows to hand size at the
                                // same time through Join.
                                seq.Append(_card.transform.DOMove(nextPosForGrp, 0.25f, true)
                                        .SetEase(Ease.OutCubic)
                                        .OnComplete(() =>
                                        {
                                                if (isMine)
                                                {
                                                         SingletonMonoBehaviour<HandCardManager>.Instance.AddCardDataToNewOrLastGrp(_card);
                                                }
                                        }));
                                seq.Join(_card.GetComponent<RectTransform>().DOSizeDelta(new Vector2(200,288), 0.2f));
                        }
                        else
                        {
                                // Other seats' taken cards shrink toward the profile and are
                                // disabled on arrival.
                                SingletonMonoBehaviour<AudioManager>.Instance.PlayAudio(Audio.DEALINGCARD);
                                DG.Tweening.Sequence seq=DOTween.Sequence();
                                seq.Append(_card.transform.DOMove(profileCardPos, 0.25f, true)
                                        .SetEase(Ease.OutCubic)
                                        .OnComplete(() =>
                                        {
                                                _card.DisableThisCard();
                                        }));
                                seq.Join(_card.GetComponent<RectTransform>().DOSizeDelta(new Vector2(80, 112), 0.2f));
                        }
                }

                /// <summary>
                /// Local-seat deal animation. It blocks hand input and hides the deal group. For
                /// each of the first cardCount cards it adds a blank card to the group and flies a
                /// pooled card from the center deck to its dummy slot over 1.5 seconds. On arrival
                /// the dummy is shown and the pooled card is returned. playerCards and the dummy
                /// array must hold at least cardCount entries.
                /// </summary>
                public IEnumerator ShowCardDealAnimation(CardData[] playerCards)
                {
                        if (isMine)
                        {
                                var _handCard = SingletonMonoBehaviour<HandCardManager>.Instance;

                                var canvasGroupsArray = _handCard.GetDummyCardsForDealAnimation();

                                // Block The User Input for Card Turn         
                                _handCard.ToggleHandCardDisable(false, false);
                                yield return new WaitForSeconds(0.2f);

                                float timeToMove = 1.5f;
                                Vector3 refPos = profileCardPos;

                                var grpForDeal = _handCard.GetGroupForDealing();
                                var canvasGrp = grpForDeal.GetComponentInParent<CanvasGroup>();
                                // The deal group stays hidden while the real card behaviours are
                                // added, and is shown again after the flights.
                                canvasGrp.alpha = 0;

                                yield return new WaitForSeconds(0.2f);

                                for (int i = 0; i < SingletonMonoBehaviour<GameController>.Instance.cardCount; i++)
                                {
                                        var card = playerCards[i];

                                        var _dummyCardAtPos = canvasGroupsArray[i];
                                        refPos = _dummyCardAtPos.transform.position;

                                        GameObject newpoolcards = SingletonMonoBehaviour<PoolManager>.Instance.GetNewFromPool("CardDesign",SingletonMonoBehaviour<HandCardManager>.Instance.cardAnimParentGo);
                                        newpoolcards.transform.localPosition = _handCard.centerDeckSlotGo.transform.localPosition;    
                                        newpoolcards.GetComponent<RectTransform>().sizeDelta = new Vector2(164, 232);

                                        grpForDeal.AddCardToThisGroup(_handCard.GetCardBehaviour(new CardData(), false, false));
                                        SingletonMonoBehaviour<AudioManager>.Instance.PlayAudio(Audio.DEALINGCARD);
                                        Sequence seq=DOTween.Sequence();
                                        seq.Append(newpoolcards.transform.DOMove(refPos, timeToMove, true)
                                                .SetEase(Ease.OutCubic)
                                                .OnComplete(() =>
                                                {
                                                        _dummyCardAtPos.alpha = 1;
                                                        newpoolcards.GetComponent<PoolObjects>().DisablePoolObject();
                                                }));

                                        seq.Join(newpoolcards.GetComponent<RectTransform>().DOSizeDelta(new Vector2(200,288), 1f));

                                        // Each card starts 0.1 seconds after the previous one.
                                        // With a cardCount of 13, the last one leaves 1.2 seconds
                                        // after the first.
                                        yield return new WaitForSeconds(0.1f);
                                }

                                yield return new WaitForSeconds(1f);

                                RummyCardBehaviour[] rummyCardsList = grpForDeal.GetCardsInThisGroup();
                                canvasGrp.alpha = 1;
                                _handCard.ToggleCardsForDealAnimation(false);

                                yield return new WaitForSeconds(0.05f);

                                // Reveals the first playerCards.Length - 1 cards one at a time
                                // every 0.08 seconds. Each reveal hides the dummy and gives the
                                // matching real card its face.
                                for (int i = 0; i < playerCards.Length-1; i++)
                                {
                                        CardData card = playerCards[i];
                                        canvasGroupsArray[i].alpha = 0;
                                        SingletonMonoBehaviour<AudioManager>.Instance.PlayAudio(Audio.NORMALCLICK);
                                        rummyCardsList[i].SetCardModel(card, true);
                                        yield return new WaitForSeconds(0.08f);
                                }
                                yield return new WaitForSeconds(0.5f);
                        }
                }

                /// <summary>
                /// Deal animation variant. Entries with rank 0 are skipped, flights take 1 second,
                /// dummies stay hidden on arrival, and the pooled cards are collected in
                /// animatedCardsGO and returned together after a 3-second wait instead of one by
                /// one. playerCards must have at least cardCount + 1 entries because of the
                /// extra-slot check before the flights start.
                /// </summary>
                public IEnumerator ShowCardDealAnimation1(CardData[] playerCards)
                {
                        if (isMine)
                        {
                                var _handCard = SingletonMonoBehaviour<HandCardManager>.Instance;

                                var canvasGroupsArray = _handCard.GetDummyCardsForDealAnimation();
                                // The dummy slot just past cardCount is shown only when the
                                // matching card has a nonzero rank.
                                canvasGroupsArray[SingletonMonoBehaviour<GameController>.Instance.cardCount].gameObject.SetActive(playerCards[SingletonMonoBehaviour<GameController>.Instance.cardCount].rankCard != 0);

                                // Block The User Input for Card Turn         
                                _handCard.ToggleHandCardDisable(false, false);
                                yield return new WaitForSeconds(0.2f);

                                float timeToMove = 1f;
                                Vector3 refPos = profileCardPos;

                                var grpForDeal = _handCard.GetGroupForDealing();
                                var canvasGrp = grpForDeal.GetComponentInParent<CanvasGroup>();
                                canvasGrp.alpha = 0;
                                _handCard.ToggleCardsForDealAnimation(true);

                                yield return new WaitForSeconds(0.2f);

                                for (int i = 0; i < playerCards.Length; i++)
                                {
                                        CardData card = playerCards[i];

                                        if (card.rankCard != 0)
                                        {
                                                var _dummyCardAtPos = canvasGroupsArray[i];
                                                refPos = _dummyCardAtPos.transform.position;
                                                GameObject newpoolcards = SingletonMonoBehaviour<PoolManager>.Instance.GetNewFromPool("CardDesign",SingletonMonoBehaviour<HandCardManager>.Instance.cardAnimParentGo);
                                                newpoolcards.SetActive(true);
                                                newpoolcards.name = "deal_" + i;
                                                newpoolcards.GetComponent<CardDesign>().SetCardModel(new CardData());
                                                newpoolcards.transform.SetParent(SingletonMonoBehaviour<HandCardManager>.Instance.centerDeckSlotGo.transform);
                                                // After these two parent changes the card sits under
                                                // cardAnimParentGo, and the next line places it at
                                                // the center deck slot's world position.
                                                newpoolcards.transform.SetParent(SingletonMonoBehaviour<HandCardManager>.Instance.cardAnimParentGo.transform);
                                                newpoolcards.transform.position = _handCard.centerDeckSlotGo.transform.position;
                                                newpoolcards.GetComponent<RectTransform>().sizeDelta = new Vector2(164, 232); 

                                                // Tracked so that ClearUI can return it if the seat
                                                // is cleared before the deal finishes.
                                                animatedCardsGO.Add(newpoolcards.GetComponent<PoolObjects>());
                                                grpForDeal.AddCardToThisGroup(_handCard.GetCardBehaviour(new CardData(), false, false));
                                                SingletonMonoBehaviour<AudioManager>.Instance.PlayAudio(Audio.DEALINGCARD);

                                                Sequence seq=DOTween.Sequence();
                                                seq.Append(newpoolcards.transform.DOMove(refPos, timeToMove, true)
                                                        .SetEase(Ease.OutCubic)
                                                        .OnComplete(() =>
                                                        {
                                                                _dummyCardAtPos.alpha = 0;
                                                        }));

                                                seq.Join(newpoolcards.GetComponent<RectTransform>().DOSizeDelta(new Vector2(200,288), 0.8f));

                                                yield return new WaitForSeconds(0.1f);
                                        }
                                }

                                yield return new WaitForSeconds(3f);

                                RummyCardBehaviour[] rummyCardsList = grpForDeal.GetCardsInThisGroup();
                                canvasGrp.alpha = 1;

                                foreach (PoolObjects go in animatedCardsGO)
                                {
                                        go.DisablePoolObject();
                                }

                                _handCard.ToggleCardsForDealAnimation(false);

                                yield return new WaitForSeconds(0.05f);
                                // Reveals faces only for nonzero-rank cards, indexing the group's
                                // cards by each card's position in playerCards.
                                for (int i = 0; i < playerCards.Length; i++)
                                {
                                        CardData card = playerCards[i];

                                        if (card.rankCard != 0)
                                        {

                                                canvasGroupsArray[i].alpha = 0;
                                                SingletonMonoBehaviour<AudioManager>.Instance.PlayAudio(Audio.NORMALCLICK);
                                                rummyCardsList[i].SetCardModel(card, true);
                                                yield return new WaitForSeconds(0.08f);
                                        }
                                }

                                yield return new WaitForSeconds(0.5f);
                        }

                        // Runs on every seat, local or not, leaving the list empty for the next
                        // deal.
                        animatedCardsGO.Clear();
                }

                /// <summary>
                /// Animates a draw from the closed pile and trims the pile's visible cards to count
                /// - 1. It runs only when GameManager allows card animations. The local seat with
                /// control true gets the card in hand; any other case shows a small card flying to
                /// the profile.
                /// </summary>
                public void GetCardFromCloseDeck(int mySuit, int rank, float timeToMove, int count, bool control = true)
                {
                        if (GameManager.instance != null)
                        {
                                if (!GameManager.instance.CheckForAniminateCards())
                                { return; }
                        }
                        else
                        { return; }

                        var _cardData = GameManager.instance.GetCardDataFor(mySuit, rank);
                        var _handCard = SingletonMonoBehaviour<HandCardManager>.Instance;

                        Vector3 refPos = profileCardPos;

                        int temp = count - 1;

                        // Slot 0 is the visible top of the pile. If it is missing, a face-down
                        // pooled card is created so the pile never looks empty while cards remain.
                        // An empty list is left as it is.
                        if (GameHUD.instance.closedCardListCardGo.Count > 0 && GameHUD.instance.closedCardListCardGo[0] != null)
                        {
                                GameHUD.instance.closedCardListCardGo[0].gameObject.SetActive(true);
                        }
                        else if (GameHUD.instance.closedCardListCardGo.Count > 0)
                        {
                                GameObject tempCardss = SingletonMonoBehaviour<PoolManager>.Instance.GetNewFromPool("CardDesign",SingletonMonoBehaviour<HandCardManager>.Instance.cardAnimParentGo);
                                tempCardss.transform.SetParent(SingletonMonoBehaviour<HandCardManager>.Instance.centerDeckSlotGo.transform);
                                tempCardss.transform.localPosition = SingletonMonoBehaviour<HandCardManager>.Instance.centerDeckSlotGo.transform.localPosition;
                                CardDesign tempCCards = tempCardss.GetComponent<CardDesign>();
                                tempCCards.SetCardModel(new CardData());
                                GameHUD.instance.closedCardListCardGo[0] = tempCCards;
                        }

                        // RemoveAt(temp) is repeated until the list length equals temp. Example:
                        // with count 5 and 8 visible cards, temp is 4, so the cards at indices 4
                        // to 7 are disabled and removed, leaving 4. If count - 1 is not below the
                        // list length, nothing is removed.
                        if (GameHUD.instance.closedCardListCardGo.Count > 0 && temp < GameHUD.instance.closedCardListCardGo.Count)
                        {
                                while (temp < GameHUD.instance.closedCardListCardGo.Count)
                                {
                                        GameHUD.instance.closedCardListCardGo[temp].DisableThisCard();
                                        GameHUD.instance.closedCardListCardGo.RemoveAt(temp);
                                }
                        }

                        // The & evaluates both operands; the result matches &&. With control
                        // false, even the local seat takes the opponent-style animation.
                        if (isMine & control)

                        {
                                // Takes from the "Cards" pool instead of "CardDesign". It starts
                                // face down at the center deck and flies to the next hand position
                                // over timeToMove.
                                GameObject newpoolcards = SingletonMonoBehaviour<PoolManager>.Instance.GetNewFromPool("Cards",SingletonMonoBehaviour<HandCardManager>.Instance.cardAnimParentGo);
                                newpoolcards.transform.position = _handCard.centerDeckSlotGo.transform.position;
                                newpoolcards.GetComponent<CardDesign>().SetCardModel(new CardData());
                                newpoolcards.GetComponent<RectTransform>().sizeDelta = new Vector2(164, 232);
                                refPos = _handCard.GetNextPosForGrp(_handCard.GetLastGroup());
                                SingletonMonoBehaviour<AudioManager>.Instance.PlayAudio(Audio.DEALINGCARD);

                                Sequence seq=DOTween.Sequence();
                                seq.Append(newpoolcards.transform.DOMove(refPos, timeToMove, true)
                                        .SetEase(Ease.OutCubic)
                                        .OnComplete(() =>
                                                {
                                                        newpoolcards.GetComponent<PoolObjects>().DisablePoolObject();

                                                        var card = _handCard.GetCardBehaviour(_cardData, true, true);

                                                        _handCard.AddCardDataToNewOrLastGrp(card);
                                                        SingletonMonoBehaviour<HandCardManager>.Instance.lastTakenCard = card.gameObject;
                                                }));      

                                seq.Join(newpoolcards.GetComponent<RectTransform>().DOSizeDelta(new Vector2(200,288), 0.2f));
                        }
                        else
                        {
                                // The opponent's draw starts at the closed deck slot and ends at
                                // the profile, where it is disabled.
                                GameObject newpoolcards = SingletonMonoBehaviour<PoolManager>.Instance.GetNewFromPool("CardDesign",SingletonMonoBehaviour<HandCardManager>.Instance.cardAnimParentGo);
                                CardDesign card = newpoolcards.GetComponent<CardDesign>();
                                card.SetCardModel(new CardData());
                                newpoolcards.transform.position = _handCard.GetClosedDeckSlot().gameObject.transform.position;
                                newpoolcards.GetComponent<RectTransform>().sizeDelta = new Vector2(164, 164);
                             
                                SingletonMonoBehaviour<AudioManager>.Instance.PlayAudio(Audio.DEALINGCARD);
                                Sequence seq= DOTween.Sequence();
                                seq.Append(newpoolcards.transform.DOMove(profileCardPos, timeToMove, true)
                                        .OnComplete(() =>
                                        {
                                        card.DisableThisCard();

                                        }));

                                 seq.Join(newpoolcards.GetComponent<RectTransform>().DOSizeDelta(new Vector2(80,112), 0.2f));
                        }
                }

                /// <summary>
                /// Deals one toss card from the center deck to this seat's profile over 0.25
                /// seconds. It starts face down and shows mySuit and rank on arrival. It is stored
                /// in _tempDealCard so HideTossCard can remove it. This method runs without the
                /// CheckForAniminateCards guard.
                /// </summary>
                public void PutTossCard(CardSuit mySuit, int rank, bool isWinner)
                {
                        GameObject newpoolcards = SingletonMonoBehaviour<PoolManager>.Instance.GetNewFromPool("CardDesign",SingletonMonoBehaviour<HandCardManager>.Instance.cardAnimParentGo);
                        CardDesign _cardDesign = newpoolcards.GetComponent<CardDesign>();
                        _cardDesign.SetCardModel(new CardData());

                        _tempDealCard = newpoolcards;
                        newpoolcards.transform.position = SingletonMonoBehaviour<HandCardManager>.Instance.centerDeckSlotGo.transform.position;

                        newpoolcards.GetComponent<RectTransform>().sizeDelta = new Vector2(164, 232);

                        if (isMine)
                        {
                                SingletonMonoBehaviour<AudioManager>.Instance.PlayAudio(Audio.DEALINGCARD);

                                Sequence seq = DOTween.Sequence();
                                seq.Append(newpoolcards.transform.DOMove(profileCardPos, 0.25f, true).SetEase(Ease.OutCubic).OnComplete(() =>
                                        {
                                                _cardDesign.SetCardModel(new CardData((int)mySuit, rank), true);

                                                // The winner's card pulses from scale 1 to 1.3 and
                                                // back in 0.5 seconds each way. SetLoops(2) plays
                                                // that pulse twice, about 2 seconds in total.
                                                if (isWinner)
                                                {
                                                        DOTween.Sequence()
                                                                .Append(newpoolcards.transform.DOScale(new Vector3(1.3f, 1.3f, 1f), 0.5f))
                                                                .Append(newpoolcards.transform.DOScale(new Vector3(1, 1, 1f), 0.5f)).SetLoops(2);

                                                }
                                        }));
                                seq.Join(newpoolcards.GetComponent<RectTransform>().DOSizeDelta(new Vector2(200, 288), 0.2f));
                        }
                        else
                        {
                                // Other seats keep the deck size and move without easing or pixel
                                // snapping, but reveal and pulse the same way.
                                Tween _tempTw = newpoolcards.transform.DOMove(profileCardPos, 0.25f).OnComplete(() =>
                                {
                                        _cardDesign.SetCardModel(new CardData((int)mySuit, rank), true);

                                        if (isWinner)
                                        {
                                                DOTween.Sequence()
                                                        .Append(newpoolcards.transform.DOScale(new Vector3(1.3f, 1.3f, 1f), 0.5f))
                                                        .Append(newpoolcards.transform.DOScale(new Vector3(1, 1, 1f), 0.5f)).SetLoops(2);

                                        }
                                });
                        }
                }

                /// <summary>
                /// Animates a discard onto the open deck, or onto the finish slot when slotType is
                /// 1; any other value goes to the open deck. It runs only when GameManager allows
                /// card animations. The card is added to the target slot's group when its move
                /// completes.
                /// </summary>
                public void PutCardToOpenDeck(int mySuit, int rank, int slotType, bool control = true)
                {
                    if (GameManager.instance != null)
                    {
                            if (!GameManager.instance.CheckForAniminateCards())
                            { return; }
                    }
                    else
                    { return; }
                    
                    var _cardData = GameManager.instance.GetCardDataFor(mySuit, rank);

                    var _handCard = SingletonMonoBehaviour<HandCardManager>.Instance;

                    GameObject newpoolcards = SingletonMonoBehaviour<PoolManager>.Instance.GetNewFromPool("CardDesign",SingletonMonoBehaviour<HandCardManager>.Instance.cardAnimParentGo);
                    CardDesign cardDesign=newpoolcards.GetComponent<CardDesign>();
                    cardDesign.SetCardModel(_cardData);

                    var refPos = SingletonMonoBehaviour<HandCardManager>.Instance.GetOpenDeckSlot().transform.position;
                    
                    if (slotType == 1)
                    {
                            refPos = SingletonMonoBehaviour<HandCardManager>.Instance.GetFinishDeckSlot().transform.position;
                    }

                    // The local discard starts at discardCardPos at hand size and moves over 0.25
                    // seconds. It shrinks to deck size and spins to 358 degrees about z with
                    // FastBeyond360, ending just short of a full turn.
                    if (isMine & control)
                    {
                            cardDesign.GetComponent<RectTransform>().sizeDelta = new Vector2(200,288);

                            newpoolcards.transform.position = SingletonMonoBehaviour<HandCardManager>.Instance.discardCardPos;
                            SingletonMonoBehaviour<AudioManager>.Instance.PlayAudio(Audio.THROWCARD);
                            Sequence seq=DOTween.Sequence();
                            seq.Append(cardDesign.transform.DOMove(refPos, 0.25f, true)
                                    .SetEase(Ease.OutCubic)
                                    .OnComplete(() =>
                                    {
                                            if (slotType == 1)
                                            {
                                                    SingletonMonoBehaviour<HandCardManager>.Instance.GetFinishDeckSlot().AddCardToThisGroup(cardDesign);
                                            }
                                            else
                                            {
                                                 SingletonMonoBehaviour<HandCardManager>.Instance.GetOpenDeckSlot().AddCardToThisGroup(cardDesign, true);
                                            }
                                    }));
                                seq.Join(cardDesign.GetComponent<RectTransform>().DOSizeDelta(new Vector2(164,232), 0.2f));
                                seq.Join(cardDesign.transform.DORotate(new Vector3(0, 0, 358), 0.2f,RotateMode.FastBeyond360));
                    }
                    else
                    {
                            // Opponent discards start small at the profile and grow to deck size
                            // over a faster 0.15-second move.
                            cardDesign.GetComponent<RectTransform>().sizeDelta = new Vector2(80, 112);
                            newpoolcards.transform.position = profileCardPos;
                            SingletonMonoBehaviour<AudioManager>.Instance.PlayAudio(Audio.THROWCARD);
                            Sequence seq=DOTween.Sequence();
                            seq.Append(cardDesign.transform.DOMove(refPos, 0.15f, true)
                                    .OnComplete(() =>
                                    {
                                            if (slotType == 1)
                                            {
                                                    SingletonMonoBehaviour<HandCardManager>.Instance.GetFinishDeckSlot().AddCardToThisGroup(cardDesign);

                                            }
                                            else
                                            {
                                                    SingletonMonoBehaviour<HandCardManager>.Instance.GetOpenDeckSlot().AddCardToThisGroup(cardDesign, true);
                                            }

                                    }));

                            seq.Join(cardDesign.GetComponent<RectTransform>().DOSizeDelta(new Vector2(164,232), 0.2f));
                    }
                }

                /// <summary>
                /// Shows the chat text in the seat's bubble and adds it to the chat log as
                /// "name:message" with the name truncated to 5. The local seat posts to the sender
                /// log and others to the receiver log. myPlayerState must be set, since the name
                /// comes from it.
                /// </summary>
                public void ShowMessage(string message)
                {
                        _chatContainer.SetActive(true);
                        _chat.text = message.ToString();
                        if (isMine)
                        {
                                GameManager.instance.ChatSenderScroll($"{SingletonMonoBehaviour<CommonFunctions>.Instance.GetTruncatedPlayerName(myPlayerState.playerData.playerName, 5)}:{message}");
                        }
                        else
                        {
                                GameManager.instance.ChatReceiverScroll(
                                        $"{SingletonMonoBehaviour<CommonFunctions>.Instance.GetTruncatedPlayerName(myPlayerState.playerData.playerName, 5)}:{message}");
                        }
                        // Started by name, so ClearUI's StopAllCoroutines cancels the hide along
                        // with the other coroutines.
                        StartCoroutine(nameof(ChatContainerDisable));

                }
                /// <summary>
                /// Hides the bubble 2 seconds after the message that started it.
                /// </summary>
                IEnumerator ChatContainerDisable()
                {
                        yield return new WaitForSeconds(2f);
                        _chatContainer.SetActive(false);
                }

                /// <summary>
                /// Hides the bubble at once. A pending ChatContainerDisable still runs later and
                /// hides it again with no further effect.
                /// </summary>
                public void clearChatPopup()
                {
                        _chatContainer.SetActive(false);
                }
        }
}
