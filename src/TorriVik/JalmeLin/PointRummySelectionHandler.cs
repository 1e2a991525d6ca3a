/*
 * Runs the point rummy selection panel, where the player chooses a point value, a player count and
 * a currency, then starts a game. Slider positions are 1-based: position v shows ValuePoint[v-1]
 * and, when pointAmount is assigned, that value times 80. ShowMe and OnEnable both reset the panel
 * to the first value and two players. OnClickPlayButton starts CheckForPlay, which checks the
 * balance and then fills GameController's mode fields before calling JoinRummy. The value it
 * checks is read from scrollSnapping.PointValue, not from the slider.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using System.Collections;
using TorriVik;
using TorriVik.JalmeLin;
using DG.Tweening;

namespace TorriVik.JalmeLin
{
    public class PointRummySelectionHandler : UIHandler
    {
        public TextMeshProUGUI errorCodeText;

        [Header("Point Value Slider")]
        public int baseAmount;
        public Slider pointRummySlider;
        public TextMeshProUGUI pointValue, pointAmount;
        public Button addValueButton;
        public Button reduceValueButton;

        [Header("Player Selection Toggle")]
        public Toggle twoPlayerSelectionToggle;
        public Toggle sixPlayerSelectionToggle;

        public Toggle CashSelectionToggle, PraticesSelectionToggle;

        public UnityEvent onLoadingEnabled;
        /// <summary>
        /// The off-screen Y position that the panel slides from and back to.
        /// </summary>
        public float PanelOffYPos = -1700;
        public bool isCash = true;
        public float[] ValuePoint;
        public PracticeHandler practicehandle;
        /// <summary>
        /// When true, HideMe returns at once, so the panel stays active and stays in the open-pages
        /// list.
        /// </summary>
        public bool isStaticObject = false;
        public ScrollSnapping scrollSnapping;


        [Header("Rummy Blue Variables")]
        public Image TransparentBG;
        public RectTransform PanelBG;
        /// <summary>
        /// The slide tween in progress. It is killed before a new one starts so that two slides
        /// never run on PanelBG at once.
        /// </summary>
        Tween PanelTween;
        public AmountSelectionSlider AmountSelection;

        [Header("Rummy Knight Variabls")]
        public RectTransform BG;
        public RectTransform pointImg, topHolder;
        public bool isKnight;
        /// <summary>
        /// Zero-based index of the value last chosen through OnSliderValueChanged.
        /// </summary>
        int currentPos;


        #region PUBLIC METHODS

        public override void HideMe()
        {
            if (isStaticObject)
            {
                return;
            }
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
            // Only CashSelectionToggle is null-checked, so PraticesSelectionToggle must also be
            // assigned whenever it is.
            if (CashSelectionToggle != null)
            {
                PraticesSelectionToggle.isOn = false;
                CashSelectionToggle.isOn = true;
            }
            gameObject.SetActive(false);

        }

        public override void OnBack()
        {
            HideMe();
        }

        public override void ShowMe()
        {
            // Activating the object raises OnEnable, which already calls ResetPoint, so an
            // inactive panel is reset twice with the same result.
            gameObject.SetActive(true);
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            ResetPoint();
        }
        public void OnEnable()
        {
            ResetPoint();
        }

        #region LazyAnimation
        /// <summary>
        /// Places the panel at PanelOffYPos and slides it to Y 0 over 0.5 s, while the background
        /// fades from 0 to 0.5.
        /// </summary>
        void ShowAnimation()
        {
            if (PanelTween != null) PanelTween.Kill();
            PanelBG.anchoredPosition = new Vector2(PanelBG.anchoredPosition.x, PanelOffYPos);
            PanelTween = PanelBG.DOAnchorPosY(0, 0.5f).OnComplete(() =>
            {
                PanelTween = null;
            });
            TransparentBG.DOFade(0.5f, 0.5f).From(0f);
        }
        void HideAnimation()
        {
            if (PanelTween != null) PanelTween.Kill();
            // The object is deactivated only in OnComplete, so killing this tween early leaves the
            // panel active.
            PanelTween = PanelBG.DOAnchorPosY(PanelOffYPos, 0.5f).OnComplete(() =>
            {
                PanelTween = null;
                gameObject.SetActive(false);
            });
            if (TransparentBG != null)
            {
                TransparentBG.DOKill();
                TransparentBG.DOFade(0f, 0.5f).From(0.5f);
            }
        }
        #endregion

        /// <summary>
        /// The slider value is converted to a zero-based index. For example, value 3 gives index 2,
        /// and if ValuePoint[2] is 5 the labels read 5 and 400. ValuePoint needs at least maxValue
        /// entries.
        /// </summary>
        public void OnSliderValueChanged(float value)
        {
            int currentPos = (int)(value - 1);
            if (reduceValueButton != null)
                reduceValueButton.interactable = true;
            if (addValueButton != null)
                addValueButton.interactable = true;

            if (pointRummySlider != null)
            {
                if (pointRummySlider.value >= pointRummySlider.maxValue)
                    addValueButton.interactable = false;
                if (pointRummySlider.value <= pointRummySlider.minValue)
                    reduceValueButton.interactable = false;
            }
            this.currentPos = currentPos;
            pointValue.text = ValuePoint[currentPos].ToString();

            // Unity's bool conversion of an object is false when the label is unassigned or
            // destroyed.
            if ((bool)pointAmount)
            {
                pointAmount.text = (ValuePoint[currentPos] * 80).ToString();
            }
        }

        public void AddPoint()
        {
            reduceValueButton.interactable = true;
            // The slider clamps to maxValue, so at the top the value and labels stay the same.
            pointRummySlider.value += 1;
            if (pointRummySlider.value >= pointRummySlider.maxValue)
                addValueButton.interactable = false;

            int currentPos = (int)pointRummySlider.value;
            pointValue.text = ValuePoint[currentPos - 1].ToString();

            if ((bool)pointAmount)
            {
                pointAmount.text = (ValuePoint[currentPos - 1] * 80).ToString();
            }

        }
        public void ReducePoint()
        {
            addValueButton.interactable = true;
            // The slider clamps to minValue, so the index used below never drops under minValue -
            // 1.
            pointRummySlider.value -= 1;
            if (pointRummySlider.value <= pointRummySlider.minValue)
                reduceValueButton.interactable = false;
            int currentPos = (int)pointRummySlider.value;
            pointValue.text = ValuePoint[currentPos - 1].ToString();
            if ((bool)pointAmount)
            {
                pointAmount.text = (ValuePoint[currentPos - 1] * 80).ToString();
            }
        }


        public void ResetPoint()
        {
            // Clears the chosen game-mode name until CheckForPlay sets it again.
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Name = "";
            addValueButton.interactable = true;
            sixPlayerSelectionToggle.isOn = false;
            twoPlayerSelectionToggle.isOn = true;
            // Position 1 selects the first entry of ValuePoint. The reduce button turns off when 1
            // is already at or below minValue.
            pointRummySlider.value = 1;
            if (pointRummySlider.value <= pointRummySlider.minValue)
                reduceValueButton.interactable = false;

            int currentPos = (int)pointRummySlider.value;
            pointValue.text = ValuePoint[currentPos - 1].ToString();
            if ((bool)pointAmount)
            {
                pointAmount.text = (ValuePoint[currentPos - 1] * 80).ToString();
            }

        }

        /// <summary>
        /// Chooses gold and "Cash" when true, or silver and "Coins" when false, for both the
        /// balance check and CurrentAmountType.
        /// </summary>
        public bool CheckClub = false;
        [Space]
        public TMP_Text Amount;
        public Image symbol;
        public Sprite[] val;
        public TMP_Text chipAmount;
        IEnumerator CheckForPlay()
        {
            yield return new WaitForEndOfFrame();
            // The required balance is the point value times 80. For example, "12" needs 960, so a
            // balance of 900 shows "You need a minimum of 960 Cash to play this game." (or Coins)
            // and stops. int.Parse throws if the label is not a whole number.
            if (int.Parse(scrollSnapping.PointValue.text) * 80 > (CheckClub == true ? SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetGoldVal() : SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetSilverVal()))
            {
                SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("You need a minimum of xxx to play this game.".Replace("xxx", (int.Parse(scrollSnapping.PointValue.text) * 80).ToString() + " " + (CheckClub == true ? "Cash" : "Coins")), "ALERT");
                yield break;
            }
            onLoadingEnabled?.Invoke();
            SingletonMonoBehaviour<UIController>.Instance.ShowLoading();
            // Any state other than the two-player toggle being on gives six players.
            if (twoPlayerSelectionToggle.isOn)
            {
                SingletonMonoBehaviour<GameController>.Instance.CurrentGamePlayerCount = 2;
            }
            else
            {
                SingletonMonoBehaviour<GameController>.Instance.CurrentGamePlayerCount = 6;
            }
            if (CheckClub == true)
            {
                SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType = CashType.CASH;
            }
            else
            {
                SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType = CashType.SILVER;
            }
            SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode = GameMode.POINTRUMMY;
            SingletonMonoBehaviour<GameController>.Instance.CurrentGameTable = GameTable.PRIMARY;

            SingletonMonoBehaviour<GameController>.Instance.CurrentGameType = GameType.ONLINE;
            // BootAmount takes the point value itself, not the value times 80, and PotAmount
            // starts at 0.
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.BootAmount = int.Parse(scrollSnapping.PointValue.text);
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Name = "Point Rummy";
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Id = GameTable.PRIMARY;
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.PotAmount = 0;

            // Every GameController field is set before this call. Afterwards isCash decides
            // whether this panel or the PracticeHandler page is hidden.
            SingletonMonoBehaviour<UIController>.Instance.JoinRummy();
            if (isCash)
            {
                HideMe();
            }
            else
            {
                PracticeHandler.Instance.HideMe();
            }
        }

        public void OnClickPlayButton()
        {
            StartCoroutine(CheckForPlay());
        }


        #endregion
    }
}
