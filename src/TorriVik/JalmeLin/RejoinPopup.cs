using TMPro;
using UnityEngine;

namespace TorriVik.JalmeLin
{
    /// <summary>
    /// The pool-rummy rejoin offer: the player's balance, the question and the boot to pay, with a
    /// countdown. Its Yes and No buttons call GameHUD.OnClickRejoinYes/No.
    /// </summary>
    public class RejoinPopup : MonoBehaviour
    {
        public TextMeshProUGUI balanceTxt;
        public TextMeshProUGUI messageTxt;
        public TextMeshProUGUI rejoinAmountTxt;
        public TextMeshProUGUI timerTxt;

        public void ShowRejoinPannel(string balance, string message, string rejoinAmount)
        {
            if (balanceTxt != null)
                balanceTxt.text = balance;
            if (messageTxt != null)
                messageTxt.text = message;
            if (rejoinAmountTxt != null)
                rejoinAmountTxt.text = rejoinAmount;
            gameObject.SetActive(true);
        }

        public void HideRejoinPannel()
        {
            gameObject.SetActive(false);
        }
    }
}
