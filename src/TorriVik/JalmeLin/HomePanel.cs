/*
 * Home page with four sliders, one per game mode, that act as swipe switches. Each Show method
 * snaps its slider to 0 or 1 at the 0.5 mark. On 1, it opens the matching selection handler on
 * MainMenuHandler and puts the slider back to 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TorriVik.JalmeLin
{
    public class HomePanel : UIHandler
    {
        [Header("Slider Game Mode")]
        [SerializeField] Slider PracticeMode;
        [SerializeField] Slider PointRummy;
        [SerializeField] Slider PoolRummy;
        [SerializeField] Slider DealRummy;
        public override void ShowMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Does not call SetActive or RemoveFromOpenPages here; it only calls
        /// MainMenuHandler.Instance.ShowMe.
        /// </summary>
        public override void HideMe()
        {
            MainMenuHandler.Instance.ShowMe();
        }

        public override void OnBack()
        {
            HideMe();
        }

        public void ShowPracticeMode()
        {
            // Example: a value of 0.7 snaps to 1 and opens practice selection; 0.4 snaps to 0 and
            // nothing opens.
            PracticeMode.value = PracticeMode.value > 0.5 ? 1 : 0;
            if (PracticeMode.value == 1)
            {
                MainMenuHandler.Instance.practiceRummySelectionHandler.ShowMe();
                // Reset after opening so the slider is back at rest when the player returns.
                PracticeMode.value = 0;
            }
        }
        public void ShownPoolMode()
        {
            PoolRummy.value = PoolRummy.value > 0.5 ? 1 : 0;
            if (PoolRummy.value == 1)
            {
                MainMenuHandler.Instance.poolRummySelectionHandler.ShowMe();
                PoolRummy.value = 0;
            }
        }
        public void ShowPointMode()
        {
            PointRummy.value = PointRummy.value > 0.5 ? 1 : 0;
            if (PointRummy.value == 1)
            {
                MainMenuHandler.Instance.pointRummySelectionHandler.ShowMe();
                PointRummy.value = 0;
            }
        }
        public void ShowDealMode()
        {
            DealRummy.value = DealRummy.value > 0.5 ? 1 : 0;
            if (DealRummy.value == 1)
            {
                MainMenuHandler.Instance.dealRummySelectionHandler.ShowMe();
                DealRummy.value = 0;
            }
        }
    }
    
}
