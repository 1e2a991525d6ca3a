using TMPro;
using UnityEngine;

namespace TorriVik.JalmeLin
{
    /// <summary>
    /// The pool-rummy split window: a message, a countdown and the Split button, which
    /// GameHUD.OnClickSplitPrize answers. The players' rows are placed in GameHUD.rejoinView.
    /// </summary>
    public class SplitScreen : MonoBehaviour
    {
        public TextMeshProUGUI contentTxt;
        public TextMeshProUGUI timerTxt;
        public GameObject splitButton;

        public void ShowSplitScreen()
        {
            if (splitButton != null)
                splitButton.SetActive(true);
            gameObject.SetActive(true);
        }

        public void HideSplitScreen()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Hides the Split button once the player has accepted; the window stays until the
        /// countdown ends.
        /// </summary>
        public void HideButton()
        {
            if (splitButton != null)
                splitButton.SetActive(false);
        }
    }
}
