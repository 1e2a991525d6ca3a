/*
 * Drives the pool-rummy table picker, where a player chooses a stake, 2 or 6 players and a 101 or
 * 201 pool, and then joins a game. The slider and the +/- buttons keep `pointValue` and
 * `currentPos` in step with `ValueDealPool`. `ShowMe` resets every choice before the page is added
 * to UIController's open pages. The Play button runs `CheckForPlay`, which checks the stake
 * against the gold or silver balance and writes the chosen settings into GameController. It then
 * calls `JoinRummy` and hides this page or the practice page.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using DG.Tweening;

namespace TorriVik.JalmeLin {
    public class PoolRummySelectionHandler : UIHandler {
        public TextMeshProUGUI errorCodeText;

        [Header ("Point Value Slider")]
        public Slider poolRummySlider;
        public TextMeshProUGUI pointValue;
        public Button addValueButton;
        public Button reduceValueButton;
        public PracticeHandler practicehandle;

        [Header ("Player Selection Toggle")]
        public Toggle twoPlayerSelectionToggle;
        public Toggle sixPlayerSelectionToggle;

        [Header ("Pool Selection Toggle")]
        public Toggle miniPoolSelectionToggle;
        public Toggle largePoolSelectionToggle;
        public Toggle CashSelectionToggle;
        public Toggle PraticesSelectionToggle;

        public UnityEngine.Events.UnityEvent onLoadingEnabled;

        /// <summary>
        /// Stake values indexed from zero: slider value N, counted from 1, maps to
        /// `ValueDealPool[N-1]`, so the array needs at least `maxValue` entries.
        /// </summary>
        public float[] ValueDealPool;
        /// <summary>
        /// When true, `HideMe` returns at once, so the page stays active and stays registered as
        /// open.
        /// </summary>
        public bool isStaticObject;
        public ScrollSnapping scrollSnapping;


        [Header("Rummy Blue Variables")]
        public Image TransparentBG;
        public RectTransform PanelBG;
        /// <summary>
        /// Y offset that keeps the panel off screen; the show and hide tweens move between this
        /// value and 0.
        /// </summary>
        public float PanelOffYPos = -2000f;
        private Tween PanelTween;

        public AmountSelectionSlider AmountSelection;


        [Header("Rummy Knight Variabls")]
        public RectTransform BG; 
        public RectTransform poolImg;
        public RectTransform topHolder;
        public bool isKnight;

        /// <summary>
        /// Zero-based index of the stake last picked with the slider or buttons; `CheckForPlay`
        /// only logs it.
        /// </summary>
        private int currentPos;

        public bool isCash = true;

        [Space]
        public Image symbol;
        public Sprite[] val;
        public TMP_Text Amount;

        public TMP_Text chipAmount;

        /// <summary>
        /// Selects the currency: true checks the gold balance and joins as CASH, false checks
        /// silver and joins as SILVER.
        /// </summary>
        public bool CheckClub;



        /// <summary>
        /// Deactivates the page and unregisters it. It then switches the toggles back to cash, so
        /// the next opening starts on cash.
        /// </summary>
        public override void HideMe ()
        {
            if(isStaticObject) {
                return;
            }
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages (this);
            this.gameObject.SetActive(false);
            
            if(CashSelectionToggle != null)
            {
                PraticesSelectionToggle.isOn = false;
                CashSelectionToggle.isOn = true;
            }
        }

        public override void OnBack ()
        {
            HideMe ( );
        }

        public override void ShowMe ()
        {

            this.gameObject.SetActive (true);
            ResetPoint ( );
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages (this);
        }


        /// <summary>
        /// Kills any running panel tween so two tweens never drive the same position. It snaps the
        /// panel to `PanelOffYPos` and slides it to Y 0 over 0.5 s, while the backdrop fades from
        /// alpha 0 to 0.5.
        /// </summary>
        void ShowAnimation(){

            if(PanelTween != null){
                PanelTween.Kill();
            }
            PanelBG.anchoredPosition = new Vector2(PanelBG.anchoredPosition.x,PanelOffYPos);
            PanelTween = PanelBG.DOAnchorPosY(-0.0f,0.5f).OnComplete(()=>{
                PanelTween = null;
            });
            TransparentBG.DOFade(0.5f,0.5f).From(0.0f);
        }

        /// <summary>
        /// Slides the panel back off screen and fades the backdrop to 0, and deactivates the object
        /// only in `OnComplete`. A tween killed by a later `ShowAnimation` does not complete, so it
        /// leaves the object active.
        /// </summary>
        void HideAnimation(){
            if(PanelTween != null){
                PanelTween.Kill();
            }
            PanelTween = PanelBG.DOAnchorPosY(PanelOffYPos,0.5f).OnComplete(()=>{
                PanelTween = null;
                gameObject.SetActive(false);
            });
            TransparentBG.DOFade(0.0f,0.5f).From(0.5f);
        }



        /// <summary>
        /// The slider reports values from 1 up, so 1 is subtracted to get the array index. For
        /// example, a value of 3 gives index 2 and shows `ValueDealPool[2]`. Both buttons are
        /// enabled first and then disabled again at the ends of the range.
        /// </summary>
        public void OnSliderValueChanged (float value)
        {
            int newValue = (int)(value - 1);
            currentPos = newValue;
          
            pointValue.text=ValueDealPool[newValue].ToString();

            if (reduceValueButton != null) {
                reduceValueButton.interactable = true;
            }

            if (addValueButton != null) {
                addValueButton.interactable = true;
            }

            // At `maxValue` only + is disabled, and at `minValue` only - is disabled.
            if (poolRummySlider != null) {

                if (poolRummySlider.value >= poolRummySlider.maxValue) {
                    addValueButton.interactable = false;
                }

                if (poolRummySlider.value <= poolRummySlider.minValue) {
                    reduceValueButton.interactable = false;
                }

            }
          
        }

        /// <summary>
        /// Steps the slider up by one and shows the matching stake. `Slider.value++` is clamped by
        /// Unity at `maxValue`, and reaching that value disables +.
        /// </summary>
        public void AddPoint ()
        {
            reduceValueButton.interactable = true;
            poolRummySlider.value++;
            int pointStr = (int)poolRummySlider.value;
            pointValue.text=ValueDealPool[(pointStr-1)].ToString();
            currentPos = pointStr - 1;
            if (poolRummySlider.value >= poolRummySlider.maxValue ) {
                addValueButton.interactable = false;
            }
        }

        /// <summary>
        /// Steps down and disables - once `minValue` is reached. The value is read after the
        /// decrement, so the index matches the new position.
        /// </summary>
        public void ReducePoint ()
        {
            addValueButton.interactable = true;
            poolRummySlider.value--;
            if (poolRummySlider.value <= poolRummySlider.minValue )
            {
                reduceValueButton.interactable = false;
            }

            int pointStr = (int)poolRummySlider.value;
            pointValue.text = ValueDealPool[(pointStr - 1)].ToString();
            currentPos = pointStr - 1; ;
        }

        public void OnEnable ()
        {
           
        }

        /// <summary>
        /// Returns to the defaults: 2 players, mini pool and slider value 1, which shows
        /// `ValueDealPool[0]`. It also clears the game mode name that `CheckForPlay` fills in
        /// later.
        /// </summary>
        public void ResetPoint ()
        {
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Name = "";
            sixPlayerSelectionToggle.isOn = false;
            twoPlayerSelectionToggle.isOn = true;

            largePoolSelectionToggle.isOn = false;
            miniPoolSelectionToggle.isOn = true;

            poolRummySlider.value = 1;
            if (poolRummySlider.value <= poolRummySlider.minValue) {
                reduceValueButton.interactable = false;
            }
            addValueButton.interactable = true;
           
            int pointStr = (int)poolRummySlider.value;
            pointValue.text = ValueDealPool[(pointStr - 1)].ToString();
        }

        /// <summary>
        /// Runs in full before its single `yield`, so every setting is written within the frame the
        /// button is clicked. The balance check and the boot amount both use
        /// `scrollSnapping.ValueIndex`, not the slider position.
        /// </summary>
        IEnumerator CheckForPlay() {

            // For example, a stake of 50 with `CheckClub` true and a gold balance of 40 fails this
            // check, shows "You need a minimum of 50 cash to play this game." and stops before any
            // state changes.
            if (ValueDealPool[scrollSnapping.ValueIndex] >
                (CheckClub ?
                    SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetGoldVal() :
                    SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetSilverVal()
                )
                )
            {
                SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("You need a minimum of xxx to play this game.".Replace("xxx", ValueDealPool[scrollSnapping.ValueIndex].ToString() + " " + (CheckClub ? "cash" : "coins")), "ALERT", "#FFFFFF", 0f);
                yield break;
            }
               

            LoggerUtils.Log (ValueDealPool[currentPos].ToString ( ) + "----" + currentPos.ToString(), LogLevel.Verbose);
            onLoadingEnabled?.Invoke();
            SingletonMonoBehaviour<UIController>.Instance.ShowLoading();

            // Any state other than the two-player toggle counts as 6 players.
            if (twoPlayerSelectionToggle.isOn) {
                SingletonMonoBehaviour<GameController>.Instance.CurrentGamePlayerCount = 2;
            } else {
                SingletonMonoBehaviour<GameController>.Instance.CurrentGamePlayerCount = 6;
            }

            if (CheckClub) {
                SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType = CashType.CASH;
            } else {
                SingletonMonoBehaviour<GameController>.Instance.CurrentAmountType = CashType.SILVER;
            }


            // The mini pool sets name "101 Pool" and `poolPoint` 101; anything else sets "201
            // Pool" and 201.
            if (miniPoolSelectionToggle.isOn)
            {

                SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Name = "101 Pool";
                SingletonMonoBehaviour<GameController>.Instance.poolPoint = 101;
                LoggerUtils.LogWarning("101 Pool", LogLevel.Normal);
            }
            else
            {
                SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Name = "201 Pool";
                SingletonMonoBehaviour<GameController>.Instance.poolPoint = 201;
                LoggerUtils.LogWarning("201 Pool", LogLevel.Normal);

            }



            SingletonMonoBehaviour<GameController>.Instance.CurrentGameMode = GameMode.POOLRUMMY;
            SingletonMonoBehaviour<GameController>.Instance.CurrentGameTable = GameTable.PRIMARY;

            SingletonMonoBehaviour<GameController>.Instance.CurrentGameType = GameType.ONLINE;
            // The float stake is cast to int, which truncates it: 12.5 becomes 12.
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.BootAmount = (int)ValueDealPool[scrollSnapping.ValueIndex];
            LoggerUtils.Log (ValueDealPool[currentPos].ToString ( ) + "----" + currentPos.ToString(), LogLevel.Verbose);
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.Id = GameTable.PRIMARY;
            SingletonMonoBehaviour<GameController>.Instance._GameModeModel.PotAmount = 0;

            // Every mode, table, type and amount field is set before this call.
            SingletonMonoBehaviour<UIController>.Instance.JoinRummy ( );



            // `isCash` chooses which page closes after joining: this one or the practice page.
            if (isCash) {
                HideMe();
            } else {
                PracticeHandler.Instance.HideMe();
            }


            yield return null;
        }


        public void OnClickPlayButton ()
        {
            StartCoroutine (CheckForPlay ( ));
        }
    }
}
