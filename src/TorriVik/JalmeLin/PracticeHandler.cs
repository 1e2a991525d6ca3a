/*
 * Practice page. When shown, it opens point-rummy selection, shows the silver balance in chip, and
 * resets all three selection handlers with isCash cleared. Hiding also hides point-rummy selection
 * if it is still active. Instance holds the last instance that ran Awake.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TorriVik.JalmeLin
{
    public class PracticeHandler : UIHandler
    {
        public PointRummySelectionHandler pointRummy;
        public PoolRummySelectionHandler poolRummy;
        public DealRummySelectionHandler dealRummy;
        public static PracticeHandler Instance;
        public TMP_Text   chip;
        public Toggle           Point;
        public Toggle           Pool;
        public Toggle           Deal;
        public ToggleGroup      togGroup;
        
        [Header("Rummy Knight Variabls")]
        public RectTransform BG;
        public RectTransform practiceImg;
        public RectTransform topHolder;

        void Awake()
        {
            Instance = this;
        }

        public override void HideMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
            gameObject.SetActive(false);
            // Only point selection is checked here; the pool and deal handlers are not hidden by
            // this method.
            if (pointRummy.gameObject.activeSelf)
            {
                pointRummy.HideMe();
            }
        }

        

        public override void OnBack()
        {
            HideMe();
        }

        /// <summary>
        /// Shows the practice page and resets the table selections to practice chips.
        /// </summary>
        public override void ShowMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            gameObject.SetActive(true);
            pointRummy.ShowMe();
            chip.text = SingletonMonoBehaviour<CommonFunctions>.Instance.GetAmountAbreviation(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetSilverVal(), true);
            // The resets run after pointRummy.ShowMe, so whatever ShowMe set on point selection is
            // reset afterwards.
            pointRummy.ResetPoint();
            poolRummy.ResetPoint();
            dealRummy.ResetPoint();
            // All three handlers are switched to non-cash play every time this page is shown.
            pointRummy.isCash = false;
            poolRummy.isCash = false;
            dealRummy.isCash = false;
            // The shared AmountSelectionSlider starts with only its plus button enabled.
            AmountSelectionSlider.Instance.plusButton.interactable = true;
            AmountSelectionSlider.Instance.minusButton.interactable = false;
        }
    }
}
