/*
 * Drives the main menu page and keeps its profile labels in step with the current player data.
 * ShowMe registers the page with UIController, starts two PlayFab fetches and refreshes the labels
 * from data already held. The fetched GamesWon and GamesPlayed values are cleaned by
 * GameController and stored on the current player. While the object is enabled, UpdatePlayerData
 * is subscribed to GameController.onPlayerDataChanged, so later data changes redraw the labels.
 * Exit and logout go through GameController's confirm window, and CurrentMode switches the cash
 * and practice counters from the two toggles.
 */
using System.Collections;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using TorriVik.JalmeLin;
using PlayFab;
using DG.Tweening;

namespace TorriVik.JalmeLin
{
    public class MainMenuHandler : UIHandler
    {
        public Transform GameOption;
        public TextMeshProUGUI GameOptionText;
        public TextMeshProUGUI ProfileAmount, ProfileName, PraticeAmount;
        public Image ProfilePicture;
        public Vector2 gameOptionStart, gameOptionEnd;
        public Button SpinButton;
        public UIHandler Settings;
        public GameObject GameMode;
        public Button CashButtonTop;
        public PointRummySelectionHandler Point;
        /// <summary>
        /// Set in Awake, so it points at the last MainMenuHandler that woke.
        /// </summary>
        public static MainMenuHandler Instance;

        [Header("Rummy Blue Variables & R_Pirate")]
        public AmountToggleData CashCounter;
        public AmountToggleData ChipCounter;
        public Toggle CashToggle, PracticeToggle;
        /// <summary>
        /// Tracks the mode already shown, so CurrentMode only reacts to a real change and does not
        /// replay the fades.
        /// </summary>
        public bool IsPracticeMode = false;
        public RBBottomTabManager RBTabManager;

        [Header("Rummy Knight Variables")]
        public UIHandler poolRummySelectionHandler;
        public UIHandler pointRummySelectionHandler;
        public UIHandler dealRummySelectionHandler;
        public UIHandler practiceRummySelectionHandler;

        [Header("Rummy Color Variables")]
        public RectTransform TopHolder;
        public RectTransform BottomHolder;

        #region PUBLIC METHODS
        /// <summary>
        /// Switches only when the toggle, the requested mode and the current flag all agree. For
        /// example, cashMode true with CashToggle on while IsPracticeMode is true fades cash in,
        /// fades chips out and enables the top cash button. Any other combination, such as asking
        /// for cash while already in cash mode, does nothing.
        /// </summary>
        public void CurrentMode(bool cashMode)
        {
            if (CashToggle.isOn && cashMode == true && IsPracticeMode == true)
            {
                CashCounter.DataFadeIn();
                ChipCounter.DataFadeOut();
                IsPracticeMode = false;
                CashButtonTop.interactable = true;
            }

            else if (PracticeToggle.isOn && cashMode == false && IsPracticeMode == false)
            {
                CashCounter.DataFadeOut();
                ChipCounter.DataFadeIn();
                IsPracticeMode = true;
                CashButtonTop.interactable = false;
            }
        }

        /// <summary>
        /// The page leaves the open-pages list before it is deactivated, and then the club rummy
        /// toggles are reset.
        /// </summary>
        public override void HideMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
            gameObject.SetActive(false);
            GameTypeSelectionClubRummy.Instance.ResetToggleHideMe();
        }
        /// <summary>
        /// Back on the main menu asks to quit the game instead of closing the page.
        /// </summary>
        public override void OnBack()
        {
            ExitGame();
        }
        public void ExitGame()
        {
            LoggerUtils.Log("exit game called", LogLevel.Verbose);
            // Confirming calls QuitGame. The cancel delegate only hides the confirm window.
            SingletonMonoBehaviour<GameController>.Instance.confirmWindow.ShowMessageWithAction("Are you sure you want to exit?", SingletonMonoBehaviour<GameController>.Instance.QuitGame, delegate
            {
                SingletonMonoBehaviour<GameController>.Instance.confirmWindow.gameObject.SetActive(false);
            }, "EXIT GAME");
        }
        public void LogoutGame()
        {
            // The cancel delegate is empty, so anything done on cancel is left to the confirm
            // window itself.
            SingletonMonoBehaviour<GameController>.Instance.confirmWindow.ShowMessageWithAction("Are you sure you want to Logout?", delegate
            {
                SingletonMonoBehaviour<GameController>.Instance.LogOut();
            }, delegate
            {
            }, "Logout");
        }
        public void WebGLUpdateSoon()
        {
            SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("This feature avaliable in android version.", "ALERT");
        }
        /// <summary>
        /// Both PlayFab fetches are asynchronous, and their error callbacks do nothing. RefreshData
        /// below runs at once with the data already held and does not wait for them.
        /// </summary>
        public override void ShowMe()
        {
            SingletonMonoBehaviour<GameController>.Instance.isInGame = false;
            // Sends an empty key list, and its result callback ignores the response.
            PlayFabManager.Instance.FetchPlayerReadOnlyData(new List<string>(), delegate
            {
            });
            PlayFabManager.Instance.FetchPlayerData(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetPlayfabID(), new List<string>
        {
            "GamesWon",
            "GamesPlayed"
        }, delegate (GetUserDataResult result)
        {
            SimpleJSON.JSONNode cleanResult = SingletonMonoBehaviour<GameController>.Instance.CleanPlayFabFromJson(result.ToJson());
            SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.SetPlayerDetailsData(cleanResult.ToString(), delegate
            {
            });
        }, delegate
        {
        });
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            gameObject.SetActive(true);
            RefreshData();
            GameTypeSelectionClubRummy.Instance.ResetToggleShowMe();
            // Scrolls the game-type list back to its left end each time the menu opens.
            GameTypeSelectionClubRummy.Instance.scrollMainMenu.horizontalNormalizedPosition = 0;
        }
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// Turns the spin button back on 1.5 seconds after OnEnable disabled it.
        /// </summary>
        IEnumerator Spinbutton()
        {
            yield return new WaitForSeconds(1.5f);
            SpinButton.interactable = true;
        }
        #endregion
        #region UNITY CALLBACKS
        private void Awake()
        {
            // PreviousGameCheck starts its coroutine on this component, so the check stops if the
            // menu object is deactivated.
            Instance = this;
            PreviousGameCheck();
            LoggerUtils.Log("Main menu show", LogLevel.Verbose);
        }

