/*
 * Hosts bank and KYC sub-panels. ShowMe registers the page and opens the bank sub-panel with its
 * toggle on, and each tab method shows one sub-panel while hiding the other.
 */
using UnityEngine;

namespace TorriVik.JalmeLin
{
    public class KycbankHandler : UIHandler
    {
        public UIHandler Bank;
        public UIHandler kyc;
        public UnityEngine.UI.Toggle BankToggle;
        public override void HideMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
            gameObject.SetActive(false);
        }
        public override void OnBack()
        {
        }

        public override void ShowMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            gameObject.SetActive(true);
            Bank.ShowMe();
            BankToggle.isOn = true;
        }
        public void Showbanktab()
        {
            Bank.ShowMe();
            kyc.HideMe();
        }
        public void ShowKyctab()
        {
            Bank.HideMe();
            kyc.ShowMe();
        }

    }
}
