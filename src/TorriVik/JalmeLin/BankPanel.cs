/*
 * Bank page that joins UIController's open-page list and activates when shown, then leaves the
 * list and deactivates when hidden. Back just hides it.
 */
using UnityEngine;

namespace TorriVik.JalmeLin
{
    public class BankPanel : UIHandler
    {
        public override void ShowMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            gameObject.SetActive(true);
        }

        public override void HideMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
            gameObject.SetActive(false);
        }

        public override void OnBack()
        {
            HideMe();
        }
    }
}
