/*
 * Lets the player choose a rummy variant (point, deal or pool), two or six players and a stake,
 * then records the choice on GameController and asks UIController to join a table. The stake lives
 * in the text of pointValueTxt. Slider handlers fill it from ValuePoint or ValueDealPool,
 * ResetAmount fills it as baseAmount times the slider value, and the Enter coroutines parse it
 * back to check the balance and set BootAmount. ShowMe resets toggles and slider to defaults
 * through ResetPoint. A play handler sets the amount type, then one Enter coroutine either shows
 * an alert and stops, or sets the game fields, calls JoinRummy and hides the panel.
 */
using Mirror;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TorriVik.JalmeLin
{
    public class GameModeSelection : UIHandler
    {
        public TextMeshProUGUI errorCodeText;

        [Header("Point Value Slider")]
        public bool isStaticObject = false;
        public int baseAmount = 0;
        public int baseAmountPoint = 0;
        public int baseAmountDeal = 0;
        public int baseAmountPool = 0;
        public Slider amountSelectorSlider;
        public TextMeshProUGUI pointValueTxt;
        public TextMeshProUGUI gameAmountTxt;
        public Button addValueButton;
        public Button reduceValueButton;


        [Header("Player Selector")]
        public Toggle twoPlayerSelectionToggle;
        public Toggle sixPlayerSelectionToggle;

        [Header("Game Mode Selector")]
        public Toggle pointRummyToggle;
        public Toggle dealRummyToggle;
        public Toggle poolRummyToggle;

        [Header("PoolRummy Practice")]
        public Toggle miniPoolToggle;
        private int val;

        public TMP_Text pointAmount;
        public GameObject RupeeText;

        public override void HideMe()
        {
            if (isStaticObject)
                return;

            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
            gameObject.SetActive(false);
        }

        public override void OnBack()
        {
            HideMe();
        }

        public override void ShowMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            gameObject.SetActive(true);
            ResetPoint();
        }

        /// <summary>
        /// Stakes indexed by slider value minus one; reset reads index 0, and each array needs at
        /// least as many entries as the slider's highest value.
        /// </summary>
        public float[] ValuePoint;
        public float[] ValueDealPool;

        public void OnSliderValueChanged(float value)
        {
            LoggerUtils.Log("changed", LogLevel.Verbose);
            // Slider value v reads entry v - 1, so value 1 shows the first entry. For point rummy
            // pointAmount shows the point value times 80, for example 2 gives 160; for deal and
            // pool it shows the stake itself.
            if (pointRummyToggle.isOn)
            {
                gameAmountTxt.text = "Point Value : ";
                int amount = (int)(value - 1);
                pointValueTxt.text = ValuePoint[amount].ToString();
                pointAmount.text = (ValuePoint[amount] * 80).ToString();
            }
            if (dealRummyToggle.isOn || poolRummyToggle.isOn)
            {
                gameAmountTxt.text = "Game Amount : ";
                int amount = (int)(value - 1);

                pointValueTxt.text = ValueDealPool[amount].ToString();
                pointAmount.text = ValueDealPool[amount].ToString();


            }
            // Both buttons are re-enabled first, then the one at a reached end of the slider range
            // is disabled again.
            reduceValueButton.interactable = true;
            addValueButton.interactable = true;
            if (amountSelectorSlider.value >= amountSelectorSlider.maxValue)
            {
                addValueButton.interactable = false;
            }
            if (amountSelectorSlider.value <= amountSelectorSlider.minValue)
            {
                reduceValueButton.interactable = false;
            }
        }

        public void AddPoint()
        {
            reduceValueButton.interactable = true;
            // The Slider clamps its value to maxValue, so at the top this step has no effect; only
            // pointValueTxt is updated here, not pointAmount.
            amountSelectorSlider.value += 1;
            if (amountSelectorSlider.value >= amountSelectorSlider.maxValue)
            {
                addValueButton.interactable = false;
            }

            int amount = (int)amountSelectorSlider.value;
            if (pointRummyToggle.isOn)
            {
                pointValueTxt.text = ValuePoint[amount - 1].ToString();
            }
            if (dealRummyToggle.isOn || poolRummyToggle.isOn)
            {
                pointValueTxt.text = ValueDealPool[amount - 1].ToString();

            }
        }

        public void ReducePoint()
        {
            addValueButton.interactable = true;
            // Mirror of AddPoint: the Slider clamps at minValue, and the reduce button is disabled
            // once that is reached.
            amountSelectorSlider.value -= 1;
            if (amountSelectorSlider.value <= amountSelectorSlider.minValue)
            {
                reduceValueButton.interactable = false;
            }

            int amount = (int)amountSelectorSlider.value;
            if (pointRummyToggle.isOn)
            {
                pointValueTxt.text = ValuePoint[amount - 1].ToString();
            }
            if (dealRummyToggle.isOn || poolRummyToggle.isOn)
            {
                pointValueTxt.text = ValueDealPool[amount - 1].ToString();
            }
        }


        public void OnValueChangePool()
        {
            // The label comes from baseAmount, not from ValueDealPool; with the slider at 2 it
            // reads 10000. The pool name and target (101 with miniPoolToggle on, else 201) are
            // stored here, and EnterPoolRummy sets both again from the same toggle.
            if (poolRummyToggle.isOn)
            {
                gameAmountTxt.text = "Pool Amount : ";
                baseAmount = 5000;
                ResetAmount();
                if (miniPoolToggle.isOn)
                {
                    SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Name = "101 Pool";
                    SingletonMonoBehaviour<GameController>.Instance.poolPoint = 101;
                }
                else
                {
                    SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Name = "201 Pool";
                    SingletonMonoBehaviour<GameController>.Instance.poolPoint = 201;
                }
            }

        }

        public void OnValueChangePoint()
        {
            if (pointRummyToggle.isOn)
            {
                gameAmountTxt.text = "Point Value : ";
                // With a base of 1 the label becomes the slider value itself, for example slider 3
                // gives "3".
                baseAmount = 1;
                ResetAmount();
            }
        }

        public void OnValueChangeDeal()
        {
            if (dealRummyToggle.isOn)
            {
                gameAmountTxt.text = "Game Amount : ";
                baseAmount = 5000;
                ResetAmount();
            }
        }

        public void ResetPoint()
        {
            // Applies the opening defaults: point rummy, two players, mini pool, slider at 1 and
            // RupeeText hidden, then fills the labels.
            dealRummyToggle.isOn = false;
            poolRummyToggle.isOn = false;
            sixPlayerSelectionToggle.isOn = false;
            pointRummyToggle.isOn = true;
            twoPlayerSelectionToggle.isOn = true;
            miniPoolToggle.isOn = true;
            amountSelectorSlider.value = 1;
            RupeeText.SetActive(false);
            ResetPointOnToggleClick();
        }

        /// <summary>
        /// Returns the player, pool-size and slider choices to their defaults and shows the first
        /// stake of the current mode; RupeeText is hidden for point rummy and shown for deal and
        /// pool.
        /// </summary>
        public void ResetPointOnToggleClick()
        {
            sixPlayerSelectionToggle.isOn = false;
            twoPlayerSelectionToggle.isOn = true;
            miniPoolToggle.isOn = true;
            amountSelectorSlider.value = 1;
            if (pointRummyToggle.isOn)
            {
                gameAmountTxt.text = "Point Value : ";
                pointValueTxt.text = ValuePoint[0].ToString();
                pointAmount.text = (ValuePoint[0]*80).ToString();
                RupeeText.SetActive(false);
            }
            if (dealRummyToggle.isOn || poolRummyToggle.isOn)
            {
                gameAmountTxt.text = "Game Amount : ";
                pointValueTxt.text = ValueDealPool[0].ToString();
                pointAmount.text = ValueDealPool[0].ToString();
                RupeeText.SetActive(true);
            }
        }

        public void ResetAmount()
        {
            if (amountSelectorSlider.value <= amountSelectorSlider.minValue)
            {
                reduceValueButton.interactable = false;
            }

            // Label is baseAmount times the slider value, for example 5000 at slider 2 gives
            // "10000". This method only disables the reduce button at the minimum and never
            // re-enables it.
            pointValueTxt.text = (baseAmount * amountSelectorSlider.value).ToString();
        }

        public void EnterCashGame()
        {
            // OnPlayButtonClick sets the amount type to SILVER again, so when play starts from
            // that button the balance checks read GetSilverVal.
            SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType = CashType.CASH;
            ShowMe();
        }

        public void EnterPraticeGame()
        {
            SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType = CashType.SILVER;
            ShowMe();
        }

        public void OnPlayButtonClick()
        {
            SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType = CashType.SILVER;
            // Any toggle state other than point or deal being on, including none, leads to pool
            // rummy.
            if (pointRummyToggle.isOn)
            {
                StartCoroutine(EnterPointRummy());
            }
            else if (dealRummyToggle.isOn)
            {
                StartCoroutine(EnterDealRummy());
            }
            else
            {
                StartCoroutine(EnterPoolRummy());
            }
        }

        /// <summary>
        /// There is no yield return, so the whole body runs inside the StartCoroutine call; yield
        /// break only ends it early.
        /// </summary>
        private IEnumerator EnterPointRummy()
        {
            // The required balance is the label times 80, for example "5" needs 400, compared with
            // gold for CASH and silver otherwise. When short, the alert names that sum and no
            // GameController field changes.
            if (double.Parse(pointValueTxt.text) * 80 > (SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType == CashType.CASH ? SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetGoldVal() : SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetSilverVal()))
            {
                // The label is parsed as a double here, as in the check above, so a decimal point
                // value is accepted.
                SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("You need a minimum of xxx to play this game.".Replace("xxx", ((double.Parse(pointValueTxt.text) * 80).ToString() + " " + (SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType == CashType.CASH ? "cash" : "coins"))), "ALERT");
                yield break;
            }
            SingletonMonoBehaviour<UIController>.Instance.ShowLoading();
            if (twoPlayerSelectionToggle.isOn)
            {
                SingletonMonoBehaviour<GameController>.Instance.CurrentGamePlayerCount = 2;
            }
            else
            {
                SingletonMonoBehaviour<GameController>.Instance.CurrentGamePlayerCount = 6;
            }
            // Mode, table and type are all set before JoinRummy, which runs after every field is
            // in place.
            SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode = GameMode.POINTRUMMY;
            SingletonMonoBehaviour<GameController>.Instance.CurrentGameTable = GameTable.PRIMARY;
            SingletonMonoBehaviour<GameController>.Instance.CurrentGameType = GameType.ONLINE;

            // BootAmount stores the label value itself, not the 80-times sum used in the balance
            // check.
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.BootAmount = int.Parse(pointValueTxt.text);
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Name = "Point Rummy";
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Id = GameTable.PRIMARY;
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.PotAmount = 0;

            SingletonMonoBehaviour<UIController>.Instance.JoinRummy();
            HideMe();
        }

        private IEnumerator EnterDealRummy()
        {
            // For deal rummy the stake itself is the required balance, with no multiplier.
            if (double.Parse(pointValueTxt.text) > (SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType == CashType.CASH ? SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetGoldVal() : SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetSilverVal()))
            {
                SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("You need a minimum of xxx to play this game.".Replace("xxx", ((double.Parse(pointValueTxt.text)).ToString() + " " + (SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType == CashType.CASH ? "cash" : "coins"))), "ALERT");
                yield break;
            }
            SingletonMonoBehaviour<UIController>.Instance.ShowLoading();
            if (twoPlayerSelectionToggle.isOn)
            {
                SingletonMonoBehaviour<GameController>.Instance.CurrentGamePlayerCount = 2;
            }
            else
            {
                SingletonMonoBehaviour<GameController>.Instance.CurrentGamePlayerCount = 6;
            }
            SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode = GameMode.DEALRUMMY;
            SingletonMonoBehaviour<GameController>.Instance.CurrentGameTable = GameTable.PRIMARY;
            SingletonMonoBehaviour<GameController>.Instance.CurrentGameType = GameType.ONLINE;

            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.BootAmount = int.Parse(pointValueTxt.text);
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Name = "Deal Rummy";
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Id = GameTable.PRIMARY;
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.PotAmount = 0;

            SingletonMonoBehaviour<UIController>.Instance.JoinRummy();
            HideMe();
        }

        private IEnumerator EnterPoolRummy()
        {
            // Pool rummy parses the label as an int, for both the check and the alert text.
            if (int.Parse(pointValueTxt.text) > (SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType == CashType.CASH ? SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetGoldVal() : SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetSilverVal()))
            {
                SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("You need a minimum of xxx to play this game.".Replace("xxx", ((int.Parse(pointValueTxt.text)).ToString() + " " + (SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType == CashType.CASH ? "cash" : "coins"))), "ALERT");
                yield break;
            }
            SingletonMonoBehaviour<UIController>.Instance.ShowLoading();
            if (twoPlayerSelectionToggle.isOn)
            {
                SingletonMonoBehaviour<GameController>.Instance.CurrentGamePlayerCount = 2;
            }
            else
            {
                SingletonMonoBehaviour<GameController>.Instance.CurrentGamePlayerCount = 6;
            }
            // Name and poolPoint are set again from miniPoolToggle, overriding what
            // OnValueChangePool stored.
            if (miniPoolToggle.isOn)
            {
                LoggerUtils.LogWarning("MiniPool");
                SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Name = "101 Pool";
                SingletonMonoBehaviour<GameController>.Instance.poolPoint = 101;
            }
            else
            {
                LoggerUtils.LogWarning("LargePool");
                SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Name = "201 Pool";
                SingletonMonoBehaviour<GameController>.Instance.poolPoint = 201;
            }

            SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode = GameMode.POOLRUMMY;
            SingletonMonoBehaviour<GameController>.Instance.CurrentGameTable = GameTable.PRIMARY;
            SingletonMonoBehaviour<GameController>.Instance.CurrentGameType = GameType.ONLINE;

            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.BootAmount = int.Parse(pointValueTxt.text);
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Id = GameTable.PRIMARY;
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.PotAmount = 0;

            // HideMe then closes the panel unless isStaticObject is set.
            SingletonMonoBehaviour<UIController>.Instance.JoinRummy();
            HideMe();
        }

        public void PoolRummyPanel()
        {
            // These panel setters work like the OnValueChange handlers without checking a toggle;
            // point rummy uses a base of 50 here but 1 in OnValueChangePoint.
            gameAmountTxt.text = "Game Amount : ";
            baseAmount = 5000;
            ResetAmount();
        }

        public void PointRummyPanel()
        {
            gameAmountTxt.text = "Point Value : ";
            baseAmount = 50;
            ResetAmount();
        }

        public void DealRummyPanel()
        {
            gameAmountTxt.text = "Game Amount : ";
            baseAmount = 5000;
            ResetAmount();
        }

        public void OnClickPlayPoolRummy() 
        {
            // These handlers set CASH, so the Enter coroutine checks gold and says "cash" in its
            // alert; they start the coroutine directly, without reading the mode toggles.
            SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType = CashType.CASH;
            StartCoroutine(EnterPoolRummy());
        }

        public void OnClickPlayDealRummy()
        {
            SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType = CashType.CASH;
            StartCoroutine(EnterDealRummy());
        }

        public void OnClickPlayPointRummy()
        {
            SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType = CashType.CASH;
            StartCoroutine(EnterPointRummy());
        }
    }
}
