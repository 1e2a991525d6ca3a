/*
 * Fills a game-info panel from the current game mode each time it is shown: ShowMe registers the
 * page, activates it, puts a dash in the deal counter and runs Process. Process picks labels by
 * mode, formats the boot amount, derives the deck count from the player count, and copies the
 * max-winnings text from the HUD's own game-info view.
 */
using UnityEngine;
using TMPro;

namespace TorriVik.JalmeLin
{
    public class GameInfoHandler : UIHandler
    {
        public TextMeshProUGUI GameNameText;
        public TextMeshProUGUI GameNameVal;
        public TextMeshProUGUI GameDealText;
        public TextMeshProUGUI GameDealVal;
        public TextMeshProUGUI GameWinText;
        public TextMeshProUGUI GameWinVal;
        public TextMeshProUGUI GameTitle;
        public TextMeshProUGUI DealCountTxt;

        public GameObject currentDeal;
        [Header("Rummy City Variables")]
        public RectTransform GameinfoPanel;

        DG.Tweening.Tween SlideTween;
        public TMP_Text CurrencyType;

        public override void HideMe()
        {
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
            // The dash stays only in point-rummy mode, where Process never writes the counter.
            if (DealCountTxt) DealCountTxt.text = "-";
            Process();
        }

        public void Process()
        {
            if (GameController.Instance.CurrentGameMode == GameMode.POINTRUMMY)
            {
                GameNameText.text = "Point Per Value";
                if (currentDeal != null)
                {
                    currentDeal.SetActive(false);
                }
            }
            else
            {
                GameNameText.text = "Game Amount";
                if (currentDeal != null)
                {
                    currentDeal.SetActive(true);
                }
                if (DealCountTxt)
                {
                    // Deal mode shows current over total and caps the display: currentDeal 4 with
                    // dealCount 3 gives "3 / 3" rather than "4 / 3". Other non-point modes show
                    // only the current deal.
                    DealCountTxt.text = GameManager.instance.gameState.currentDeal.ToString();
                    if (GameController.Instance.CurrentGameMode == GameMode.DEALRUMMY)
                    {
                        DealCountTxt.text += " / " + GameManager.instance.gameState.dealCount.ToString();
                        if (GameManager.instance.gameState.currentDeal > GameManager.instance.gameState.dealCount)
                        {
                            DealCountTxt.text = GameManager.instance.gameState.dealCount.ToString() +" / "+ GameManager.instance.gameState.dealCount.ToString();
                        }
                    }
                    
                }
            }
            GameNameVal.text = CommonFunctions.Instance.GetAmountAbreviation(GameController.Instance._GameModeModel.BootAmount, true);
            GameDealText.text = "Number Of Decks";
            // Two players gives "1"; any other count gives "2".
            GameDealVal.text = GameController.Instance.CurrentGamePlayerCount == 2 ? "1" : "2";
            GameWinText.text = "Max Winnings";
            // The text is copied, so the HUD's GameWinVal must already hold a value for this field
            // to show one.
            GameWinVal.text = GameHUD.instance.gameInfo.GameWinVal.text;
            if (GameTitle != null)
            {
                GameTitle.text = GameController.Instance._GameModeModel.Name;
            }
        }
        void OnEnable()
        {
        }
    }

}