        private void OnEnable()
        {
            // Written every time the menu is enabled.
            PlayerPrefs.SetInt("NewBuild", 1);
            SingletonMonoBehaviour<UIController>.Instance.reconnectionPanel.HideMe();

            // StartCoroutine needs an active component, so the coroutine is started only when the
            // button exists and the menu is active and enabled.
            if (SpinButton != null && isActiveAndEnabled)
            {
                SpinButton.interactable = false;
                StartCoroutine(Spinbutton());
            }
            // Subscribes, then refreshes at once. The matching unsubscribe in OnDisable keeps
            // repeated enable cycles from stacking handlers.
            SingletonMonoBehaviour<GameController>.Instance.onPlayerDataChanged += UpdatePlayerData;
            UpdatePlayerData();
        }

        public void ShowPreviousGameAlert()
        {
        }

        private void OnDisable()
        {
            SingletonMonoBehaviour<GameController>.Instance.onPlayerDataChanged -= UpdatePlayerData;
        }
        public void PreviousGameCheck()
        {
            StartCoroutine(SingletonMonoBehaviour<UIController>.Instance.CheckPreviousGame());
        }
        /// <summary>
        /// Shows the loading overlay. RefreshData hides it again unless a connection or
        /// reconnection is in progress.
        /// </summary>
        public void UpdatePlayerData()
        {
            SingletonMonoBehaviour<UIController>.Instance.ShowLoading();
            RefreshData();
        }
        #endregion
        /// <summary>
        /// ProfilePicture and PraticeAmount may be left unassigned, but ProfileAmount and
        /// ProfileName are used without checks. Gold is shown in ProfileAmount and silver in
        /// PraticeAmount, both abbreviated.
        /// </summary>
        public void RefreshData()
        {
            if (ProfilePicture != null)
            {
                ProfilePicture.sprite = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAvatarSprite();
            }

            ProfileAmount.text = SingletonMonoBehaviour<CommonFunctions>.Instance.GetAmountAbreviation(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetGoldVal(), true);
            ProfileName.text = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetNickName();

            if (PraticeAmount != null)
            {
                PraticeAmount.text = SingletonMonoBehaviour<CommonFunctions>.Instance.GetAmountAbreviation(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetSilverVal(), true);
            }
            // Leaves the loading overlay up while GameController is connecting or reconnecting.
            if (!SingletonMonoBehaviour<GameController>.Instance.ConnectingToServer && !SingletonMonoBehaviour<GameController>.Instance.isAttemptingToReconnect)
            {
                SingletonMonoBehaviour<UIController>.Instance.HideLoading();
            }
        }
        /// <summary>
        /// The panel is activated first so that its 0.5 s slide from gameOptionStart to
        /// gameOptionEnd is visible.
        /// </summary>
        public void ShowGameSelectPannel()
        {
            GameOption.gameObject.SetActive(true);
            SingletonMonoBehaviour<CommonFunctions>.Instance.Transform_Object(gameOptionStart, gameOptionEnd, GameOption, 0.5f);

        }
        public void HideGameSelectPannel()
        {
            SingletonMonoBehaviour<CommonFunctions>.Instance.Transform_Object(gameOptionEnd, gameOptionStart, GameOption, 0.5f);
            // Deactivation waits 0.5 s to match the slide back. Invoke looks the method up by
            // name, so renaming CoseGameSelectPannel breaks this call.
            Invoke("CoseGameSelectPannel", 0.5f);
        }
        public void CoseGameSelectPannel()
        {
            GameOption.gameObject.SetActive(false);
        }
        public void OpenWallet()
        {
        }
        public void Showdepositpage()
        {
            SingletonMonoBehaviour<UIController>.Instance.DepositPanel.ShowMe();
        }

    }


}
