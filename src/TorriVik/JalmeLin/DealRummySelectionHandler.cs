/*
 * Lets the player pick a Deal Rummy stake and a 2- or 6-player table, then checks the balance and
 * starts joining a game. Stakes come from ValueDealPool. The slider and the add and reduce buttons
 * use 1-based slider values mapped to index value-1, while the play check reads its index from
 * scrollSnapping.ValueIndex. CheckClub decides whether gold or silver is checked and which amount
 * type the game gets. Before UIController.JoinRummy is called, the game settings are written to
 * GameController, and then either this page or the practice page is hidden, depending on isCash.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;
using UnityEngine.Events;
using TMPro;

namespace TorriVik.JalmeLin
{
    public class DealRummySelectionHandler : UIHandler
    {
        
        
        public TextMeshProUGUI errorCodeText;
        [Header("Point Value Slider")] public Slider dealRummySlider;
        public TextMeshProUGUI pointValue;
        public Button addValueButton;
        public Button reduceValueButton;
        [Header("Deal Selection Toggle")] public Toggle twoDealSelectionToggle;
        public Toggle sixDealSelectionToggle;
        public Toggle CashSelectionToggle;
        public Toggle PraticesSelectionToggle;
        public PracticeHandler practicehandle;
        public UnityEvent onLoadingEnabled;
        public float[] ValueDealPool;
        /// <summary>
        /// When true, HideMe returns at once and the page stays open.
        /// </summary>
        public bool isStaticObject;
        public ScrollSnapping scrollSnapping;
        #region Rummy Blue Variables

        [Header("Rummy Blue Variables")]
        public Image TransparentBG;
        public RectTransform PanelBG;
        private Tween PanelTween;
        public float PanelOffYPos = -1700f;
        public AmountSelectionSlider AmountSelection;

        #endregion

        #region Rummy Knight Variabls

        [Header("Rummy Knight Variabls")]
        public RectTransform BG;
        public RectTransform dealImg;
        public RectTransform topHolder;
        public bool isKnight;
        private int currentPos;

        #endregion
        [Space]
        public TMP_Text Amount;
        public Image symbol;
        public Sprite[] val;
        public TMP_Text chipAmount;
        public bool isCash = true;
        public bool CheckClub = false;

        public override void HideMe()
        {
            if (isStaticObject)
                return;
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
            gameObject.SetActive(false);
            // Restores the cash and practice toggles to cash. This runs only when
            // CashSelectionToggle is assigned, and PraticesSelectionToggle is then used as well.
            if (CashSelectionToggle != null)
            {
                PraticesSelectionToggle.isOn = false;
                CashSelectionToggle.isOn = true;
            }
        }

        public override void OnBack()
        {
            HideMe();
        }

        public override void ShowMe()
        {
            // Activating an inactive object also fires OnEnable, so ResetPoint runs twice on open.
            gameObject.SetActive(true);
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            ResetPoint();
        }
        /// <summary>
        /// Any running panel tween is killed first so two tweens do not drive the position at once.
        /// The panel then starts at PanelOffYPos and slides to 0 over half a second while the
        /// backdrop fades from 0 to 0.5 alpha.
        /// </summary>
        private void ShowAnimation()
        {
            if (PanelTween != null)
            {
                PanelTween.Kill();
            }

            PanelBG.anchoredPosition = new Vector2(PanelBG.anchoredPosition.x, PanelOffYPos);
            PanelTween = PanelBG.DOAnchorPosY(0,0.5f)
                .OnComplete(() =>
                {
                    PanelTween = null;
                });
            TransparentBG.DOFade(0.5f, 0.5f).From(0);
        }

        /// <summary>
        /// The reverse of ShowAnimation. The object is deactivated only when the slide completes,
        /// so a tween killed early leaves it active.
        /// </summary>
        private void HideAnimation()
        {
            if (PanelTween != null)
            {
                PanelTween.Kill();
            }

            PanelTween = PanelBG.DOAnchorPosY( PanelOffYPos,0.5f)
                .OnComplete(() =>
                {
                    PanelTween = null;
                    gameObject.SetActive(false);
                });
            TransparentBG.DOFade(0f, 0.5f).From(0.5f);
        }

        /// <summary>
        /// Slider values are 1-based, so a value of 3 shows ValueDealPool[2]; the slider's maximum
        /// must not exceed the pool length. Both buttons are enabled, then add is disabled at
        /// maxValue and reduce at minValue.
        /// </summary>
        public void OnSliderValueChanged(float value)
        {
            var newValue = (int)(value - 1);
            if (reduceValueButton != null)
            {
                reduceValueButton.interactable = true;
            }

            if (addValueButton != null)
            {
                addValueButton.interactable = true;
            }

            if (dealRummySlider != null)
            {
                if (dealRummySlider.value >= dealRummySlider.maxValue && addValueButton != null)
                {
                    addValueButton.interactable = false;
                }

                if (dealRummySlider.value <= dealRummySlider.minValue && reduceValueButton != null)
                {
                    reduceValueButton.interactable = false;
                }
            }

            currentPos = newValue;
            pointValue.text = ValueDealPool[newValue].ToString();
        }

        public void OnEnable()
        {
            ResetPoint();
        }

        /// <summary>
        /// The slider clamps its value to maxValue. Reading it back after the increment means a
        /// press at the top shows the top stake again.
        /// </summary>
        public void AddPoint()
        {
            if (reduceValueButton != null)
            {
                reduceValueButton.interactable = true;
            }

            if (dealRummySlider != null)
            {
                dealRummySlider.value += 1;
            }

            int a = 0;
            if (dealRummySlider != null)
            {
                a = (int) dealRummySlider.value;
            }

            pointValue.text = ValueDealPool[a - 1].ToString();
            currentPos = a - 1;
            if (dealRummySlider != null && dealRummySlider.value >= dealRummySlider.maxValue && addValueButton != null)
            {
                addValueButton.interactable = false;
            }
        }

        /// <summary>
        /// The mirror of AddPoint. Because the slider clamps at minValue, the index stays at
        /// minValue-1, which is 0 when the minimum is 1.
        /// </summary>
        public void ReducePoint()
        {
            if (addValueButton != null)
            {
                addValueButton.interactable = true;
            }

            if (dealRummySlider != null)
            {
                dealRummySlider.value -= 1;
            }

            if (dealRummySlider != null && dealRummySlider.value <= dealRummySlider.minValue &&
                reduceValueButton != null)
            {
                reduceValueButton.interactable = false;
            }

            int a = 0;
            if (dealRummySlider != null)
            {
                a = (int) dealRummySlider.value;
            }

            pointValue.text = ValueDealPool[a - 1].ToString();
            currentPos = a - 1;
        }

        /// <summary>
        /// Returns to the defaults: the two-deal toggle on, the slider at 1 (the first stake),
        /// reduce disabled when 1 is the minimum, and the game mode name cleared. Mathf.Max keeps
        /// the displayed index at 0 or above.
        /// </summary>
        public void ResetPoint()
        {
            sixDealSelectionToggle.isOn = false;
            twoDealSelectionToggle.isOn = true;
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Name = "";
            if (addValueButton != null)
            {
                addValueButton.interactable = true;
            }

            if (dealRummySlider != null)
            {
                dealRummySlider.value = 1f;
            }

            if (dealRummySlider != null && dealRummySlider.value <= dealRummySlider.minValue &&
                reduceValueButton != null)
            {
                reduceValueButton.interactable = false;
            }

            int a = 0;
            if (dealRummySlider != null)
            {
                a = (int) dealRummySlider.value;
            }

            pointValue.text = ValueDealPool[Mathf.Max(a - 1, 0)].ToString();
        }
        
        private IEnumerator CheckForPlay()
        {
            // The stake is compared with gold when CheckClub is set, otherwise with silver. A
            // stake of 50 against a balance of 40 shows "You need a minimum of 50 coins to play
            // this game." and stops.
            if (ValueDealPool[scrollSnapping.ValueIndex] >
                (CheckClub?SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetGoldVal():SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetSilverVal()))
            {
                SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage(
                    $"You need a minimum of xxx to play this game.".Replace("xxx", ValueDealPool[scrollSnapping.ValueIndex].ToString() + " " +  (CheckClub?"cash":"coins")), "ALERT");
                yield break;
            }
            onLoadingEnabled?.Invoke();
            SingletonMonoBehaviour<UIController>.Instance.ShowLoading();
            // Two players when the two-deal toggle is on; in every other case the table is set to
            // six.
            if (twoDealSelectionToggle.isOn)
            {
                SingletonMonoBehaviour<GameController>.Instance.CurrentGamePlayerCount = 2;
            }
            else
            {
                SingletonMonoBehaviour<GameController>.Instance.CurrentGamePlayerCount = 6;
            }

            if (CheckClub)
            {
                SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType = CashType.CASH;
            }
            else
            {
                SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType = CashType.SILVER;
            }

            SingletonMonoBehaviour<GameController>.Instance.CurrentGameTable = GameTable.PRIMARY;
            SingletonMonoBehaviour<GameController>.Instance.CurrentGameType = GameType.ONLINE;
            SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode = GameMode.DEALRUMMY;

            // The cast truncates fractional stakes: 2.5 becomes 2, and 0.5 becomes 0.
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.BootAmount = (int)ValueDealPool[scrollSnapping.ValueIndex]; 
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Name = "Deal Rummy";
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Id = GameTable.PRIMARY;
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.PotAmount = 0;
            
            SingletonMonoBehaviour<UIController>.Instance.JoinRummy();
            // In practice mode the practice page is closed through its static Instance, and this
            // page stays as it is.
            if(isCash)
                HideMe();
            else
                PracticeHandler.Instance.HideMe();
        }

        public void OnClickPlayButton()
        {
            // CheckForPlay never yields a wait, so the whole check and join finish within this
            // call.
            StartCoroutine(CheckForPlay());
        }
    }
}
